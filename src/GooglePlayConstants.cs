using System.Collections.Generic;
using Common.Managers;

/// <summary>
/// The Google Play Games ids of the game's leaderboards, by resource name.
/// </summary>
public class GooglePlayConstants : Singleton<GooglePlayConstants>
{
    private readonly Dictionary<string, string> ids = new Dictionary<string, string>
    {
        { "leaderboard_leaderboard", "CgkI_leaderboard" }
    };

    public string GetIDFor(string key)
    {
        return ids[key];
    }
}
