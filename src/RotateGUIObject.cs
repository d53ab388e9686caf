/* 
  Rotate GUIObject
*/

using UnityEngine;

public class RotateGUIObject : MonoBehaviour
{
    public float RotSpeed = 500;

    void Start()
    {
    }

    void Update()
    {
        // Turns about local Z each frame by RotSpeed degrees times GUI3DManager's DeltaTime.
        transform.localRotation *= Quaternion.AngleAxis(RotSpeed * MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime, Vector3.forward);
    }
}
