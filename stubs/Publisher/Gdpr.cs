// Stand-in for the publisher's consent module, Gdpr, GdprInit and TopGdprTips (not the real SDK): the player is
// outside the EU unless the setting "eu" is "on"; the consent page is taken as accepted and calls its callbacks.
using System;
using UnityStub;

public static class Gdpr
{
    public static bool IsEu()
    {
        return Engine.Setting("eu", "off") == "on";
    }

    public static void ChangeToThis(int page, Action onStart, Action onTrack)
    {
        Engine.Report("Gdpr", "consent page " + page + " shown and accepted");
        onStart?.Invoke();
        onTrack?.Invoke();
    }
}

public static class GdprInit
{
    /// <summary>The consent check, made by the native side as the app starts: done from the start.</summary>
    public static bool GDPRChecked = true;
}

public static class TopGdprTips
{
    public static bool isshow;
}
