// Stand-in for the engine's social API: a user's profile.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }
}
