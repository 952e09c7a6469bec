/*
 * Says whether data comes from a file path or a JSON string.
 */
namespace GarvaRio {
	public enum DataSource {
		FilePath,
		JSONString
	}
}
