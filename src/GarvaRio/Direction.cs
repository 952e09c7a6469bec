/*
 * Directions: None is 0 and All is 1, the cardinals run 2 to 5, and the diagonals run 6 to 9.
 */
namespace GarvaRio {
    public enum Direction {
    	None,
    	All,
        Up,
        Right,
        Down,
        Left,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight,
    }
}
