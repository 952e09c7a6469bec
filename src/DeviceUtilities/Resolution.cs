namespace DeviceUtilities
{
	/// <summary>
	/// A camera parameter file's resolution, as its name gives it (e.g. 640x480).
	/// </summary>
	public struct Resolution
	{
		public int x;
		public int y;

		public Resolution(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString()
		{
			return x + "x" + y;
		}
	}
}
