/* x */
using UnityEngine;

public class VehicleTrailTarget : MonoBehaviour
{
}
