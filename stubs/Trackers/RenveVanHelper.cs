// Stand-in for the publisher's analytics tracker RenveVanHelper (not the real SDK): reports each event it is given,
// with the level set before it. inited is true once Init has started it.
using UnityStub;

public static class RenveVanHelper
{
    public enum ADS_FAILED { None, NetworkNotReachable, Cooldown, NotReady, UserCancel }

    public static bool inited;
    /// <summary>The level the next events belong to.</summary>
    public static int Level;

    public static void Init()
    {
        inited = true;
        Engine.Report("RenveVanHelper", "started");
    }

    public static void Track(string eventName, params object[] args)
    {
        Engine.Report("RenveVanHelper", "level " + Level + " " + eventName + " " + string.Join(", ", args));
    }

    public static void TrackADS(string adsType, int action, int placement, ADS_FAILED failed)
    {
        Engine.Report("RenveVanHelper", "level " + Level + " ads " + adsType + " action " + action + " placement " + placement + " failed " + failed);
    }
}
