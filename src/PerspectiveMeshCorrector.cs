/*
 * Base class that turns cornerLocator's four corners into a grid of perspective-correct points and
 * flattens the grid into uvs. A subclass's Init must run first to size _uvGrid and uvs. Generate
 * then finds two vanishing points, lets the subclass's RecurseCorners fill the grid, and copies
 * the grid into uvs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public abstract class PerspectiveMeshCorrector : MonoBehaviour
{
    public CornerLocator cornerLocator;
    
    protected Vector2 VanishingPointV;
    protected Vector2 VanishingPointH;
    
    protected Vector2[,] _uvGrid;

    [HideInInspector]public List<Vector2> uvs;

    protected int iterations;
    protected int span;
    
    protected bool initialized = false;
    
    public void Generate()
    {
        Vector2 topLeft = cornerLocator.corners[0];
        Vector2 topRight = cornerLocator.corners[1];
        Vector2 bottomRight = cornerLocator.corners[(int)CornerID.BR];
        Vector2 bottomLeft = cornerLocator.corners[(int)CornerID.BL];

        // The vertical vanishing point comes from the left and right edges, the horizontal one
        // from the top and bottom edges.
        VanishingPointV = LineUtilities.ComputeIntersect(topLeft, bottomLeft, topRight, bottomRight);
        
        VanishingPointH = LineUtilities.ComputeIntersect(topLeft, topRight, bottomLeft, bottomRight);
        
        // Starts with the whole quad, its bottom-left corner at grid (0,0) and span-1 cells per
        // side.
        RecurseCorners(topLeft, topRight, bottomRight, bottomLeft, iterations-1,0,0, span-1);
        
        PopulateUVs();
    }
    
    public abstract void Init(int iterations);
    
    protected abstract void RecurseCorners(Vector2 TL, Vector2 TR, Vector2 BR, Vector2 BL, int remainingIterations, int BLx, int BLy, int currentSpan);

    public void PrintGridToConsole()
    {
        StringBuilder sb = new StringBuilder();
        // Top row first, so the log reads in the quad's orientation.
        for (int y = _uvGrid.GetLength(1) - 1; y >= 0; y--)
        {
            for (int x = 0; x < _uvGrid.GetLength(0); x++)
            {
                sb.Append(_uvGrid[x, y].ToString() + "   ");
            }

            sb.AppendLine("\n");
        }
        
        Debug.Log(sb.ToString());
    }

    public void PopulateUVs()
    {
        int idx = 0;
        
        // x varies fastest and row 0 is the bottom, so grid (x, y) lands in uvs[y * width + x].
        for (int y = 0; y < _uvGrid.GetLength(1); y++)
        {
            for (int x = 0; x < _uvGrid.GetLength(0); x++)
            {
                uvs[idx] = _uvGrid[x, y];
                idx++;
            }
        }
    }
}
