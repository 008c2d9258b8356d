// Stand-in for Google Play Games (GooglePlayGames): no one is ever signed in, so achievement progress is not taken.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder { public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); } }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public string id = string.Empty, userName = string.Empty;
        public bool authenticated;
    }

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();

        public static void InitializeInstance(PlayGamesClientConfiguration config) { }
        /// <summary>
        /// Returns Instance without making it Social.Active, which the plugin's Activate does.
        /// </summary>
        public static PlayGamesPlatform Activate() { return Instance; }

        public void ReportProgress(string id, double progress, Action<bool> cb)
        {
            if (cb != null) cb(localUser.authenticated);
        }

        public void SignOut() { localUser.authenticated = false; }
    }
}
