// Stand-in for ClockStone (ClockStone): a plain replacement written from its callers in src/.
using System;
using UnityEngine;

namespace ClockStone
{
    public class AudioObject : MonoBehaviour
    {
        public float volume { get; set; }
        public string audioID { get; set; }
        public float audioTime { get; set; }
        public float pitch { get; set; }
    }

    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour
    {
        public static bool DoesInstanceExist() { throw new NotImplementedException(); }
    }
}
