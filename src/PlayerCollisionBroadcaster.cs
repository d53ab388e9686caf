/*
 * Runs a per-frame sphere-overlap test between the player and the receivers registered in three
 * layer lists, and passes each overlap to the player or its magnet depending on the layer.
 * Initialize creates those lists, so it must run before Register, Unregister or Update. While
 * Update is testing, the updating flag sends Register and Unregister calls into two pending
 * queues. Update drains those queues once testing ends, so the lists never change under the loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCollisionBroadcaster : MonoBehaviour
{
	private const int STARTING_QUEUE_SIZE = 1024;
	public float radius = 1f;
	public Vector3 offset;

	/// <summary>
	/// One list per collision layer, indexed by the layer's integer value; only indices 0 to 2
	/// exist, matching the three passes in Update.
	/// </summary>
	private List<PlayerCollisionReceiver>[] receivers;

	private List<PlayerCollisionReceiver> receiversToRemove = new List<PlayerCollisionReceiver>(STARTING_QUEUE_SIZE);
	private List<PlayerCollisionReceiver> receiversToAdd = new List<PlayerCollisionReceiver>(STARTING_QUEUE_SIZE);

	private Transform trans;
	private bool updating;
	private PlayerAvatar player;

	public void Initialize(PlayerAvatar player)
	{
		trans = transform;
		this.player = player;

		receivers = new List<PlayerCollisionReceiver>[3];
		for(int i=0; i<3; i++)
		{
			receivers[i] = new List<PlayerCollisionReceiver>(STARTING_QUEUE_SIZE);
		}
	}

	public void Register(PlayerCollisionReceiver emitter)
	{
		// A pending removal of the same receiver is cancelled instead of queuing an add, so an
		// unregister followed by a register within one update leaves the list as it was.
		if(!updating) receivers[(int)emitter.collisionLayer].Add(emitter);
		else if(receiversToRemove.Contains(emitter)) receiversToRemove.Remove(emitter);
		else receiversToAdd.Add(emitter);
	}

	public void Unregister (PlayerCollisionReceiver emitter)
	{
		if(!updating)
		{
			List<PlayerCollisionReceiver> receiverList = receivers[(int)emitter.collisionLayer];
			int index = receiverList.IndexOf(emitter);
			if(index >= 0)
			{
				// Swap-remove: the last entry overwrites the removed slot, so removal takes
				// constant time but list order is not kept.
				receiverList[index] = receiverList[receiverList.Count-1];
				receiverList.RemoveAt(receiverList.Count-1);
			}
		}
		else if(receiversToAdd.Contains(emitter)) receiversToAdd.Remove(emitter);
		else receiversToRemove.Add(emitter);
	}


	public void Update()
	{
		// pause check
		if(PauseManager.Pause)
			return;

		if(!player)
			return;

		// alive check
		if(!player.Alive)
			return;

		if(!player.physics.IsCharControllerEnabled())
			return;

		updating = true;

		for (int i = 0; i < 3; i++)
		{
			// Pickup uses the magnet's radius instead of radius, so a change to the magnet widens
			// only that layer.
			PlayerCollisionLayer layer = (PlayerCollisionLayer)i;

			// use magnet radius
			float layerRadius = (layer == PlayerCollisionLayer.Pickup ? player.magnet.MagentRadius : radius);

			TestCollision(layer, layerRadius, null);
		}

		updating = false;

		// The queues are drained with updating false, so these calls go straight to the lists; all
		// adds run before any removes.
		for (int i = 0; i < receiversToAdd.Count; i++)
			Register(receiversToAdd[i]);
		receiversToAdd.Clear();

		for (int i = 0; i < receiversToRemove.Count; i++)
			Unregister(receiversToRemove[i]);
		receiversToRemove.Clear();
	}


	public void TestCollision ( PlayerCollisionLayer layer, float layerRadius, string tagFilter )
	{
		// getting the position could be kind of slow...
		Vector3 barryPosition = trans.TransformPoint(offset);

		List<PlayerCollisionReceiver> emitters = receivers[(int)layer];
		// Walking from the end means a swap-remove of the current entry only moves an already
		// visited entry into its slot.
		for(int i=emitters.Count-1; i>=0; i--)
		{
			PlayerCollisionReceiver emitter = emitters[i];
			if(emitter && emitter.gameObject.activeInHierarchy)
			{
				// optional tag filter
				if(!string.IsNullOrEmpty(tagFilter) && emitter.tag != tagFilter)
					continue;

				// Squared distances avoid a square root: with layerRadius 1 and emitter radius
				// 0.5, range is 1.5 and rangeSqr 2.25, so a distance of 1.4 (1.96 squared) hits
				// and 1.5 exactly does not.
				float distSqr = (emitter.position-barryPosition).sqrMagnitude;
				float range = (layerRadius+emitter.radius);
				float rangeSqr = range*range;
				if(distSqr < rangeSqr)
				{
					// WARNING these function will likely cause weirdness in the middle of the loop!

					// grab item, special mag radius, pickup effect, broadcast message
					switch (layer)
					{
					case PlayerCollisionLayer.Item:
						Item item = emitters[i].GetComponent<Item>();
						if(item) player.ItemHit(item, null);
						break;

					case PlayerCollisionLayer.Pickup:
						Item pickup = emitters[i].GetComponent<Item>();
						if(pickup) player.magnet.ItemPickedUp(pickup, null);
						break;

					case PlayerCollisionLayer.NPC:
						Avatar avatar = emitters[i].GetComponent<Avatar>();
						if(avatar) player.AvatarHit( avatar );
						break;
					}
				}
			}
		}
	}


	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		// Shows only radius, not the magnet radius used for the Pickup layer.
		Gizmos.DrawWireSphere( transform.TransformPoint(offset), radius );
	}
}
