/*
 * Byte-backed block colours, from Red at 0 to Blank at 8.
 */
namespace GarvaRio {
	public enum BlockColor : byte {
		Red,
		Orange,
		Yellow,
		Green,
		Blue,
		Purple,
		Pink,
		White,
		Blank
	}
}
