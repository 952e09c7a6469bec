/*
 * Three capture modes in the GameBuilder namespace, numbered 0 to 2.
 */
namespace GameBuilder {
	public enum CaptureMode {
		Normal,
		Add,
		AddReplace
	}
}
