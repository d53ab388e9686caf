/*
 * Shares a small fixed pool of real point lights among the light proxies that are currently
 * registered. Proxies join and leave through AddActiveProxy and RemoveActiveProxy. Every fifteenth
 * frame Update measures each proxy's distance to the avatar, sorts them nearest first and hands
 * free lights from the pool to proxies that have none. A light stays with its proxy until that
 * proxy is removed, when it is disabled and put back in the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Light proxy manager.
/// Keep a certain amount of actual lights alive in the scene. Lights proxies make
/// sure the lights are moved and recolored to fit nicely into the environment.
/// A certain number of lights are kept alive, and the light proxies that are the
/// right distance from the character get share a light instance.
/// </summary>
public class LightProxyManager : MonoBehaviorSingleton<LightProxyManager>
{
    private static int MAX_LIGHTS = 4;
    private static int UPDATE_FREQUENCY = 15;
    
    /// <summary>
    /// Pool of free lights only; a light leaves this list while a proxy holds it.
    /// </summary>
    private List<Light> lights;
    private List<LightProxy> proxies;
    private PlayerAvatar player;

    /// <summary>
    /// Counts 0 to 14 and wraps, so the sorting and assignment run on one frame in every fifteen.
    /// </summary>
    private int frameCounter;

    protected override void Initialize()
    {
        lights = new List<Light>();
        proxies = new List<LightProxy>();
        player = CharHelper.GetAvatar();

        InitializeLights();
    }

    /// <summary>
    /// Create MAX_LIGHTS point light objects. Lights are alive for the entire runtime,
    /// but are disabled when not in use.
    /// </summary>
    protected void InitializeLights()
    {
        for (int li = 0; li < MAX_LIGHTS; li++) {
            GameObject lightObject = new GameObject("Light" + li + " (proxied)");
            Light Light = lightObject.AddComponent<Light>();
            // Vertex lighting is forced for these pooled lights, and each one starts disabled.
            Light.renderMode = LightRenderMode.ForceVertex;
            Light.type = LightType.Point;
            lightObject.SetActive(false);

            lights.Add(Light);
        }
    }

    /// <summary>
    /// Compare two light proxy objects
    /// </summary>
    protected static int CompareProxy(LightProxy p1, LightProxy p2)
    {
        // The absolute value makes proxies behind the player, whose distance is negative infinity,
        // sort last after the nearer ones.
        return Mathf.Abs(p1.distanceToPlayer).CompareTo(Mathf.Abs(p2.distanceToPlayer));
    }

    public void Update()
    {
        if (frameCounter == 0)
        {
            UpdateDistances();
            proxies.Sort(CompareProxy);

            AssignAvailableLights();
        }
        frameCounter = (frameCounter == UPDATE_FREQUENCY - 1) ? 0 : frameCounter + 1;
    }


    protected void AssignAvailableLights()
    {
        int pi = 0; // proxy index
        for (int li = 0, freeCount = lights.Count; li < freeCount;)
        {
            // Proxies are walked in sorted order. An unassigned one takes the first light in the
            // pool, which is enabled and leaves the pool; proxies that already hold a light keep
            // it.
            if (pi < proxies.Count && !proxies[pi].IsAssigned())
            {
                lights[0].gameObject.SetActive(true);
                proxies[pi].AssignLight(lights[0]);
                lights.RemoveAt(0);
            }
            li++;
            pi++;
        }
    }

    protected void UpdateDistances()
    {
        // Uses the forward direction from the last ground hit under the player; a proxy with a
        // negative dot product lies behind the player.
        Vector3 normal = player.physics.lastChunkBelowHitInfo.hitForward;
        for (int i = 0; i < proxies.Count; i++)
        {
            Vector3 pos = proxies[i].transform.position;
            Vector3 toPos = pos - player.trans.position;

            float distance = toPos.magnitude;
            if (Vector3.Dot (toPos, normal) < 0)
            {
                distance = float.NegativeInfinity;
            }

            proxies[i].distanceToPlayer = distance;
        }    
    }
    
    /// <summary>
    /// Add a light proxy to the list of activeProxies.
    /// </summary>
    public void AddActiveProxy(LightProxy p)
    {
        // The Contains check keeps a proxy from being added twice.
        if (!proxies.Contains(p))
        {
            proxies.Add(p); 
        }
    }

    /// <summary>
    /// Remove a light proxy from the controlling proxies list
    /// </summary>
    public void RemoveActiveProxy(LightProxy p)
    {
        // A light the proxy held is disabled and goes back into the pool before the proxy is
        // removed.
        Light freeLight = p.ReturnLight();
        if (freeLight)
        {
            freeLight.gameObject.SetActive(false);
            lights.Add(freeLight);
        }

        if (proxies.Contains(p))
        {
            proxies.Remove(p);
        }
    }
}
