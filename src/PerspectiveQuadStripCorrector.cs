/*
 * Splits the quad only across its width, keeping two rows of points, bottom and top, for a strip
 * of quads.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class PerspectiveQuadStripCorrector : PerspectiveMeshCorrector
{
    public override void Init(int iterations)
    {
        this.iterations = iterations;
        // Same span formula as the plane version but a span by 2 grid: iterations 3 gives 5
        // columns and 10 uvs.
        this.span = (int) Mathf.Pow(2f, iterations-1) + 1;
        _uvGrid = new Vector2[span, 2];
        this.uvs = new List<Vector2>(new Vector2[span * 2]);
    }

    protected override void RecurseCorners(Vector2 TL, Vector2 TR, Vector2 BR, Vector2 BL, int remainingIterations,
        int BLx, int BLy, int currentSpan)
    {
        _uvGrid[BLx,BLy] = BL;
        _uvGrid[BLx,BLy + 1] = TL;
        _uvGrid[BLx + currentSpan, BLy + 1] = TR;
        _uvGrid[BLx + currentSpan, BLy] = BR;
            
        if (remainingIterations == 0)
        {
            return;
        }

        remainingIterations--;

        Vector2 com = LineUtilities.ComputeIntersect(TL, BR, TR, BL);

        // Lines from com toward the vertical vanishing point split the top and bottom edges, and
        // recursion goes on in the left and right halves.
        Vector2 topIntersectV = LineUtilities.ComputeIntersect(TL, TR, com, VanishingPointV);
        Vector2 bottomIntersectV = LineUtilities.ComputeIntersect(BL, BR, com, VanishingPointV);

        currentSpan = Mathf.FloorToInt(currentSpan * .5f);

        RecurseCorners(TL, topIntersectV, bottomIntersectV, BL, remainingIterations, BLx, BLy, currentSpan);
        RecurseCorners(topIntersectV, TR, BR, bottomIntersectV, remainingIterations, BLx + currentSpan, BLy, currentSpan);
    }
}
