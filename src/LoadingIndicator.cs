/*
 * Spins the object in fixed steps, turning it by Rotation degrees about the downward axis every
 * Timer seconds, starting from its rotation in Awake.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour
{
    private Quaternion localRotation;
    private Quaternion rot;
    public float Timer = 0.05f;
    public float Rotation = 22.5f;
    private float timer = 0;

    // Use this for initialization
    void Awake()
    {
        localRotation = transform.localRotation;
        rot = Quaternion.AngleAxis(Rotation, Vector3.down);
        timer = Timer;
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            localRotation *= rot;
            // Adds Timer back instead of resetting it, so leftover time carries over; at most one
            // step happens per frame. With 0.05 s and 22.5 degrees, a full turn takes 16 steps.
            timer += Timer;
            transform.localRotation = localRotation;
        }
    }
}
