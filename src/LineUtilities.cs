using UnityEngine;

public static class LineUtilities
{
	/// <summary>
	/// Computes the intersect of two lines or line components in normal coordinates not screen coordinates (x,y) where
	/// line one is defined by p1 and p2 and line 2 is defined by q1 and q2
	/// </summary>
	public static Vector2 ComputeIntersect(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2) {
		float x1 = p1.x;
		float y1 = p1.y;
		float x2 = p2.x;
		float y2 = p2.y;
		
		float x3 = q1.x;
		float y3 = q1.y;
		float x4 = q2.x;
		float y4 = q2.y;

		// Zero when the lines are parallel or coincide, which makes the result infinite or NaN.
		float denomPart = (x1-x2)*(y3-y4) - (y1-y2)*(x3-x4);
		float xnom = (((x1*y2) - (y1*x2))*(x3-x4) - (x1-x2)*((x3*y4) - (y3*x4))) / denomPart;
		float ynom = (((x1*y2) - (y1*x2))*(y3-y4) - (y1-y2)*((x3*y4) - (y3*x4))) / denomPart;
		return new Vector2(xnom, ynom);
	}
}
