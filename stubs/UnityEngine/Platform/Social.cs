// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (ISocialPlatform, ILocalUser): the
// default platform has nobody signed in, and a score report answers false. Social.Active may be set,
// as in Unity (a test that wants a signed-in user sets its own platform).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    internal sealed class NoSignIn : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new NoSignIn();
        public static ILocalUser localUser => Active.localUser;
    }
}
