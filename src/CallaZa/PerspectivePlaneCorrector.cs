/*
 * Fills a square grid with perspective-correct points inside a four-corner quad. Init sizes the
 * grid and the uvs list from the iteration count, and does nothing when called again with the same
 * count. The base class's Generate then calls RecurseCorners, which writes a quad's corners into
 * the grid and splits the quad into four until the iterations run out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CallaZa
{
    public sealed class PerspectivePlaneCorrector : PerspectiveMeshCorrector
    {
        public override void Init(int iterations)
        {
            if (initialized && this.iterations == iterations)
            {
                return;
            }
            
            this.iterations = iterations;
            // Points per side are 2^(iterations-1)+1: iterations 3 gives 5, so a 5 by 5 grid and
            // 25 uvs.
            this.span = (int) Mathf.Pow(2f, iterations-1) + 1;
            _uvGrid = new Vector2[span, span];
            this.uvs = new List<Vector2>(new Vector2[span * span]);
            
            initialized = true;
        }

        protected override void RecurseCorners(Vector2 TL, Vector2 TR, Vector2 BR, Vector2 BL, int remainingIterations,
            int BLx, int BLy, int currentSpan)
        {
            _uvGrid[BLx,BLy] = BL;
            _uvGrid[BLx,BLy + currentSpan] = TL;
            _uvGrid[BLx + currentSpan, BLy + currentSpan] = TR;
            _uvGrid[BLx + currentSpan, BLy] = BR;
            
            if (remainingIterations == 0)
            {
                return;
            }

            remainingIterations--;

            // com comes from the diagonals TL–BR and TR–BL; lines from com toward the two
            // vanishing points cut each edge where the four child quads meet.
            Vector2 com = LineUtilities.ComputeIntersect(TL, BR, TR, BL);

            Vector2 topIntersectV = LineUtilities.ComputeIntersect(TL, TR, com, VanishingPointV);
            Vector2 rightIntersectH = LineUtilities.ComputeIntersect(TR, BR, com, VanishingPointH);
            Vector2 bottomIntersectV = LineUtilities.ComputeIntersect(BL, BR, com, VanishingPointV);
            Vector2 leftIntersectH = LineUtilities.ComputeIntersect(BL, TL, com, VanishingPointH);

            // With span 5, 4 becomes 2 then 1, so the leaf quads write every grid point.
            currentSpan = Mathf.FloorToInt(currentSpan * .5f);

            RecurseCorners(TL, topIntersectV, com, leftIntersectH, remainingIterations, BLx, BLy + currentSpan, currentSpan);
            RecurseCorners(topIntersectV, TR, rightIntersectH, com, remainingIterations, BLx + currentSpan, BLy + currentSpan, currentSpan);
            RecurseCorners(com, rightIntersectH, BR, bottomIntersectV, remainingIterations, BLx + currentSpan, BLy, currentSpan);
            RecurseCorners(leftIntersectH, com, bottomIntersectV, BL, remainingIterations, BLx, BLy, currentSpan);
        }
    }
}
