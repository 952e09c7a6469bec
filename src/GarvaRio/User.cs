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

        /// <summary>
        /// Adds the game to the user's likes and saves the user on the server; a failed save takes
        /// the like back.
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
                callback(didPut);
            });
        }
    }
}
