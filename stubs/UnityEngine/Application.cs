// Stand-in for Unity's Application, SystemLanguage and Social.localUser (engine not available here).
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum SystemLanguage { Catalan, English, Portuguese, Spanish, Unknown }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only four languages are read, from the current UI culture, and every other culture gives
        /// Unknown, where Unity names many more.
        /// </summary>
        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "ca" => SystemLanguage.Catalan,
            "pt" => SystemLanguage.Portuguese,
            "es" => SystemLanguage.Spanish,
            "en" => SystemLanguage.English,
            _ => SystemLanguage.Unknown
        };

        // Takes effect at the end of the frame.
        public static void LoadLevel(string name) => Engine.pendingLevel = name;

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            Engine.pendingLevel = levelName;
            return Engine.pendingOp = new AsyncOperation();
        }

        /// <summary>
        /// Unlike Unity, this opens nothing and only records the URL in Host.OpenedUrl.
        /// </summary>
        public static void OpenURL(string url) => Host.OpenedUrl = url;
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        internal static readonly LocalUser user = new LocalUser();
        public static ILocalUser localUser => user;
    }

    internal sealed class LocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = Host.SocialUser != null;
            callback(authenticated);
        }
    }
}
