/// <summary>
/// Arrays of unlocked locale, unlocked character and completed mission values, converted to and
/// from JSON.
/// </summary>
public class UnlocksModel
{
    public int[] UnlockedLocales;
    public int[] UnlockedCharacters;
    public int[] CompletedMissions;
}
