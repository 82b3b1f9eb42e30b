// Stand-in for the ClockStone Audio Toolkit (AudioObject, SingletonMonoBehaviour<T>): no sound, it only records what plays.
using System;
using UnityEngine;

namespace ClockStone
{
    // One played audio item: what was asked for and whether it is still playing.
    public class AudioObject : MonoBehaviour
    {
        public string audioID { get; set; }
        public string category { get; set; }   // "Music" for music; null when unknown (no category set-up without the prefab)
        public float volume { get; set; }
        public float pitch { get; set; }
        public float audioTime { get; set; }   // no time passes without sound: stays at the start time
        public float delay { get; set; }

        private bool _playing;
        public bool IsPlaying() { return _playing; }
        internal void SetPlaying(bool playing) { _playing = playing; }
    }

    // Registers the object in Awake and clears it in OnDestroy (the Unity stand-in calls both).
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        // Unity's bool conversion: false when null or destroyed.
        public static bool DoesInstanceExist() { return _instance; }

        protected virtual void Awake()
        {
            if (!_instance)
                _instance = (T)(object)this;
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
                _instance = null;
        }
    }
}
