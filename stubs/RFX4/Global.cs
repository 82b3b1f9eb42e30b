// Stand-in for the RFX4 particle effects pack (RFX4_ParticleTrail): the trail keeps its target and turbulence settings; no particles are simulated.
using UnityEngine;

public class RFX4_ParticleTrail : MonoBehaviour
{
    public GameObject Target { get; set; }
    public bool RandomTurbulenceOffset { get; set; }
    public float TurbulenceStrength { get; set; }
}
