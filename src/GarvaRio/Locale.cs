/*
 * Locales with gaps in their values: None is 0, then 1 to 3, EndorA is 5 and DeathStarA is 7.
 */
namespace GarvaRio {
    public enum Locale {
    	None = 0,
    	TatooineA,
    	TatooineB,
    	HothA,
    	EndorA = 5,
    	DeathStarA = 7
    }
}
