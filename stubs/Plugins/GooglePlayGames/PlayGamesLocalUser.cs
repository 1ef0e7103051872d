// Stand-in for Google Play Games (GooglePlayGames): the local user, whose sign-in always succeeds.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        internal const string Name = "LocalPlayer";

        internal PlayGamesLocalUser()
        {
        }

        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Google Play Games: signed in as " + Name);
            // Callback runs before Authenticate returns.
            callback(true);
        }
    }
}
