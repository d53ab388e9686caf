using UnityEngine;

public class VehicleMarker : MonoBehaviour
{
    public GameObject cylinder;
    private void Start()
    {
       
    }

    private void Update()
    {
        // Holds the cylinder at 270 degrees on x while spinning it 50 degrees per second.
        cylinder.transform.rotation = Quaternion.Euler(new Vector3(270, 0, Time.time * 50));
    }
}
