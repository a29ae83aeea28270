// Stand-in for ClockStone's Audio Toolkit (AudioController): keeps the music that plays and each category's volume; no sound here.
using System.Collections.Generic;

public static class AudioController
{
    private static Dictionary<string, float> volumes = new Dictionary<string, float>();

    public static string music { get; private set; }

    public static bool IsPlaying(string audioID)
    {
        return music == audioID;
    }

    public static void PlayMusic(string audioID)
    {
        music = audioID;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        volumes[name] = volume;
    }

    public static float GetCategoryVolume(string name)
    {
        float volume;
        return volumes.TryGetValue(name, out volume) ? volume : 1f;
    }
}
