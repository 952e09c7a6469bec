/// <summary>
/// Nine alignment positions listed row by row, TopLeft 0 to BottomRight 8.
/// </summary>
public enum ContentAlign {
	TopLeft,
	Top,
	TopRight,
	Left,
	Center,
	Right,
	BottomLeft,
	Bottom,
	BottomRight
}
