/*
 * Keeps a queue of inactive TrackChunkBehavior objects under one pool object at the world origin.
 * GetInstance reuses one of them or creates a new child, and ReturnInstance clears and deactivates
 * it for later reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackChunkBehaviorPool : MonoBehaviour
{
    static TrackChunkBehaviorPool instance;

    private Queue<TrackChunkBehavior> pool = new Queue<TrackChunkBehavior>();

    /// <summary>
    /// The first pool to wake becomes the instance; later ones leave it unchanged.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            Initialize();
        }
    }

    private void Initialize()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static TrackChunkBehaviorPool Instance
    {
        get
        {
            if (instance == null)
            {
                // Lazy lookup for access that comes before any pool's Awake.
                instance = (TrackChunkBehaviorPool)FindObjectOfType(typeof(TrackChunkBehaviorPool));
                instance.Initialize();
            }
            return instance;
        }
    }

    public TrackChunkBehavior GetInstance()
    {
        TrackChunkBehavior instance;
        if (pool.Count > 0)
        {
            // Pooled objects come back in the order they were returned.
            instance = pool.Dequeue();
            instance.gameObject.SetActive(true);
        }
        else
        {
            GameObject obj = new GameObject();
            obj.transform.parent = transform;
            obj.layer = 11;

            instance = obj.AddComponent<TrackChunkBehavior>();
        }

        return instance;
    }

    public void ReturnInstance(TrackChunkBehavior behavior)
    {
        // Clear runs before deactivation. Components and meshes stay on the object for the next
        // Init.
        behavior.Clear();
        behavior.gameObject.SetActive(false);
        pool.Enqueue(behavior);
    }
}
