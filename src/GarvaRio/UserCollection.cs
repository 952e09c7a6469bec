using System;
using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// A list of users from the server, read from {"users": [...]}.
    /// </summary>
    [Serializable]
    public class UserCollection
    {
        public User[] users;

        public void FromJson(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
        }
    }
}
