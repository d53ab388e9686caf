/*
 * Keeps the blizzard particles playing only while this object is tilted at most 10 degrees on X
 * and the avatar's last ground chunk exists, has no ceiling and is not a big cave; otherwise it
 * stops and clears them, checking again every frame.
 */
using UnityEngine;

public class BlizzardParticles : MonoBehaviour
{
	public ParticleSystem particles;
	
	void Update()
	{
		// DeltaAngle maps eulerAngles.x from 0..360 to -180..180, so 350 degrees counts as a 10
		// degree tilt rather than 350.
		if (Mathf.Abs(Mathf.DeltaAngle(0f, transform.eulerAngles.x)) > 10f)
		{
			particles.Stop();
			particles.Clear();
			return;
		}
		else
		{
			particles.Play();
		}
		
		PlayerAvatar avatar = CharHelper.GetAvatar();
		if (!avatar)
		{
			return;
		}
		
		if (avatar.physics.lastChunkBelowHitInfo.chunk == null ||
			avatar.physics.lastChunkBelowHitInfo.chunk.sidewallMeshGenerator.hasCeiling ||
			(avatar.physics.lastChunkBelowHitInfo.chunk.extraSidewallMeshGenerator != null && avatar.physics.lastChunkBelowHitInfo.chunk.extraSidewallMeshGenerator.type == ExtraSidewallMeshGeneratorType.BigCave))
		{
			particles.Stop();
			particles.Clear();
		}
		else
		{
			particles.Play();
		}
	}
}
