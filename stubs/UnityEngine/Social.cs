// Stand-in for the Unity engine's API: Social and UnityEngine.SocialPlatforms. There is no platform service here:
// authentication answers "not signed in".
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    internal sealed class LocalUser : ILocalUser
    {
        public string userName => "";
        public string id => "0";

        /// <summary>
        /// Sign-in always fails in this stub, whereas Unity's built-in local platform reports
        /// success.
        /// </summary>
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);

        public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "not signed in");
    }

    internal sealed class LocalPlatform : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new LocalUser();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();

        public static ILocalUser localUser => Active.localUser;
    }
}
