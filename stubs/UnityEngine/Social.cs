// Stand-in for the Unity engine: Social.localUser, a local sign-in that succeeds at once, or
// refuses when UNITY_SOCIAL_OFFLINE=1.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public string id { get; private set; }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = Environment.GetEnvironmentVariable("UNITY_SOCIAL_OFFLINE") != "1";
                id = authenticated ? "local-" + Environment.UserName : "";
                callback(authenticated);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
    }
}
