// Stand-in for RFX4 (Global): a plain replacement written from its callers in src/.
using UnityEngine;

public class RFX4_ParticleTrail : MonoBehaviour
{
    public GameObject Target { get; set; }
    public bool RandomTurbulenceOffset { get; set; }
    public int TurbulenceStrength { get; set; }
}
