// Stand-in for UnityEngine.Social: the local player signs in at once.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName => "Player";
            public string id => "local";

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser also derives from IUserProfile and has friends and underage; this stub
    /// keeps only these members.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }
}
