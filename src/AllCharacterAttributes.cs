/*
 * Persists the character movement and water-movement settings as one pretty-printed JSON file in a
 * Characters folder under the persistent data path. Save creates the folder if needed and writes
 * the public arrays. The static Load reads the same file back, and it logs an error and returns
 * null when the folder or the file is absent.
 */
using System;
using System.IO;
using UnityEngine;

public class AllCharacterAttributes
{
    public const string RelativePath = "/Characters/";
    public const string FileName = "AllCharacterAttributes.json";

    public MovementConfig[] movement;
    public WaterMovementConfig[] waterMovement;
    public void Save(string persistentDataPath)
    {
        string directoryPath = persistentDataPath + RelativePath;
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }

        // The true argument pretty-prints the JSON, and WriteAllText replaces any file already
        // there.
        var json = JsonUtility.ToJson(this, true);
        File.WriteAllText(directoryPath + FileName, json);
    }

    public static AllCharacterAttributes Load()
    {
        var directoryPath = Application.persistentDataPath + RelativePath;
        if (!Directory.Exists(directoryPath))
        {
            Debug.LogError(String.Format("Can't load all character attributes from disk. Directory \"{0}\" doesn't exist.", directoryPath));
            return null;
        }

        var filePath = directoryPath + FileName;
        if (!File.Exists(filePath))
        {
            Debug.LogError(String.Format("Can't load all character attributes from disk. File \"{0}\" doesn't exist.", filePath));
            return null;
        }

        var json = File.ReadAllText(filePath);
        return JsonUtility.FromJson<AllCharacterAttributes>(json);
    }
}
