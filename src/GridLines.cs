/*
 * Draws a grid over a container RectTransform by instantiating a line prefab under the container
 * for each line and setting its LineRenderer points. Init finds the container's bottom-left corner
 * from its size and pivot and draws the outline. It then adds rowCount-1 horizontal and
 * columnCount-1 vertical interior lines at equal spacing.
 */
using UnityEngine;
using UnityEngine.UI;

[ RequireComponent( typeof( RectTransform ) ) ]
public class GridLines : MonoBehaviour {

	public GameObject gridLinePrefab;
	public RectTransform containerTransform;

	public void Init(int rowCount, int columnCount) {
	    // Left bottom of container as local coordinates
	    var bottomLeft = Vector3.zero;
	    var pivotMod = containerTransform.sizeDelta;
	    pivotMod.Scale(containerTransform.pivot);
	    // Subtracting size times pivot gives the corner. For example, a 300x200 container with
	    // pivot (0.5, 0.5) gives (-150, -100), and z is set to -1.
	    var lt = bottomLeft - new Vector3(pivotMod.x, pivotMod.y, 1f);
	    var cellWidth = containerTransform.sizeDelta.x / columnCount;
	    var cellHeight =  containerTransform.sizeDelta.y / rowCount;

		CreateOutline(lt, containerTransform.sizeDelta.x, containerTransform.sizeDelta.y);


		// horizontal lines
	    for (int i = 1; i < rowCount; i++)
	    {
	        // With height 200 and rowCount 4, cellHeight is 50, so lines sit 50, 100 and 150 above
	        // the bottom edge. The top and bottom edges come from the outline.
	        var posDelta = new Vector3(0f, i * cellHeight, 0f);
	        CreateLine(lt + posDelta, lt + posDelta + new Vector3(containerTransform.sizeDelta.x, 0f,0f));
	    }

	    // vertical line
	    for (int i = 1; i < columnCount; i++)
	    {
	        var posDelta = new Vector3(i * cellWidth, 0f, 0f);
	        CreateLine(lt + posDelta, lt + posDelta + new Vector3(0f,containerTransform.sizeDelta.y,0f));
	    }
	}

	/// <summary>
	/// Traces the rectangle as one six-point polyline that starts and ends on the left edge. The
	/// part of that edge from 45% to 55% of the height is left undrawn.
	/// </summary>
	private void CreateOutline(Vector3 bottomLeft, float width, float height) {
		var gridLineObj = Instantiate(gridLinePrefab, containerTransform);
		var rt = gridLineObj.transform as RectTransform;
		rt.localScale = Vector3.one;
		rt.localPosition = Vector3.zero;
		// Both anchors sit at the parent's bottom-left and local position is zero, so only the
		// LineRenderer points decide where a line appears.
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.zero;
		var lr = gridLineObj.GetComponent<LineRenderer>();
		lr.positionCount = 6;
		lr.SetPosition(0, bottomLeft + new Vector3(0f, height * 0.45f, 0f));
		lr.SetPosition(1, bottomLeft + new Vector3(0f,height,0f));
		lr.SetPosition(2, bottomLeft + new Vector3(width, height,0f));
		lr.SetPosition(3, bottomLeft + new Vector3(width,0f,0f));
		lr.SetPosition(4, bottomLeft);
		lr.SetPosition(5, bottomLeft + new Vector3(0f, height * 0.55f,0f)); 
	}

	private void CreateLine(Vector3 startPos, Vector3 endPos) {
	    var gridLineObj = Instantiate(gridLinePrefab, containerTransform);
	    var rt = gridLineObj.transform as RectTransform;
	    rt.localScale = Vector3.one;
	    rt.localPosition = Vector3.zero;
	    rt.anchorMin = Vector2.zero;
	    rt.anchorMax = Vector2.zero;
	    var lr = gridLineObj.GetComponent<LineRenderer>();
	    lr.positionCount = 2;
	    lr.SetPosition(0, startPos);
	    lr.SetPosition(1, endPos);
	}
}
