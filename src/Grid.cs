/*
 * Lays grid lines out evenly across dimension at Start.
 */
using UnityEngine;

public class Grid : MonoBehaviour {
    public RectTransform[] horizontalLines;
    public RectTransform[] verticalLines;

    public Vector2 dimension;

    private void Awake()
    {
    }

    void Start () {

        // The extent is divided by the line count: width 400 with 4 vertical lines gives x 0, 100,
        // 200, 300. Horizontal lines step down as negative y.
        var xSpacing = dimension.x/verticalLines.Length;
        var ySpacing = dimension.y/horizontalLines.Length;

        for (int i = 0; i < horizontalLines.Length; i++)
        {
            horizontalLines[i].anchoredPosition = new Vector2(horizontalLines[i].anchoredPosition.x, -ySpacing * i);
        }
        for (int i = 0; i < verticalLines.Length; i++)
        {
            verticalLines[i].anchoredPosition = new Vector2(xSpacing * i, verticalLines[i].anchoredPosition.y);
        }
    }
}
