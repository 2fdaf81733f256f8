// Stand-in for the RGFacebook wrapper: logging in signs in the local player (the session is kept in PlayerPrefs); posts,
// dialogs and invites go nowhere but are kept and printed, and each reports success through its callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnlineStudio.Facebook
{
    public class RGFacebook
    {
        private const string c_sessionKey = "RGFacebook.Session";

        private static readonly RGFacebook s_instance = new RGFacebook();

        public readonly List<string> Posts = new List<string>();

        public event Action OnHasUserInfo;

        public static RGFacebook Instance
        {
            get { return s_instance; }
        }

        public bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        public bool IsSessionValid
        {
            get { return PlayerPrefs.HasKey(c_sessionKey); }
        }

        public bool HasUserInfo { get; private set; }

        public string UserName { get; private set; } = string.Empty;

        public void Init()
        {
            FB.IsLoggedIn = false;
            HasUserInfo = false;
            UserName = string.Empty;
        }

        public void Login()
        {
            Login(null);
        }

        public void Login(Action<bool> callback)
        {
            FB.IsLoggedIn = true;
            PlayerPrefs.SetString(c_sessionKey, Environment.UserName);
            GetUserInfo();
            if (callback != null)
            {
                callback(true);
            }
        }

        public void Logout()
        {
            PlayerPrefs.DeleteKey(c_sessionKey);
            Init();
        }

        public void GetUserInfo()
        {
            if (IsLoggedIn)
            {
                UserName = PlayerPrefs.GetString(c_sessionKey);
                HasUserInfo = true;
                if (OnHasUserInfo != null)
                {
                    OnHasUserInfo();
                }
            }
        }

        public void PostImageToWall(string message, byte[] image, Action<bool> callback)
        {
            Post(callback, "image post", message, image.Length + " bytes");
        }

        public void OpenFacebookDialog(string header, string body, string url, string imageUrl, Action<bool> callback)
        {
            Post(callback, "dialog", header, body, url, imageUrl);
        }

        public void InviteFriends(string header, string body, Action<bool> callback)
        {
            Post(callback, "invite", header, body);
        }

        private void Post(Action<bool> callback, params string[] parts)
        {
            if (IsLoggedIn)
            {
                Posts.Add(string.Join("\n", parts));
                Debug.Log("Facebook " + string.Join(" | ", parts));
            }
            callback(IsLoggedIn);
        }
    }
}
