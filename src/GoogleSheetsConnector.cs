using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// The heroes' tuning sheet. AssetManager parses the bundled copy (Resources "character-sheet") at
/// start; the online sheet refreshes it.
/// </summary>
public class GoogleSheetsConnector
{
    public static readonly GoogleSheetsConnector Instance = new GoogleSheetsConnector();

    /// <summary>
    /// Set once the online sheet has arrived.
    /// </summary>
    public static bool IsReady;

    public event Action OnSheetDownloaded;

    /// <summary>
    /// Row i of each array belongs to the hero (CharacterOption)i.
    /// </summary>
    public class GameplayParameters
    {
        public MovementConfig[] movementAttributes;
        public WaterMovementConfig[] waterMovementAttributes;
        public CharacterAttrubites[] otherCharacterAttributes;
        public CameraController.CameraAttributes[] cameraAttributes;
    }

    static readonly string[] Groups = { "movement", "water", "character", "camera" };

    /// <summary>
    /// The online sheet's CSV once it has arrived; null until then.
    /// </summary>
    public string downloadedSheet;

    /// <summary>
    /// Fetches the online sheet through the sheet service (CloudConnector); its reply raises OnSheetDownloaded. A timeout or
    /// a connection error raises it too and leaves the sheet in use as it is.
    /// </summary>
    public void GetCharacterAttributes()
    {
        CloudConnectorCore.OnResponse -= HandleResponse;
        CloudConnectorCore.OnResponse += HandleResponse;
        CloudConnector.CreateRequest(new Dictionary<string, string> { { "action", "GetCharacterAttributes" } });
    }

    void HandleResponse(string response)
    {
        CloudConnectorCore.OnResponse -= HandleResponse;
        if (response != "TIME_OUT" && !response.StartsWith("CONN_ERROR"))
        {
            downloadedSheet = response;
            IsReady = true;
        }
        OnSheetDownloaded?.Invoke();
    }

    /// <summary>
    /// CSV with a header row, then a row per hero. A column "movement.x", "water.x", "character.x" or
    /// "camera.x" sets field x of the hero's MovementConfig, WaterMovementConfig, CharacterAttrubites
    /// or CameraAttributes; other columns (the hero's name) are notes.
    /// </summary>
    public GameplayParameters LoadFromSavedSheet(string csv)
    {
        string[] rows = csv.Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        string[] header = rows[0].Split(',');
        int count = rows.Length - 1;
        var parameters = new GameplayParameters
        {
            movementAttributes = new MovementConfig[count],
            waterMovementAttributes = new WaterMovementConfig[count],
            otherCharacterAttributes = new CharacterAttrubites[count],
            cameraAttributes = new CameraController.CameraAttributes[count]
        };
        for (int i = 0; i < count; i++)
        {
            var targets = new object[]
            {
                parameters.movementAttributes[i] = new MovementConfig(),
                parameters.waterMovementAttributes[i] = new WaterMovementConfig(),
                parameters.otherCharacterAttributes[i] = new CharacterAttrubites(0),
                parameters.cameraAttributes[i] = new CameraController.CameraAttributes()
            };
            string[] cells = rows[i + 1].Split(',');
            for (int c = 0; c < header.Length; c++)
            {
                string[] column = header[c].Trim().Split('.');
                int group = Array.IndexOf(Groups, column[0]);
                if (group < 0)
                {
                    continue;
                }
                FieldInfo field = targets[group].GetType().GetField(column[1])
                    ?? throw new FormatException("Unknown tuning sheet column " + header[c]);
                field.SetValue(targets[group], Convert.ChangeType(cells[c].Trim(), field.FieldType, CultureInfo.InvariantCulture));
            }
            parameters.movementAttributes[i].Initialize();
            parameters.waterMovementAttributes[i].Initialize();
        }
        return parameters;
    }
}
