using System;
using System.Collections.Generic;

namespace GarvaRio
{
    /// <summary>
    /// An account as the server sends it.
    /// </summary>
    [Serializable]
    public class User
    {
        public string _id;
        public string userName;
        public string userPass;
        public string userEmail;
        public string parentEmail;
        public string verifyCode;
        public string verifiedDate;
        public string userStatus;
        public string avatarId;
        public Board userAvatar;
        public List<string> likes;
        public bool loggedIn;
        public bool completed;
        public bool isOfAge;

        public User()
        {
        }

        public User(string json)
        {
            UnityEngine.JsonUtility.FromJsonOverwrite(json, this);
        }

        public static User DeSerialize(string json)
        {
            return UnityEngine.JsonUtility.FromJson<User>(json);
        }

        /// <summary>
        /// Creates the account; the reply is the stored user with its _id.
        /// </summary>
        public void Register(Action<bool, string> callback)
        {
            ServerInterface.PostUrl("v2/users", UnityEngine.JsonUtility.ToJson(this), false, callback);
        }

        /// <summary>
        /// Signs in with this user's name and password, which become the credentials of later calls.
        /// </summary>
        public void Login(Action<bool, string> callback)
        {
            ServerInterface.AuthKey = userName;
            ServerInterface.AuthSecret = userPass;
            ServerInterface.GetUrl("v2/login", true, callback);
        }

        /// <summary>
        /// Saves the user's fields on the server; the reply is the stored user.
        /// </summary>
        public void PutToServer(Action<bool, string> callback)
        {
            ServerInterface.PutUrl("v2/users/" + _id, UnityEngine.JsonUtility.ToJson(this), true, callback);
        }

        /// <summary>
        /// Adds the game to the user's likes and saves the user on the server, then in prefs; a failed save
        /// takes the like back.
        /// </summary>
        public void likeGame(string gameId, Action<bool> callback)
        {
            if (likes == null)
                likes = new List<string>();
            likes.Add(gameId);
            ServerInterface.PutUrl("v2/users/" + _id, UnityEngine.JsonUtility.ToJson(this), true, (didPut, response) =>
            {
                if (!didPut)
                    likes.Remove(gameId);
                else
                    PrefsManager.Instance.currentUser = this;
                callback(didPut);
            });
        }
    }
}
