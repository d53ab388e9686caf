/* x */
using UnityEngine;

public class MagnetParticleEffect : MonoBehaviour
{
}
