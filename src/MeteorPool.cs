/*
 * Pre-creates 10 inactive instances of each meteor prefab, keeps one queue per prefab index, and
 * lends them out by that index. The index passed back on return must match the queue the meteor
 * came from; Meteor derives it from its item flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeteorPool : MonoBehaviorSingleton<MeteorPool>
{
    public GameObject[] meteorPrefabs;

    Queue<GameObject>[] meteorPool;

    private int poolSize = 10;

    protected override void Initialize()
    {
        meteorPool = new Queue<GameObject>[meteorPrefabs.Length];
        for (int prefab = 0; prefab < meteorPrefabs.Length; prefab++)
        {
            meteorPool[prefab] = new Queue<GameObject>();
            for (int i = 0; i < poolSize; i++)
            {
                GameObject meteor = (GameObject)GameObject.Instantiate(meteorPrefabs[prefab]);
                meteor.SetActive(false);
                meteorPool[prefab].Enqueue(meteor);
            }
        }
    }

    public GameObject GetMeteor(int type)
    {
        // Returns null for an index past the prefab list or for an empty queue.
        if (type >= meteorPrefabs.Length || (meteorPool[type].Count == 0))
        {
            return null;
        }
        GameObject meteor = meteorPool[type].Dequeue();
        meteor.GetComponent<Meteor>().Initialize();
        meteor.SetActive(true);
        return meteor;
    }

    public void ReturnMeteor(GameObject meteor, int type)
    {
        meteor.SetActive(false);
        // With an out-of-range index, the object is deactivated but not queued again.
        if (type >= meteorPrefabs.Length)
        {
            return;
        }
        meteorPool[type].Enqueue(meteor);
    }
}
