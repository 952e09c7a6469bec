/// <summary>
/// Four marker kinds, numbered 0 to 3 in declared order.
/// </summary>
public enum MarkerType
{
	Square,
	SquareBarcode,
	Multimarker,
	NFT
}
