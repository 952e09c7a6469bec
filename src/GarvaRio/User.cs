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
    }
}
