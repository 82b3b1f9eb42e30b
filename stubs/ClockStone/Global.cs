// Stand-in for the ClockStone Audio Toolkit (AudioController): no sound; static state records category volumes and what plays.
using System;
using System.Collections.Generic;
using ClockStone;

/// <summary>
/// Start registers each played object in the shared list under the lock, and StopObject takes it
/// out along with any chained follow-up; Stop collects those follow-ups first and starts them only
/// after the lock is released.
/// </summary>
public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public const string MusicCategory = "Music";

    // State lives in static fields so the static API works whether or not an AudioController object exists.
    private static readonly object _lock = new object();
    private static readonly Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();
    private static readonly List<AudioObject> _playing = new List<AudioObject>();
    private static readonly Dictionary<AudioObject, (string id, float volume, float startTime)> _playAfter =
        new Dictionary<AudioObject, (string, float, float)>();
    private static AudioObject _currentMusic;

    public static void SetCategoryVolume(string category, float volume)
    {
        lock (_lock) _categoryVolumes[category] = volume;
    }

    public static float GetCategoryVolume(string category)
    {
        lock (_lock) return _categoryVolumes.TryGetValue(category, out float v) ? v : 1f;
    }

    public static void Play(string audioID) { Play(audioID, 1f, 0f, 0f); }

    public static AudioObject Play(string audioID, float volume, float delay, float startTime)
    {
        return Start(audioID, null, volume, delay, startTime);
    }

    // Music is exclusive: starting music stops the current one.
    public static AudioObject PlayMusic(string musicID, float volume, float delay, float startTime)
    {
        lock (_lock)
        {
            if (!ReferenceEquals(_currentMusic, null))
                StopObject(_currentMusic);
        }
        return Start(musicID, MusicCategory, volume, delay, startTime);
    }

    // No clip ever ends here, so the queued item starts when the given object is stopped with Stop(id, fade).
    public static void PlayAfter(string audioID, AudioObject playsAfter, double deltaSecondsBeforeEnd, float volume, float startTime)
    {
        if (ReferenceEquals(playsAfter, null)) throw new ArgumentNullException(nameof(playsAfter));
        lock (_lock) _playAfter[playsAfter] = (audioID, volume, startTime);
    }

    public static bool IsPlaying(string audioID)
    {
        lock (_lock) return _playing.Exists(o => o.audioID == audioID);
    }

    public static AudioObject GetCurrentMusic()
    {
        lock (_lock) return _currentMusic;
    }

    /// <summary>
    /// fadeOutLength is ignored in this stub and objects stop at once, whereas the ClockStone
    /// toolkit fades them out over that time.
    /// </summary>
    public static void Stop(string audioID, float fadeOutLength)
    {
        List<(AudioObject after, (string id, float volume, float startTime) next)> chained = new List<(AudioObject, (string, float, float))>();
        lock (_lock)
        {
            foreach (AudioObject o in _playing.FindAll(o => o.audioID == audioID))
            {
                if (_playAfter.TryGetValue(o, out var next))
                    chained.Add((o, next));
                StopObject(o);
            }
        }
        foreach (var (after, next) in chained)
        {
            if (after.category == MusicCategory)
                PlayMusic(next.id, next.volume, 0f, next.startTime);
            else
                Play(next.id, next.volume, 0f, next.startTime);
        }
    }

    public static void StopCategory(string category, float fadeOutLength)
    {
        lock (_lock)
        {
            foreach (AudioObject o in _playing.FindAll(o => o.category == category))
                StopObject(o);
        }
    }

    public static void StopAll(float fadeOutLength)
    {
        lock (_lock)
        {
            foreach (AudioObject o in _playing.ToArray())
                StopObject(o);
        }
    }

    private static AudioObject Start(string audioID, string category, float volume, float delay, float startTime)
    {
        var audioObject = new AudioObject
        {
            audioID = audioID,
            category = category,
            volume = volume,
            pitch = 1f,
            delay = delay,
            audioTime = startTime,
        };
        // The delay is only stored here: the object counts as playing at once, while the toolkit
        // waits that long before playing.
        audioObject.SetPlaying(true);
        lock (_lock)
        {
            _playing.Add(audioObject);
            if (category == MusicCategory)
                _currentMusic = audioObject;
        }
        UnityEngine.Debug.Log($"AudioController: play {(category == MusicCategory ? "music" : "audio")} '{audioID}' (volume {volume}, delay {delay}, start {startTime})");
        return audioObject;
    }

    // Caller holds _lock.
    private static void StopObject(AudioObject audioObject)
    {
        audioObject.SetPlaying(false);
        _playing.Remove(audioObject);
        _playAfter.Remove(audioObject);
        if (ReferenceEquals(_currentMusic, audioObject))
            _currentMusic = null;
    }
}
