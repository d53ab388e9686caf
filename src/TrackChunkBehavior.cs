/*
 * Turns one TrackChunk's waypoints into a live piece of track. Init places the object, generates
 * track points and fills the shared static mesh builders with road, sidewall and optional
 * extra-sidewall geometry, then assigns the meshes to the renderer and collider. Items and
 * decorations are not built at once: Init only counts or queues them, and each CreateItemsInQueue
 * call then creates one step of that work. A usingFogShader flag is shared by the chunk's
 * renderers, items and decorations, so anything added later follows the chunk's current material
 * mode. Clear releases items, decorations and extra objects so the pooled object can take a new
 * chunk through Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackChunkBehavior : MonoBehaviour
{
    public TrackChunk chunk;
    private TrackPoint[] trackPoints;

    // Track
    private MeshFilter trackMeshFilter;
    private MeshRenderer trackMeshRenderer;
    private Mesh trackMesh;
    private MeshCollider trackMeshCollider;
    /// <summary>
    /// Static, so every chunk shares one builder. Each Init must prepare it through
    /// InitTrackComponents and read it back with GetMesh before another chunk uses it.
    /// </summary>
    private static MeshBuilder meshBuilder = new MeshBuilder();
    private TrackMaterial trackMaterial;

    // Extra Sidewalls
    private GameObject extraSidewall;
    private MeshFilter extraSidewallMeshFilter;
    private MeshRenderer extraSidewallMeshRenderer;
    private Mesh extraSidewallMesh;
    /// <summary>
    /// Shared across chunks like meshBuilder, but kept separate so extra sidewall geometry ends up
    /// in its own mesh on the child object.
    /// </summary>
    private static MeshBuilder extraSidewallMeshBuilder = new MeshBuilder();

    /// <summary>
    /// True while renderers, items and decorations use fog materials. AddItem and AddDecoration
    /// read it so that late additions match the chunk.
    /// </summary>
    private bool usingFogShader;

    private List<Item> items = new List<Item>();
    private List<GameObject> otherGameObjects = new List<GameObject>();

    private List<Decoration> decorations = new List<Decoration>();
    /// <summary>
    /// Init seeds this generator and rndExtraItems with the same decorationSeed, keeping decoration
    /// draws and extra-item draws on separate streams.
    /// </summary>
    private RandomGenerator rndDecoration = new RandomGenerator();
    /// <summary>
    /// Decorations still to create. CreateDecoration counts it down by one per call.
    /// </summary>
    private int maxDecorations;

    private RandomGenerator rndExtraItems = new RandomGenerator();
    private ItemPlacerQueue extraItemsQueue;

    public TrackChunkEditorBehavior chunkEditorBehavior;

    /// <summary>
    /// Must run before CreateItemsInQueue. The steps keep a fixed order: components and builder,
    /// waypoint modifier, point generation, meshes, fog, and finally the decoration count and
    /// extra-item queue.
    /// </summary>
    public void Init(TrackChunk chunk, TrackPointGenerator pointsGenerator, TrackChunk lastChunk, int decorationSeed)
    {
        this.chunk = chunk;
        rndDecoration.Init(decorationSeed);
        rndExtraItems.Init(decorationSeed);

        InitTrackComponents();

        transform.position = chunk.position;
        transform.rotation = chunk.rotation;

        // Runs before GeneratePoints so any change it makes to the chunk shows up in the generated
        // points.
        chunk.waypointModifier?.Modify(chunk);
        trackPoints = pointsGenerator.GeneratePoints(chunk.interpolatedWaypoints);
        trackMaterial = TrackMaterialFactory.Instance.GetMaterial(chunk.trackType);

        // With fewer than two points no segment can be built, so the builder stays empty and the
        // track gets a null mesh below.
        if (trackPoints.Length > 1)
        {
            chunk.trackMeshGenerator.GenerateMesh(meshBuilder, trackPoints, trackMaterial, chunk, lastChunk);
            // Sidewalls go into the same builder as the road, so they share one mesh, renderer and
            // collider.
            chunk.sidewallMeshGenerator.GenerateMesh(meshBuilder, trackPoints, trackMaterial, chunk, lastChunk);

            if (chunk.extraSidewallMeshGenerator != null && chunk.extraSidewallMeshGenerator.type != ExtraSidewallMeshGenerator.Type.None)
            {
                InitExtraSidewallComponents();
                chunk.extraSidewallMeshGenerator.GenerateMesh(extraSidewallMeshBuilder, trackPoints, trackMaterial, chunk, lastChunk);
            }
            else if (extraSidewall != null)
            {
                // A chunk reused from the pool may still hold an extra sidewall child from an
                // earlier track piece, so it is hidden.
                extraSidewall.SetActive(false);
            }
        }

        if (!meshBuilder.IsEmpty())
        {
            if (trackPoints.Length > 1)
            {
                meshBuilder.SetTrackNormalEndpoints(trackPoints[0].normal, trackPoints[trackPoints.Length - 1].normal);
            }

            trackMesh = meshBuilder.GetMesh();
            AddMesh(trackMesh, trackMaterial.material);
        }
        else
        {
            // An empty builder still assigns the material and removes any mesh left from a
            // previous use of this object.
            AddMesh(null, trackMaterial.material);
        }

        // True only when this build activated the child. A hidden leftover child keeps its old
        // mesh untouched.
        if (extraSidewall != null && extraSidewall.activeSelf)
        {
            if (!extraSidewallMeshBuilder.IsEmpty())
            {
                extraSidewallMesh = extraSidewallMeshBuilder.GetMesh();
                AddExtraSidewallMesh(extraSidewallMesh, trackMaterial.material);
            }
            else
            {
                AddExtraSidewallMesh(null, trackMaterial.material);
            }
        }

        // Fog is applied after meshes and materials are set, because SwitchToFogShader swaps
        // whatever material the renderers currently hold.
        if (QualityManager.HasFog())
        {
            SwitchToFogShader();
        }

        // These counts drive the deferred work in CreateItemsInQueue; nothing is created here.
        maxDecorations = DecorationManager.Instance.GetAmountDecorationsToCreate(rndDecoration, this);
        extraItemsQueue = ItemPlacerManager.Instance.GetAmountItemsToCreate(rndExtraItems, this);
    }

    /// <summary>
    /// Components are added only on the first use of this GameObject, and pooled reuse keeps them.
    /// An existing mesh is handed back to the builder to refill instead of allocating a new one.
    /// </summary>
    private void InitTrackComponents()
    {
        if (trackMeshFilter == null)
        {
            trackMeshFilter = gameObject.AddComponent<MeshFilter>();
            trackMeshRenderer = gameObject.AddComponent<MeshRenderer>();
            trackMeshRenderer.castShadows = false;
            trackMeshCollider = gameObject.AddComponent<MeshCollider>();
        }

        if (trackMesh != null)
        {
            meshBuilder.ReuseMesh(trackMesh);
        }
        else
        {
            meshBuilder.CreateNewMesh();
        }
    }

    /// <summary>
    /// Creates the render-only child, which has no collider, once and reactivates it on later uses.
    /// It then prepares the extra builder the same way InitTrackComponents prepares the track
    /// builder.
    /// </summary>
    private void InitExtraSidewallComponents()
    {
        if (extraSidewall == null)
        {
            extraSidewall = new GameObject("Extra Sidewall");
            extraSidewall.transform.parent = transform;
            extraSidewall.transform.localPosition = Vector3.zero;
            extraSidewall.transform.localRotation = Quaternion.identity;

            extraSidewallMeshFilter = extraSidewall.AddComponent<MeshFilter>();
            extraSidewallMeshRenderer = extraSidewall.AddComponent<MeshRenderer>();
            extraSidewallMeshRenderer.castShadows = false;
        }
        else
        {
            extraSidewall.SetActive(true);
        }

        if (extraSidewallMesh != null)
        {
            extraSidewallMeshBuilder.ReuseMesh(extraSidewallMesh);
        }
        else
        {
            extraSidewallMeshBuilder.CreateNewMesh();
        }
    }

    private void AddMesh(Mesh mesh, Material material)
    {
        trackMeshFilter.sharedMesh = mesh;
        trackMeshRenderer.sharedMaterial = material;

        // Clearing first makes the collider take up the rebuilt geometry even when the same Mesh
        // object is assigned again, which happens whenever a pooled mesh is reused.
        trackMeshCollider.sharedMesh = null;
        trackMeshCollider.sharedMesh = mesh;
    }

    private void AddExtraSidewallMesh(Mesh mesh, Material material)
    {
        extraSidewallMeshFilter.sharedMesh = mesh;
        extraSidewallMeshRenderer.sharedMaterial = material;
    }

    /// <summary>
    /// The flag guard turns repeated calls into no-ops. FogShaderManager maps the material
    /// currently assigned to its fog counterpart, so the base material must be in place when this
    /// runs.
    /// </summary>
    public void SwitchToFogShader()
    {
        if (!usingFogShader)
        {
            usingFogShader = true;

            trackMeshRenderer.sharedMaterial = FogShaderManager.Instance.GetFogMaterial(trackMeshRenderer.sharedMaterial);

            // Unity object truthiness: false until InitExtraSidewallComponents has created the
            // child.
            if (extraSidewallMeshRenderer)
            {
                extraSidewallMeshRenderer.sharedMaterial = FogShaderManager.Instance.GetFogMaterial(extraSidewallMeshRenderer.sharedMaterial);
            }

            for (int i = 0; i < items.Count; ++i)
            {
                items[i].SwitchToFogShader();
            }

            for (var i = 0; i < decorations.Count; ++i)
            {
                decorations[i].SwitchToFogShader();
            }
        }
    }

    /// <summary>
    /// Items flagged IsShared keep their current material here; only the chunk's own items are
    /// switched back.
    /// </summary>
    public void SwitchToDefaultShader()
    {
        if (usingFogShader)
        {
            usingFogShader = false;
            trackMeshRenderer.sharedMaterial = FogShaderManager.Instance.GetOriginalMaterial(trackMeshRenderer.sharedMaterial);

            if (extraSidewallMeshRenderer)
            {
                extraSidewallMeshRenderer.sharedMaterial = FogShaderManager.Instance.GetOriginalMaterial(extraSidewallMeshRenderer.sharedMaterial);
            }

            for (int i = 0; i < items.Count; ++i)
            {
                if (!items[i].IsShared)
                {
                    items[i].SwitchToDefaultShader();
                }
            }

            for (var i = 0; i < decorations.Count; ++i)
            {
                decorations[i].SwitchToDefaultShader();
            }
        }
    }

    // Just for debugging chunks
    #region GUI
    public string debugInfo = string.Empty;
    /// <summary>
    /// Draws in chunk-local space: a white centre line between waypoints, red 3-unit normals, blue
    /// waypoint cross-sections and red cross-sections of the generated track points. Needs Init to
    /// have run so that trackPoints exists.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        for (int i = 0; i < chunk.interpolatedWaypoints.Length; ++i)
        {
            TrackWaypoint p = chunk.interpolatedWaypoints[i];
            if (i + 1 < chunk.interpolatedWaypoints.Length)
            {
                TrackWaypoint p2 = chunk.interpolatedWaypoints[i + 1];
                Gizmos.color = Color.white;
                Gizmos.DrawLine(p.positionMiddle, p2.positionMiddle);
            }
            Gizmos.color = Color.red;
            Gizmos.DrawLine(p.positionMiddle, p.positionMiddle + p.normal * 3f);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(p.positionLeft, p.positionSegmentLeft);
            Gizmos.DrawLine(p.positionSegmentLeft, p.positionSegmentRight);
            Gizmos.DrawLine(p.positionSegmentRight, p.positionRight);
        }

        for (int i = 0; i < trackPoints.Length; ++i)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(trackPoints[i].left, trackPoints[i].leftSegment);
            Gizmos.DrawLine(trackPoints[i].leftSegment, trackPoints[i].rightSegment);
            Gizmos.DrawLine(trackPoints[i].rightSegment, trackPoints[i].right);
        }
    }
    #endregion

    /// <summary>
    /// Called by the pool before deactivation. Items are released by reference count rather than
    /// destroyed, decorations go back to DecorationManager, and only objects added through
    /// AddGameObject are destroyed. Meshes and components stay for the next Init.
    /// </summary>
    public void Clear()
    {
        DecorationManager.Instance.ReturnDecorations(decorations);
        decorations.Clear();

        for (var i = 0; i < items.Count; ++i)
        {
            items[i].DecreaseReference();
        }
        items.Clear();

        for (var i = 0; i < otherGameObjects.Count; ++i)
        {
            if (otherGameObjects[i])
            {
                Destroy(otherGameObjects[i]);
            }
        }
        otherGameObjects.Clear();

        itemsCreationQueue.Clear();

        // The next Init calls AddMesh, which assigns the base material again, so the track
        // renderer starts in default mode.
        usingFogShader = false;
    }

    // Type of the list were we can add generic objects or item references that needs to be
    // create on the next frame.
    private class TrackChunkItemsQueue
    {
        /// <summary>
        /// Pending references are split into three lists by type so that GetNext can give platforms
        /// priority.
        /// </summary>
        public List<ItemReference> items = new List<ItemReference>();
        public List<ItemReference> coins = new List<ItemReference>();
        public List<ItemReference> platforms = new List<ItemReference>();

        public TrackChunkItemsQueue() { }

        public bool IsEmpty()
        {
            return items.Count == 0 && coins.Count == 0 && platforms.Count == 0;
        }

        /// <summary>
        /// Returns all platforms first, then other items, then coins, and the last one added to a
        /// list comes out first. Example: adding coin a, platform b, then another type c returns b,
        /// c, a, then null.
        /// </summary>
        public ItemReference GetNext()
        {
            if (platforms.Count > 0)
            {
                var item = platforms[platforms.Count - 1];
                platforms.RemoveAt(platforms.Count - 1);
                return item;
            }

            if (items.Count > 0)
            {
                var item = items[items.Count - 1];
                items.RemoveAt(items.Count - 1);
                return item;
            }

            if (coins.Count > 0)
            {
                var item = coins[coins.Count - 1];
                coins.RemoveAt(coins.Count - 1);
                return item;
            }

            return null;
        }

        public void Add(ItemReference item, ItemType type)
        {
            switch (type)
            {
                case ItemType.Coin:
                    coins.Add(item);
                    break;
                case ItemType.Platform:
                    platforms.Add(item);
                    break;
                default:
                    items.Add(item);
                    break;
            }
        }

        /// <summary>
        /// Linear scan by id across all three lists. The chunk's HasItem uses it so that pending
        /// items count as present.
        /// </summary>
        public bool HasItem(string itemId)
        {
            for (var i = 0; i < platforms.Count; ++i)
            {
                if (platforms[i].itemId == itemId)
                {
                    return true;
                }
            }

            for (var i = 0; i < items.Count; ++i)
            {
                if (items[i].itemId == itemId)
                {
                    return true;
                }
            }

            for (var i = 0; i < coins.Count; ++i)
            {
                if (coins[i].itemId == itemId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The platform and coin lists each hold only one type, so their counts are enough. The
        /// general list mixes types, so each entry's type is looked up by id through ItemFactory.
        /// </summary>
        public bool HasItemType(ItemType itemType)
        {
            if (itemType == ItemType.Platform)
            {
                return platforms.Count > 0;
            }
            if (itemType == ItemType.Coin)
            {
                return coins.Count > 0;
            }
            for (var i = items.Count - 1; i >= 0; --i)
            {
                if (ItemFactory.Instance.GetItemType(items[i].itemId) == itemType)
                {
                    return true;
                }
            }
            return false;
        }

        public void Clear()
        {
            items.Clear();
            coins.Clear();
            platforms.Clear();
        }
    }

    /// <summary>
    /// One queue per chunk, filled by EnqueueItemCreation and drained by CreateItemsInQueue.
    /// </summary>
    private TrackChunkItemsQueue itemsCreationQueue = new TrackChunkItemsQueue();
    public void EnqueueItemCreation(ItemReference itemReference, ItemType itemType)
    {
        itemsCreationQueue.Add(itemReference, itemType);
    }

    /// <summary>
    /// Creates at most one queued item plus one decoration per call. Once the queue is empty, it
    /// adds one decoration and one extra item instead. Returns false only when the queue, the
    /// decoration count and the extra-item queue are all used up, so it can be called repeatedly
    /// until false.
    /// </summary>
    public bool CreateItemsInQueue()
    {
        bool hasCreated = false;

        if (!itemsCreationQueue.IsEmpty())
        {
            var itemReference = itemsCreationQueue.GetNext();
            CreateAndAddItem(itemReference);
            CreateDecoration();
            hasCreated = true;
        }
        else
        {
            if (CreateDecoration())
                hasCreated = true;

            if (CreateExtraItem())
                hasCreated = true;
        }
        return hasCreated;
    }

    private bool CreateDecoration()
    {
        if (maxDecorations > 0)
        {
            DecorationManager.Instance.AddDecoration(this, rndDecoration);
            maxDecorations--;
            return true;
        }
        return false;
    }

    private bool CreateExtraItem()
    {
        if (!extraItemsQueue.IsEmpty())
        {
            ItemPlacerManager.Instance.AddItem(this, rndExtraItems, extraItemsQueue);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A null result from the factory is only logged. The reference is not queued again, and the
    /// caller receives null.
    /// </summary>
    public Item CreateAndAddItem(ItemReference itemReference)
    {
        Item newItem = ItemFactory.Instance.CreateItem(itemReference, chunk, this);

        if (newItem != null)
        {
            AddItem(newItem);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Item id '" + itemReference.itemId + "' not found in chunk " + name);
        }

        return newItem;
    }

    /// <summary>
    /// The chunk takes one reference on the item, which Clear or RemoveItem gives back. The item's
    /// material mode is set to the chunk's current state before the item is stored.
    /// </summary>
    public void AddItem(Item item)
    {
        item.attachedChunk = this;
        if (usingFogShader)
        {
            item.SwitchToFogShader();
        }
        else
        {
            item.SwitchToDefaultShader();
        }

        item.IncreaseReference();
        items.Add(item);
    }

    /// <summary>
    /// DecreaseReference runs only when the item was actually in the list, so removing the same
    /// item twice releases it once.
    /// </summary>
    public void RemoveItem(Item item)
    {
        if (items.Remove(item))
        {
            item.DecreaseReference();
        }
    }

    public void AddDecoration(Decoration decoration)
    {
        decorations.Add(decoration);

        if (usingFogShader)
        {
            decoration.SwitchToFogShader();
        }
        else
        {
            decoration.SwitchToDefaultShader();
        }
    }

    /// <summary>
    /// Parented to the chunk so it moves and deactivates with it; Clear destroys it.
    /// </summary>
    public void AddGameObject(GameObject go)
    {
        go.transform.parent = transform;
        otherGameObjects.Add(go);
    }

    public void Update()
    {
        // Used for water animation
        if (trackMaterial != null && trackMaterial.type == TrackMaterialType.Water)
        {
            // This material is shared by every chunk of the same track type, so each water chunk
            // writes the same value in a frame.
            Material material = trackMaterial.material;
            Vector2 speed = trackMaterial.WaterSpeed;
            Vector4 offset = speed * Time.realtimeSinceStartup;
            // Example: speed (0.1, 0.05) at 15 s gives an offset of (1.5, 0.75), which ping-pongs
            // to (0.5, 0.75).
            Vector4 normalizedOffset = new Vector4(Mathf.PingPong(offset.x, 1f), Mathf.PingPong(offset.y, 1f), 0f, 0f);
            material.SetVector("_WaveOffset", normalizedOffset);
        }

        // Fog is dropped once the player is close enough or standing on this chunk, except during
        // Blizzard weather, when fog is kept.
        if (usingFogShader && WeatherManager.Instance.ActiveWeatherType != WeatherType.Blizzard)
        {
            PlayerAvatar avatar = CharHelper.GetAvatar();
            if (avatar)
            {
                float dis = chunk.GetLastWaypointDistanceToPosition(avatar.trans.position);
                // point is 1 at fogNear and 0 at fogFar. With fogNear 10 and fogFar 110, point
                // exceeds 1.1 only for a distance below 0.
                float point = 1f - (dis - FogShaderManager.Instance.fogNear) / (FogShaderManager.Instance.fogFar - FogShaderManager.Instance.fogNear);
                // The object casts make this a reference identity check that bypasses any
                // overloaded == operator.
                if (point > 1.1f || (object)avatar.physics.lastChunkBelowHitInfo.chunk == (object)chunk)
                {
                    SwitchToDefaultShader();
                }
            }
        }
    }

    /// <summary>
    /// Checks created items first, then the pending queue, so an item still waiting to be built
    /// counts as present.
    /// </summary>
    public bool HasItem(string itemId)
    {
        for (int i = items.Count - 1; i >= 0; --i)
        {
            if (items[i].itemId == itemId)
            {
                return true;
            }
        }

        if (itemsCreationQueue.HasItem(itemId))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same as HasItem, but matches by type; for the general pending list, the type is looked up by
    /// id.
    /// </summary>
    public bool HasItemType(ItemType itemType)
    {
        for (int i = items.Count - 1; i >= 0; --i)
        {
            if (items[i].itemType == itemType)
            {
                return true;
            }
        }

        if (itemsCreationQueue.HasItemType(itemType))
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// Groups the segment id, chunk number, item set and flip flag that identify where a chunk came
/// from.
/// </summary>
public struct TrackChunkDebugInfo
{
    public string segmentId;
    public int chunkNumber;

    public int itemSetNumber;
    public bool flipped;

    public override string ToString()
    {
        return string.Format(
            "Segment ID: {0} " +
            "Chunk Number: {1} " +
            "Item Set Number: {2} " +
            "Flipped: {3}",
            segmentId, chunkNumber, itemSetNumber, flipped);
    }

    /// <summary>
    /// Example: segment "A", chunk 3, item set 1, not flipped gives "A-3-1-False".
    /// </summary>
    public string GetUniqueId()
    {
        return string.Format("{0}-{1}-{2}-{3}", segmentId, chunkNumber, itemSetNumber, flipped);
    }
}
