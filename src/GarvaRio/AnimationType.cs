/*
 * Three animation kinds, valued 0 to 2 in declared order.
 */
namespace GarvaRio {
	public enum AnimationType {
		Idle,
		Walk,
		Jump
	}
}
