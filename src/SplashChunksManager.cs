/*
 * Scrolls copies of a prefab along +Z to make endless scenery. Awake spawns Count copies spaced
 * DistanceBetweenChunks apart, starting at InitialPos. Each Update moves every copy by Speed times
 * frame time. Once a copy passes the last slot, it is sent back by the length of the whole row, so
 * the copies cycle forever.
 */
using UnityEngine;


/// <summary>
/// Class for managing environment chunks in the Splash screen.
/// </summary>
public class SplashChunksManager : MonoBehaviour {

    /// <summary>
    /// Initial position of the first (closest) chunk.
    /// </summary>
    public Vector3 InitialPos;

    /// <summary>
    /// Speed of the chunks in the Z axis.
    /// </summary>
    public float Speed = 10f;

    /// <summary>
    /// Prefab for creating the chunks.
    /// </summary>
    public GameObject Prefab;
    
    /// <summary>
    /// Distance between consecutive chunks.
    /// </summary>
    public float DistanceBetweenChunks = 18f;

    /// <summary>
    /// How many chunks we use in the rotating buffer.
    /// </summary>
    public int Count = 2;

    private GameObject[] chunks;

    void Awake()
    {
        chunks = new GameObject[Count];

        // create the prefabs
        for(int i=0; i<Count; i++)
        {
            GameObject goInstance = Instantiate(Prefab) as GameObject;
            goInstance.transform.position = InitialPos + Vector3.forward * (DistanceBetweenChunks * i);
            chunks[i] = goInstance;
        }
    }

    // Update is called once per frame
    void Update() {
        
        // each chunk moves forward at the specified speed in the "z" axis. If its z position reaches the
        // beginning of the "world", then it gets reinserted in the end of the world (rotating buffer).
        for(int i=0; i<Count; i++)
        {
            Vector3 pos = chunks[i].transform.position;
            pos += Vector3.forward * Speed * Time.deltaTime;

            // With Count 2 and spacing 18, the last slot is at InitialPos.z + 18. A chunk at 18.3
            // wraps to 18.3 - 36 = -17.7, keeping the 18-unit gap to the other chunk.
            if(pos.z > InitialPos.z + DistanceBetweenChunks * (Count-1))
            {
                pos.z -= DistanceBetweenChunks * Count;
            }

            chunks[i].transform.position = pos;
        }
	}
}
