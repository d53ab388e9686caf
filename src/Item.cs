/*
 * Base behaviour for pooled level items whose lifetime is governed by a reference count. Awake
 * caches the transform, a snapshot of the editable transforms and all child renderers. Init runs
 * the subclass hook, plays particles and computes world bounds for big objects. When
 * DecreaseReference drops the count to zero, ReturnToPool resets particles, the looping sound and
 * the chunk link, then hands the instance to ItemPool. Subclasses customise behaviour through
 * OnInit, OnReset, OnRandomizeAttributes and OnHitByAvatar, and can play positional sounds that
 * run only while the avatar is near.
 */
using UnityEngine;

/// <summary>
/// This class represents an object that is placed in the levels
/// For performance, Dorvoro require all these items to be in pool. So you can only use ItemPool.AllocateItem to instantiate it
/// </summary>
public class Item : MonoBehaviour, IDataSerializable
{
	#region public attributes
	
	/// <summary>
	/// This is the identifier used when serializing the segment
	/// </summary>
	public string itemId;
	
	/// <summary>
	/// When set, Init computes bigObjectBoundsWorld from bigObjectBounds, which GetWorldBounds
	/// returns and the gizmos draw.
	/// </summary>
	public bool bigObject;
	
	/// <summary>
	/// Bounds used when the object can be placed in multiple chunks
	/// This is placed manually on the prefab
	/// </summary>
	public Bounds bigObjectBounds;
		
	/// <summary>
	/// All particle systems of this item. They'll be played on Init and stopped when ReturnToPool is called
	/// </summary>
	public ParticleSystem[] particleSystems;
	
	/// <summary>
	/// Switched together by EnableColliders and DisableColliders. collidersEnabled skips the loop
	/// when the state already matches.
	/// </summary>
	public Collider[] colliders;
		
	[HideInInspector]
	public TrackChunkBehavior attachedChunk;
	
	public bool destroyableByAvatar = false;
	
	public bool symmetric;
	
	public int maxDismemberment = 1;
	
	public ItemType itemType;
	
	public ItemGoreType goreType;
	
	public AvatarDeathType deathType;
	
	public Transform[] editableTransforms;
	
	public bool editableTransformsKeepWorldPosition;
	
	public float spanwerCheckRadius = 0;
	
	public Vector3 spanwerCheckOffset = Vector3.zero;
	
	public float spawnerMinSidewallDistance = 1.0f;
	
	public Vector3 spawnerOffset = Vector3.zero;
	
	[HideInInspector]
	public Transform trans;
	
	/// <summary>
	/// Per-index copy taken in Awake. LoadEditableTransforms restores an entry from it when no
	/// replacement is supplied.
	/// </summary>
	private ItemReferenceEditableTransform[] defaultEditableTransforms = null;
	#endregion
	
	#region private attributes	
	private bool usingFogShader = false;
	
	public bool handlePrefabInEditor;
	public bool allowChildsManipulationInEditor;
	public SegmentItemReferenceType editorType;
		
	private Bounds bigObjectBoundsWorld;
	
	/// <summary>
	/// Stops a second ReturnToPool from resetting the item and returning it twice. RemovedFromPool
	/// clears it.
	/// </summary>
	private bool inPool = false;
	
	/// <summary>
	/// Count of current holders. IsInUse means at least one holder and IsShared at least two.
	/// </summary>
	private int reference = 0;
	
	private SoundChannel	fxLoopChannel		= null;
	
	/// <summary>
	/// Time of the last proximity check in PlayFxLoopIfPlayerClose, which runs that check at most
	/// every half second.
	/// </summary>
	private float			fxLoopChannelLastPlayTime = 0.0f;
	
	private Renderer[] cachedRenderers;
	
	private bool collidersEnabled = true;
	
	public bool CollidersEnabled {
		get {
			return collidersEnabled;
		}
	}
	#endregion
	
	#region unity methods	
	public virtual void Awake()
	{
		trans = transform;
		if (editableTransforms != null && editableTransforms.Length > 0)
		{
			defaultEditableTransforms = new ItemReferenceEditableTransform[editableTransforms.Length];
			for (int i = 0; i < editableTransforms.Length; ++i)
			{
				defaultEditableTransforms[i] = new ItemReferenceEditableTransform();
				defaultEditableTransforms[i].CopyFrom(editableTransforms[i]);
			}
		}
		// Inactive children are included, so the shader switches also reach renderers that become
		// active later.
		cachedRenderers = GetComponentsInChildren<Renderer>(true);		
		for (int i = 0 ; i < cachedRenderers.Length ; ++i)
		{
			cachedRenderers[i].castShadows = false;
			// No renderer casts shadows, and only Platform items still receive them.
			if (itemType != ItemType.Platform) 
				cachedRenderers[i].receiveShadows = false;
		}
	}
	#endregion
	
	#region public methods
	
	/// <summary>
	/// Used for saving the segment
	/// </summary>
	/// <param name="dataSerializer">
	/// A <see cref="DataSerializer"/>
	/// </param>
	public virtual void Serialize(DataSerializer dataSerializer)
	{
		
	}
	
	public virtual void LoadDefaultParameters()
	{
		
	}
	
	public void LoadEditableTransforms(ItemReferenceEditableTransform[] newTransforms)
	{
		if (editableTransforms != null && editableTransforms.Length > 0)
		{
			for (int i = 0; i < editableTransforms.Length; ++i)
			{
				// Index i takes newTransforms[i] when it exists, and otherwise the Awake snapshot.
				// With three editable transforms and a two-element array, the third is restored to
				// its default.
				if(newTransforms != null && i < newTransforms.Length)
				{
					newTransforms[i].CopyTo(editableTransforms[i]);
				}
				else if (defaultEditableTransforms != null)
				{
					defaultEditableTransforms[i].CopyTo(editableTransforms[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// OnInit runs before the bounds are computed, so a subclass that changes localScale there, as
	/// ItemAccelerator does, changes the bounds.
	/// </summary>
	public void Init()
	{
		OnInit();
				
		for (int i = 0 ; i < particleSystems.Length ; i++)
			particleSystems[i].Play();
		
		if(bigObject)
		{
			// The center offset and the size are scaled per axis by localScale, and rotation is
			// ignored. For center (0,1,0), size (2,2,2), scale 2 and position (10,0,0), the result
			// is center (10,2,0) and size (4,4,4).
			bigObjectBoundsWorld = MathUtils.NewBounds(this.transform.position+Vector3.Scale(bigObjectBounds.center,this.transform.localScale),Vector3.Scale(bigObjectBounds.size,this.transform.localScale));
		}
	}
	
	public void DisableColliders()
	{
		if(collidersEnabled)
		{
			collidersEnabled = false;
			
			for(int i = 0 ; i < colliders.Length ; i++)
			{
				colliders[i].enabled = false;
			}
		}
	}
	
	public void EnableColliders()
	{
		if(!collidersEnabled)
		{
			collidersEnabled = true;
			
			for(int i = 0 ; i < colliders.Length ; i++)
			{
				colliders[i].enabled = true;
			}
		}
	}
	
	private void Reset()
	{
		attachedChunk	= null;
		for (int i = 0 ; i < particleSystems.Length ; i++)
		{
			particleSystems[i].Stop();
			particleSystems[i].Clear();
		}
		if (fxLoopChannel != null)
		{
			fxLoopChannel.Stop();
			fxLoopChannel				= null;
			fxLoopChannelLastPlayTime	= 0.0f;
		}
		OnReset();
	}
	
	protected virtual void OnInit()
	{
		
	}
	
	protected virtual void OnReset()
	{
		
	}
		
	public void RandomizeAttributes(RandomGenerator rnd)
	{
		OnRandomizeAttributes(rnd);
	}
	
	protected virtual void OnRandomizeAttributes(RandomGenerator rnd)
	{
		
	}
	
	/// <summary>
	/// Traps write their death type onto the avatar before the subclass hook runs.
	/// </summary>
	public void HitByAvatar(Avatar avatar,Collider collider)
	{
		if(itemType == ItemType.Trap)
		{
			avatar.flags.deathType = deathType;
		}
		OnHitByAvatar(avatar,collider);
	}
	
	protected virtual void OnHitByAvatar(Avatar avatar,Collider collider)
	{
		
	}
	
	public bool IsInUse
	{
		get { return reference > 0; }
	}
	
	public bool IsShared
	{
		get { return reference > 1; }
	}
	
	public void IncreaseReference()
	{
		reference++;
	}
	
	/// <summary>
	/// At zero or below the item goes back to the pool. ReturnToPool then sets the count to 0.
	/// </summary>
	public void DecreaseReference()
	{
		reference--;
		if(reference <= 0)
			ReturnToPool();
	}
	
	protected void ReturnToPool()
	{
		if(inPool == false)
		{
			reference = 0;
			Reset();
			
			inPool = true;
			MonoBehaviorSingleton<ItemPool>.Instance.ReturnInstance(this);
		}
	}
	
	public void RemovedFromPool()
	{
		inPool = false;
	}
	
	public virtual void OnDrawGizmos()
	{
		OnDrawGizmosSelected();
	}
	
	public virtual void OnDrawGizmosSelected()
	{
		if(this.bigObject)
		{
			Gizmos.color = Color.red;
			Bounds bounds = GetWorldBounds();
			Gizmos.DrawWireCube(bounds.center,bounds.size);
		}
		
		// Drawn only for root objects with a positive radius. The offset and radius are scaled by
		// the largest lossyScale component.
		if(this.transform.parent == null && spanwerCheckRadius > 0)
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere(this.transform.position+spanwerCheckOffset*MathUtils.GetMaxComponent(this.transform.lossyScale),spanwerCheckRadius*MathUtils.GetMaxComponent(this.transform.lossyScale));
		}
	}
	
	protected void DispatchItemDestroyedEvent() 
	{
		MissionEventFactory.DispatchItemDestroyedEvent(this);
	}
	
	/// <summary>
	/// The particle effect plays for any avatar, but the sound, camera shake and destroyed event
	/// happen only for the player. Every call then detaches the item from its chunk.
	/// </summary>
	public void DestroyByAvatar(Avatar avatar)
	{
		MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayItemDestroyedByAvatarEffect(transform.position,avatar.physics.velocity.normalized,avatar.physics.velocity.magnitude,goreType);
		
		if( avatar.IsPlayer )
		{
			switch (goreType)
			{
			case ItemGoreType.Woody:
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WOOD_DESTROYED);
				break;
			default:
				if (itemType == ItemType.Trap)
					MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_TRAP_DESTROYED);
				break;
			}
			MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().MediumCameraShake(0.5f);
			DispatchItemDestroyedEvent();
		}
		
		RemoveFromChunk();
	}
	
	public Bounds GetWorldBounds()
	{
		return bigObjectBoundsWorld;
	}
	
	public void RemoveFromChunk()
	{
		//remove from the chunk if it's attached
		if(attachedChunk != null)
		{
			attachedChunk.RemoveItem(this);
		}
	}
	
	/// <summary>
	/// The flag prevents swapping twice. FogShaderManager maps each shared material to its fog
	/// version, and back in SwitchToDefaultShader.
	/// </summary>
	public void SwitchToFogShader() 
	{	
		if (usingFogShader == false)
		{
			usingFogShader = true;
			for (int i = 0; i < cachedRenderers.Length; ++i)
			{
				cachedRenderers[i].sharedMaterial = MonoBehaviorSingleton<FogShaderManager>.Instance.GetFogMaterial(cachedRenderers[i].sharedMaterial);
			}
		}
	}
	
	public void SwitchToDefaultShader()
	{
		if (usingFogShader)
		{
			usingFogShader = false;
			for (int i = 0; i < cachedRenderers.Length; ++i)
			{
				cachedRenderers[i].sharedMaterial = MonoBehaviorSingleton<FogShaderManager>.Instance.GetOriginalMaterial(cachedRenderers[i].sharedMaterial);
			}
		}
	}
	
	protected void PlayFxIfPlayerClose<T>(T sndId, float closeDistance = 100.0f)
	{
		this.PlayFxIfPlayerClose<T>(sndId, transform, closeDistance);
	}
	
	protected void PlayFxIfPlayerClose<T>(T sndId, Transform transToFollow, float closeDistance = 100.0f)
	{		
		// Squared distances avoid a square root. With the default of 100, the avatar must be under
		// 10000 squared units away.
		if ((CharHelper.GetAvatarPosition() - transToFollow.position).sqrMagnitude < closeDistance * closeDistance)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<T>(sndId, transToFollow);
		}
	}
		
	protected void PlayFxLoopIfPlayerClose<T>(T sndId, float closeDistance = 100.0f)
	{
		this.PlayFxLoopIfPlayerClose<T>(sndId, transform, closeDistance);
	}
		
	protected void PlayFxLoopIfPlayerClose<T>(T sndId, Transform transToFollow, float closeDistance = 100.0f)
	{
        if (Time.time < (this.fxLoopChannelLastPlayTime + 0.5f))
		{
			return;
		}        
		
		this.fxLoopChannelLastPlayTime = Time.time;
		
		bool needPlay = (CharHelper.GetAvatarPosition() - transToFollow.position).sqrMagnitude < closeDistance * closeDistance;
		
		// Starts a fading-in loop when none is playing and the avatar is close, and fades out and
		// drops the channel once it is far. If PlayFx returns null, the channel stays empty and
		// the next check tries again.
		if (this.fxLoopChannel == null)
		{            
            if (needPlay)
			{
				this.fxLoopChannel = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<T>(sndId, transToFollow);
				if (this.fxLoopChannel != null)
				{
					this.fxLoopChannel.FadeIn(0.5f);
				}
			}
		}
        else if (needPlay == false)
        {
			if(this.fxLoopChannel != null)
			{
             	this.fxLoopChannel.FadeOut(0.5f);
			}
            this.fxLoopChannel = null;
        }
	}
	
	protected void StopFxLoop()
	{
		if (this.fxLoopChannel != null)
		{			
			this.fxLoopChannel.Stop();
			this.fxLoopChannel				 = null;
			this.fxLoopChannelLastPlayTime	 = 0.0f;
		}
	}
	
	public void ForceTextureLoad()
	{
		for (int i = 0 ; i < cachedRenderers.Length ; ++i)
		{
			if(cachedRenderers[i].sharedMaterial.mainTexture)
				cachedRenderers[i].sharedMaterial.mainTexture.GetNativeTextureID();			
		}
	}
	#endregion
}
