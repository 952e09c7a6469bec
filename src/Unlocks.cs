/*
 * Tracks which locales and characters are unlocked and which missions are complete, storing each
 * enum value as an int, and converts them to and from JSON through UnlocksModel. The lists start
 * empty. Load replaces them from JSON, or from Default when the string is null or empty, so until
 * Load runs nothing counts as unlocked. Every query returns true whenever PersistController.Alpha
 * is true. Unlock and CompleteMission add a value at most once and report each new entry to
 * CustomAnalytics, while UnlockAll walks every enum value and reports one event instead.
 */
#pragma warning disable 618 // obsolete
using System.Collections.Generic;
using UnityEngine;
using GarvaRio;

public class Unlocks : IUnlocks
{
    public UnlocksModel Default { get; private set; }

    private List<int> _unlockedLocales;
    private List<int> _unlockedCharacters;
    private List<int> _completedMissions;

    /// <summary>
    /// Default unlocks locale value 2 and character value 0, the single element of new int[1], with
    /// no missions complete.
    /// </summary>
    public Unlocks()
    {
        Default = new UnlocksModel()
        {
            UnlockedLocales = new int[] { 2 },
            UnlockedCharacters = new int[1],
            CompletedMissions = new int[0]
        };

        _unlockedLocales = new List<int>();
        _unlockedCharacters = new List<int>();
        _completedMissions = new List<int>();
    }

    public bool IsUnlocked(Locale locale)
    {
        // The enum is cast to int because the lists hold plain ints, matching the JSON arrays.
        return PersistController.Alpha || _unlockedLocales.Contains((int)locale);
    }

    public bool IsUnlocked(CharacterOption character)
    {
        return PersistController.Alpha || _unlockedCharacters.Contains((int)character);
    }

    /// <summary>
    /// One locale is always open. Four others each need both missions of one pair complete, and any
    /// locale not listed here is open.
    /// </summary>
    public bool AreMissionsUnlocked(Locale locale)
    {
        if (PersistController.Alpha)
            return true;

        if (locale == Locale.TatooineB)
            return true;

        if (locale == Locale.DeathStarA)
            return IsComplete(Mission.MosEisleyDS) && IsComplete(Mission.MosEisleyLS);

        if (locale == Locale.HothA)
            return IsComplete(Mission.DetentionDS) && IsComplete(Mission.DetentionLS);

        if (locale == Locale.TatooineA)
            return IsComplete(Mission.HothDS) && IsComplete(Mission.HothLS);        

        if (locale == Locale.EndorA)
            return IsComplete(Mission.JabbaDS) && IsComplete(Mission.JabbaLS);

        return true;
    }

    public bool IsComplete(Mission mission)
    {
        return PersistController.Alpha || _completedMissions.Contains((int)mission);
    }

    /// <summary>
    /// Every Mission value is checked, with no early exit, and Alpha overrides the result.
    /// </summary>
    public bool AreAllMissionsComplete()
    {
        bool missionsOk = true;
        int[] missions =
            System.Enum.GetValues(typeof(Mission)) as int[];
        foreach (var mission in missions)
        {
            if (!IsComplete((Mission)mission))
            {
                missionsOk = false;
            }
        }

        return PersistController.Alpha || missionsOk;
    }

    /// <summary>
    /// Each enum's values are collected once, and all three groups must pass.
    /// </summary>
    public bool IsAllUnlocked()
    {
        bool allUnlocked = true;
        int[] locales = System.Enum.GetValues(typeof(Locale)) as int[];
        byte[] characters = System.Enum.GetValues(typeof(CharacterOption)) as byte[];
        int[] missions = System.Enum.GetValues(typeof(Mission)) as int[];

        foreach (var locale in locales)
        {
            // Locales with a value of zero or below are skipped, here and in UnlockAll, so they
            // never make the result false.
            if (!IsUnlocked((Locale)locale) && locale > 0)
            {
                allUnlocked = false;
            }
        }

        foreach (var character in characters)
        {
            if (!IsUnlocked((CharacterOption)character))
            {
                allUnlocked = false;
            }
        }

        foreach (var mission in missions)
        {
            if (!IsComplete((Mission)mission))
            {
                allUnlocked = false;
            }
        }
        
        return PersistController.Alpha || allUnlocked;
    }

    /// <summary>
    /// Returns true only when the locale was not yet in the list; a repeat call logs and returns
    /// false. UnlockAll uses this result to tell whether anything changed, and fromUnlockAll
    /// suppresses the per-item analytics event.
    /// </summary>
    public bool Unlock(Locale locale, bool fromUnlockAll = false)
    {
        if (!_unlockedLocales.Contains((int)locale))
        {
            Debug.Log("Unlocking " + locale.ToString());
            _unlockedLocales.Add((int)locale);

            if (!fromUnlockAll)
            {
                CustomAnalytics.SendSimpleData(CustomAnalytics.Event.UnlockedLocale,
                    "Locale", locale.ToString());
            }
            return true;
        }
        else
        {
            Debug.Log(locale.ToString() + " already unlocked");
            return false;
        }
    }

    /// <summary>
    /// Same add-once pattern as the locale overload, for characters.
    /// </summary>
    public bool Unlock(CharacterOption character, bool fromUnlockAll = false)
    {
        if (!_unlockedCharacters.Contains((int)character))
        {
            Debug.Log("Unlocking " + character.ToString());
            _unlockedCharacters.Add((int)character);

            if (!fromUnlockAll)
            {
                CustomAnalytics.SendSimpleData(CustomAnalytics.Event.UnlockedCharacter,
                    "Character", character.ToString());
            }
            return true;
        }
        else
        {
            Debug.Log(character.ToString() + " already unlocked");
            return false;
        }
    }

    /// <summary>
    /// Same add-once pattern, for missions.
    /// </summary>
    public bool CompleteMission(Mission mission, bool fromUnlockAll = false)
    {
        if (!_completedMissions.Contains((int)mission))
        {
            Debug.Log("Completing " + mission.ToString());
            _completedMissions.Add((int)mission);

            if (!fromUnlockAll)
            {
                CustomAnalytics.SendSimpleData(CustomAnalytics.Event.CompletedMission,
                    "Mission", mission.ToString());
            }
            return true;
        }
        else
        {
            Debug.Log(mission.ToString() + " already unlocked");
            return false;
        }
    }

    /// <summary>
    /// Passes fromUnlockAll as true so that no per-item events fire. UnlockedEverything is sent
    /// only if at least one call added something, so a second UnlockAll sends nothing.
    /// </summary>
    public void UnlockAll()
    {
        int[] locales = System.Enum.GetValues(typeof(Locale)) as int[];
        byte[] characters = System.Enum.GetValues(typeof(CharacterOption)) as byte[];
        int[] missions = System.Enum.GetValues(typeof(Mission)) as int[];
        bool allAlreadyUnlocked = true;

        foreach (var locale in locales)
        {
            if (locale > 0)
            {
                bool localeChanged = Unlock((Locale)locale, true);
                if (localeChanged)
                    allAlreadyUnlocked = false;
            }
        }

        foreach (var character in characters)
        {
            bool characterChanged = Unlock((CharacterOption)character, true);
            if (characterChanged)
                allAlreadyUnlocked = false;
        }

        foreach (var mission in missions)
        {
            bool missionChanged = CompleteMission((Mission)mission, true);
            if (missionChanged)
                allAlreadyUnlocked = false;
        }

        if (!allAlreadyUnlocked)
        {
            CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.UnlockedEverything);
        }
    }

    /// <summary>
    /// Copies the lists to arrays so the model does not share them.
    /// </summary>
    public string Save()
    {
        UnlocksModel model = new UnlocksModel()
        {
            UnlockedLocales = _unlockedLocales.ToArray(),
            UnlockedCharacters = _unlockedCharacters.ToArray(),
            CompletedMissions = _completedMissions.ToArray()
        };

        return JsonUtility.ToJson(model);
    }

    /// <summary>
    /// When the string is null or empty, the Default arrays are copied into new lists, so later
    /// unlocks leave Default unchanged. Any exception is logged and makes the method return false,
    /// while lists assigned before it keep their new contents.
    /// </summary>
    public bool Load(string json)
    {
        try
        {
            UnlocksModel unlocks = string.IsNullOrEmpty(json) ? Default : JsonUtility.FromJson<UnlocksModel>(json);
            _unlockedLocales = new List<int>(unlocks.UnlockedLocales);
            _unlockedCharacters = new List<int>(unlocks.UnlockedCharacters);
            _completedMissions = new List<int>(unlocks.CompletedMissions);
            return true;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError("Could not load unlocks with message: " + e.Message);
            return false;
        }
    }
}
