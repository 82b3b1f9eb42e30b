// Stand-in for ClockStone (Global): a plain replacement written from its callers in src/.
using System;
using ClockStone;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public static void SetCategoryVolume(string category, float volume) { throw new NotImplementedException(); }
    public static void StopAll(float p0) { throw new NotImplementedException(); }
    public static bool IsPlaying(string effectID) { throw new NotImplementedException(); }
    public static AudioObject Play(string effectID, float volume, float delay, float p3) { throw new NotImplementedException(); }
    public static void Stop(string effectID, float fadeOutLength) { throw new NotImplementedException(); }
    public static void StopCategory(string p0, float p1) { throw new NotImplementedException(); }
    public static AudioObject GetCurrentMusic() { throw new NotImplementedException(); }
    public static AudioObject PlayMusic(string musicID, float volume, float delay, float startTime) { throw new NotImplementedException(); }
    public static void PlayAfter(string playAfter, AudioObject audioObject, double p2, float p3, float p4) { throw new NotImplementedException(); }
    public static float GetCategoryVolume(string p0) { throw new NotImplementedException(); }
    public static void Play(string p0) { throw new NotImplementedException(); }
}
