// Stand-in for the publisher's AppsFlyerEventHelper (not the real SDK): only the build check the Facebook tracking
// asks, from the setting "facebook" ("on" makes it a build that tracks through Facebook), default off.
using UnityStub;

public static class AppsFlyerEventHelper
{
    public static bool IsLionsVersion()
    {
        return Engine.Setting("facebook", "off") == "on";
    }
}
