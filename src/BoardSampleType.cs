/// <summary>
/// Indicates the kind of sample in the fixed field that the board uses to align.
/// </summary>
public enum BoardSampleType : byte
{
	/// <summary>
	/// Byte-backed, so at most 256 kinds; Grid is 0, the default.
	/// </summary>
	Grid,
	RegisterStrip,
	BlankColor,
	Logo
}
