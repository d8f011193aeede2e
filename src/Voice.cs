using UnityEngine;

/// <summary>
/// The music and sound switches, kept in PlayerPrefs; both are on until turned off.
/// </summary>
public static class Voice
{
    const string MUSIC = "MUSIC";
    const string VOICE = "VOICE";

    public static bool GetMusic()
    {
        return PlayerPrefs.GetInt(MUSIC, 1) == 1;
    }

    public static bool GetVoice()
    {
        return PlayerPrefs.GetInt(VOICE, 1) == 1;
    }

    /// <summary>
    /// Starts or stops the background music; isSave also keeps the switch.
    /// </summary>
    public static void SetMusic(bool isOn, bool isSave)
    {
        if (isSave)
        {
            PlayerPrefs.SetInt(MUSIC, isOn ? 1 : 0);
        }
        if (isOn)
        {
            SoundTemplate tem = SoundTemplate.Tem("BGM:bg");
            WJSound2D.PlayMusic(tem.Name, tem.Volume);
        }
        else
        {
            WJSound2D.StopMusic();
        }
    }

    /// <summary>
    /// Common.PlaySoundEffect plays nothing while this is off.
    /// </summary>
    public static void SetVoice(bool isOn)
    {
        PlayerPrefs.SetInt(VOICE, isOn ? 1 : 0);
    }
}
