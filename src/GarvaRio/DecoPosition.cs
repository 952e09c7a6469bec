/*
 * Decoration positions: None is 0 and Island is 1, and values 2 to 9 go clockwise around the edge
 * starting at TopLeft.
 */
namespace GarvaRio {
	public enum DecoPosition {
		None,
		Island,
		TopLeft,
		TopMiddle,
		TopRight,
		RightMiddle,
		BottomRight, 		// bottom right corner
		BottomMiddle,
		BottomLeft,
		LeftMiddle,
		Middle,
		HLeft,
		HMiddle,
		HRight,
		VTop,
		VMiddle,
		VBottom
	}
}
