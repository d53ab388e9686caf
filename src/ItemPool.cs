/*
 * Keeps inactive Item instances in per-id queues so track items can be reused instead of
 * instantiated during play. PreInstantiateUsingSegmentStats fills the queues up front from fixed
 * prefab lists, the inspector list, the item placers and segment statistics. GetInstance hands
 * items out, creating one when a queue is empty, and ReturnInstance deactivates and queues them
 * again. Clear destroys everything still queued; items currently handed out are not tracked here.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPool : MonoBehaviorSingleton<ItemPool> {
        public ItemPoolPreInstantiationInfo[] preInstantiationInfo;
        /// <summary>
        /// Keyed by itemId; each queue holds only deactivated items waiting to be reused.
        /// </summary>
        private Dictionary<string, Queue<Item>> pool = new Dictionary<string, Queue<Item>>();
        private int totalPreinstantiatedItems = 0;
        /// <summary>
        /// True only while PreInstantiateUsingSegmentStats runs, and readable through
        /// IsPreinstantiatingItems.
        /// </summary>
        private bool preinstantiagingItems = false;
        private int totalNotUsedItems = 0;

        protected override void Initialize() {
                transform.position = Vector3.zero;
                transform.rotation = Quaternion.identity;
                transform.localScale = Vector3.one;
        }

        public bool IsPreinstantiatingItems {
                get {
                        return preinstantiagingItems;
                }
        }

        public void PreInstantiateUsingSegmentStats(SegmentsStats stats, int segmentsToInstantiate, int maxToPreinstantiate) {
                preinstantiagingItems = true;

                MemoryUtils.DoGC();
                totalPreinstantiatedItems = 0;
                PreInstantiateFixedItems();
                foreach(KeyValuePair<string, SegmentItemStats> pair in stats.allStats.itemStats) {
                        string itemId = pair.Value.itemId;
                        // Expected count is the per-segment amount times the segment count,
                        // capped: amount 3 over 4 segments with a cap of 10 gives 10.
                        int amountToInstantiate = Mathf.Min(pair.Value.amount * segmentsToInstantiate, maxToPreinstantiate);
                        PreInstantiateItem(itemId, amountToInstantiate);
                }

                preinstantiagingItems = false;
        }

        /// <summary>
        /// Queues one instance of each misc, pickup, powerup and treasure prefab, tutorial prefabs
        /// only when the tutorial starts, then the inspector-configured counts and whatever each
        /// item placer requests.
        /// </summary>
        private void PreInstantiateFixedItems() {
                PreInstantiateFixedItems(ItemFactory.Instance.misc);
                PreInstantiateFixedItems(ItemFactory.Instance.pickups);
                PreInstantiateFixedItems(ItemFactory.Instance.powerups);
                PreInstantiateFixedItems(ItemFactory.Instance.treasure);
                if(LevelStartPreferences.StartTutorial) {
                        PreInstantiateFixedItems(ItemFactory.Instance.tutorial);
                }

                for(int i = 0; i < preInstantiationInfo.Length; i++) {
                        PreInstantiateItem(preInstantiationInfo[i].itemId, preInstantiationInfo[i].amount);
                }

                for(int i = 0; i < ItemPlacerManager.Instance.itemPlacers.Length; i++) {
                        ItemPlacerManager.Instance.itemPlacers[i].PreInstantiateItems();
                }
        }

        /// <summary>
        /// Each prefab must carry an Item component, whose itemId keys the pool.
        /// </summary>
        private void PreInstantiateFixedItems(GameObject[] prefabs) {
                for(int i = 0; i < prefabs.Length; i++) {
                        PreInstantiateItem(prefabs[i].GetComponent<Item>().itemId, 1);
                }
        }

        /// <summary>
        /// Tops a queue up to amount in total instead of adding amount: with 3 already queued and
        /// amount 5 two are created, and with amount 2 none. Only queued items count, so instances
        /// currently handed out are not included.
        /// </summary>
        public void PreInstantiateItem(string itemId, int amount) {
                GameObject prefab = ItemFactory.Instance.GetPrefab(itemId);
                if(prefab != null) {
                        int currentIndex;
                        Queue<Item> qitems;
                        if(!pool.ContainsKey(itemId)) {
                                qitems = new Queue<Item>();
                                pool.Add(itemId, qitems);
                                currentIndex = 0;
                        } else {
                                qitems = pool[itemId];
                                currentIndex = qitems.Count;
                        }


                        for(int i = currentIndex; i < amount; i++) {
                                GameObject go = (GameObject)Instantiate(prefab);
                                Item item = go.GetComponent<Item>();
                                // Only the first instance created for a queue that started empty
                                // forces its texture load.
                                if(i == 0) {
                                        item.ForceTextureLoad();
                                }

                                go.SetActive(false);
                                qitems.Enqueue(item);
                                totalPreinstantiatedItems++;
                        }
                } else {
                        Debug.LogError("ItemPool: Unknown item id to pre instantiate: " + itemId);
                }
        }

        /// <summary>
        /// Counts prefabs in the listed categories whose id has no pool queue, meaning nothing with
        /// that id was pre-instantiated or returned, and logs each one and the total.
        /// </summary>
        private void LogNotUsedItems() {
                totalNotUsedItems = 0;
                LogNotUsedItems(ItemFactory.Instance.backgroundObjects);
                LogNotUsedItems(ItemFactory.Instance.decorations);
                LogNotUsedItems(ItemFactory.Instance.obstacles);
                LogNotUsedItems(ItemFactory.Instance.traps);
                LogNotUsedItems(ItemFactory.Instance.rocks);
                LogNotUsedItems(ItemFactory.Instance.platforms);
                LogNotUsedItems(ItemFactory.Instance.powerups);
                LogNotUsedItems(ItemFactory.Instance.rails);
                
                Debug.Log("Number of NOT USED items: " + totalNotUsedItems);
        }

        private void LogNotUsedItems(GameObject[] prefabs) {
                for(int i = 0; i < prefabs.Length; i++) {
                        string itemId = prefabs[i].GetComponent<Item>().itemId;
                        if(!pool.ContainsKey(itemId)) {
                                Debug.Log("NOT USED ITEM: " + itemId);
                                totalNotUsedItems++;
                        }
                }
        }

        /// <summary>
        /// Returns null for a null or empty id, for an id with no prefab, or when the queue is
        /// empty and createNewIfPoolEmpty is false.
        /// </summary>
        public Item GetInstance(string itemId, Vector3 localPosition, Quaternion localRotation, bool createNewIfPoolEmpty=true) {
                if(string.IsNullOrEmpty(itemId)) {
                        return null;
                }

                Item instance = null;
                Queue<Item> itemQueue;

                if(pool.TryGetValue(itemId, out itemQueue) && itemQueue.Count > 0) {
                        instance = itemQueue.Dequeue();

                        // Reused items get the position and rotation as local values on their
                        // cached transform before being activated.
                        Transform transform = instance.trans;
                        transform.localPosition = localPosition;
                        transform.localRotation = localRotation;

                        instance.gameObject.SetActive(true);
                } else {
                        if(!createNewIfPoolEmpty) {
                                return null;
                        }

                        GameObject prefab = ItemFactory.Instance.GetPrefab(itemId);
                        if(prefab == null ) {
                                return null;
                        }

                        // A fresh instance is not added to any queue; it enters the pool only when
                        // passed to ReturnInstance.
                        GameObject go = (GameObject)Instantiate(prefab, localPosition, localRotation);
                        instance = go.GetComponent<Item>();
                }

                // Called on both reused and newly created instances.
                instance.RemovedFromPool();

                return instance;
        }

        /// <summary>
        /// Deactivates first, then queues under the item's own itemId, creating the queue when that
        /// id was never pre-instantiated.
        /// </summary>
        public void ReturnInstance(Item instance) {
                instance.gameObject.SetActive(false);

                Queue<Item> itemQueue;

                if(!pool.TryGetValue(instance.itemId, out itemQueue)) {
                        itemQueue = new Queue<Item>();
                        pool.Add(instance.itemId, itemQueue);
                }

                itemQueue.Enqueue(instance);
        }

        /// <summary>
        /// Removes and Destroys all the items in the pool.
        /// </summary>
        public void Clear() {
                foreach(Queue<Item> queue in pool.Values) {
                        while(queue.Count > 0) {
                                Item item = queue.Dequeue();
                                // Skips entries whose game object has already been destroyed
                                // elsewhere.
                                if(item.gameObject) {
                                        Destroy(item.gameObject);
                                }
                        }
                }
                // Drops the emptied queues as well, so later pre-instantiation starts from zero
                // for every id.
                pool.Clear();
        }
}
