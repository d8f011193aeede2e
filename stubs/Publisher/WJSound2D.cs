// Stand-in for the publisher's 2D sound player WJSound2D (not the real SDK): plays nothing, hands out sound ids and
// reports what it was asked. A one-shot ends at once; a looping sound keeps its id until stopped.
using System.Collections.Generic;
using UnityStub;

public static class WJSound2D
{
    static int lastId;
    static Dictionary<int, string> looping = new Dictionary<int, string>();

    /// <summary>Plays the clip name; returns its sound id.</summary>
    public static int Play(string name, bool loop, float volume)
    {
        int id = ++lastId;
        if (loop) looping[id] = name;
        Engine.Report("sound", "play " + name + " #" + id + (loop ? " loop" : "") + " volume " + volume);
        return id;
    }

    public static void Stop(int id)
    {
        if (looping.Remove(id, out var name))
            Engine.Report("sound", "stop " + name + " #" + id);
    }

    public static void SetVolume(int id, float volume)
    {
        if (looping.TryGetValue(id, out var name))
            Engine.Report("sound", "volume " + name + " #" + id + " " + volume);
    }

    public static void PlayMusic(string name, float volume) { Engine.Report("sound", "music " + name + " volume " + volume); }
    public static void StopMusic() { Engine.Report("sound", "music stopped"); }

    public static void StopAllEffect()
    {
        Engine.Report("sound", "stop all");
        looping.Clear();
    }
}
