using UnityEngine;

public class GoreTrigger : MonoBehaviour {
	public AvatarRagdoll ragdoll;

	// Update is called once per frame
	public void Update () {
	if(Input.GetKeyUp(KeyCode.G))
		{
			ragdoll.EnableRagdoll();
			ragdoll.HurtRandomMember();
		}
	}
}
