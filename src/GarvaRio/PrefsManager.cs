using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// Settings and progress kept in PlayerPrefs: each property reads and writes its own key, saved at
    /// once. A game's saved progress (checkpoint, inventory, map state) sits under keys ending in its id.
    /// </summary>
    public class PrefsManager
    {
        public static readonly PrefsManager Instance = new PrefsManager();

        const string CheckpointKey = "checkpoint_", InventoryKey = "inventory_", MapStateKey = "mapState_";

        public int lastPlanetPlayed
        {
            get { return PlayerPrefs.GetInt("lastPlanetPlayed"); }
            set { PlayerPrefs.SetInt("lastPlanetPlayed", value); PlayerPrefs.Save(); }
        }

        public float musicVolume
        {
            get { return PlayerPrefs.GetFloat("musicVolume", 1f); }
            set { PlayerPrefs.SetFloat("musicVolume", value); PlayerPrefs.Save(); }
        }

        public float sfxVolume
        {
            get { return PlayerPrefs.GetFloat("sfxVolume", 1f); }
            set { PlayerPrefs.SetFloat("sfxVolume", value); PlayerPrefs.Save(); }
        }

        /// <summary>
        /// Unlocks JSON; empty until something is unlocked, which Unlocks.Load reads as its default.
        /// </summary>
        public string unlocks
        {
            get { return PlayerPrefs.GetString("unlocks"); }
            set { setString("unlocks", value); }
        }

        public bool isLoggedIn
        {
            get { return PlayerPrefs.GetInt("isLoggedIn") == 1; }
            set { PlayerPrefs.SetInt("isLoggedIn", value ? 1 : 0); PlayerPrefs.Save(); }
        }

        public bool hasSeenLetsGoPanel
        {
            get { return PlayerPrefs.GetInt("hasSeenLetsGoPanel") == 1; }
            set { PlayerPrefs.SetInt("hasSeenLetsGoPanel", value ? 1 : 0); PlayerPrefs.Save(); }
        }

        public bool hasLoaded081b1
        {
            get { return PlayerPrefs.GetInt("hasLoaded081b1") == 1; }
            set { PlayerPrefs.SetInt("hasLoaded081b1", value ? 1 : 0); PlayerPrefs.Save(); }
        }

        /// <summary>
        /// Null when no user is stored.
        /// </summary>
        public User currentUser
        {
            get { return JsonUtility.FromJson<User>(PlayerPrefs.GetString("currentUser")); }
            set { setString("currentUser", value == null ? null : JsonUtility.ToJson(value)); }
        }

        public string tempUsername
        {
            get { return PlayerPrefs.GetString("tempUsername"); }
            set { setString("tempUsername", value); }
        }

        public string tempEmail
        {
            get { return PlayerPrefs.GetString("tempEmail"); }
            set { setString("tempEmail", value); }
        }

        public string tempPassword
        {
            get { return PlayerPrefs.GetString("tempPassword"); }
            set { setString("tempPassword", value); }
        }

        static int CurrentGameId
        {
            get { return GameplayController.Instance.currentGame.id; }
        }

        /// <summary>
        /// The playing game's saved checkpoint, inventory and map state: each read gives what was last saved.
        /// </summary>
        public Vector2 currentCheckpoint
        {
            get { return GetGameCheckpoint(CurrentGameId); }
            set { setString(CheckpointKey + CurrentGameId, JsonUtility.ToJson(value)); }
        }

        public InventoryModel currentInventory
        {
            get { return GetGameInventory(CurrentGameId); }
            set { setString(InventoryKey + CurrentGameId, value == null ? null : JsonUtility.ToJson(value)); }
        }

        public string currentMapState
        {
            get { return PlayerPrefs.GetString(MapStateKey + CurrentGameId, null); }
            set { setString(MapStateKey + CurrentGameId, value); }
        }

        /// <summary>
        /// Forgets the game's checkpoint, inventory and map state.
        /// </summary>
        public void ResetGame(int id)
        {
            PlayerPrefs.DeleteKey(CheckpointKey + id);
            PlayerPrefs.DeleteKey(InventoryKey + id);
            PlayerPrefs.DeleteKey(MapStateKey + id);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Zero when the game has no checkpoint, which the gameplay reads as "start at the hero start".
        /// </summary>
        public static Vector2 GetGameCheckpoint(int id)
        {
            string json = PlayerPrefs.GetString(CheckpointKey + id);
            return json == "" ? Vector2.zero : JsonUtility.FromJson<Vector2>(json);
        }

        /// <summary>
        /// Null when the game has no saved inventory.
        /// </summary>
        public static InventoryModel GetGameInventory(int id)
        {
            return JsonUtility.FromJson<InventoryModel>(PlayerPrefs.GetString(InventoryKey + id));
        }

        /// <summary>
        /// Null is stored as no key, so the getters give their defaults again.
        /// </summary>
        static void setString(string key, string value)
        {
            if (value == null)
            {
                PlayerPrefs.DeleteKey(key);
            }
            else
            {
                PlayerPrefs.SetString(key, value);
            }
            PlayerPrefs.Save();
        }
    }
}
