namespace GarvaRio {
	/// <summary>
	/// Represents a `Project` in bundled form. This is used as a return type in methods to avoid having to pass in a ref to the
	/// function in order to get a returned byte array, string json, or both
	/// </summary>
	public struct ProjectBundle {
		public byte[] bytes;
		public string json;
		
		/// <summary>
		/// Static field, not readonly, so it can be reassigned.
		/// </summary>
		public static ProjectBundle Invalid = new ProjectBundle(null, null);
		
		public ProjectBundle (byte[] _bytes, string _json) {
			bytes = _bytes;
			json = _json;
		}
	}
}
