/// <summary>
/// When hideRenderersWhilePlaying is set, it hides all child renderers on Awake, outside the editor
/// or in play mode. A hit from a PlayerAvatar reports a portal exit.
/// </summary>
public class ItemPortalExit : Item
{
	public bool hideRenderersWhilePlaying = true;

	public override void Awake()
	{
		base.Awake();
		if (hideRenderersWhilePlaying)
		{
			if (!UnityEngine.Application.isEditor || UnityEngine.Application.isPlaying)
			{
				foreach (UnityEngine.Renderer renderer in GetComponentsInChildren<UnityEngine.Renderer>())
				{
					renderer.enabled = false;
				}
			}
		}
	}
	
	protected override void OnHitByAvatar(Avatar avatar, UnityEngine.Collider collider)
	{
		if (avatar is PlayerAvatar)
		{
			avatar.flags.PortalExitHit();
		}
	}
}
