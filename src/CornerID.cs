/// <summary>
/// Byte-backed enum of four members, numbered 0 to 3 in declared order.
/// </summary>
public enum CornerID : byte {
	TL,
	TR,
	BL,
	BR
}
