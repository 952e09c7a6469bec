/// <summary>
/// Holds shared tween durations and speeds as mutable static fields, so a runtime change affects
/// every later reader.
/// </summary>
public class UIAnimationManager {

    public static float heroPatrolSpeed = 4;
    public static float speedSlowAsCrap = 1;
    public static float speedSlow = 0.5f;
    public static float speedSlowMedium = 0.4f;
    public static float speedMedium = 0.25f;
    public static float speedFast = 0.1f;
    public static float playerShrinkSpeed = 2;
}
