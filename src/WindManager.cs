/*
 * Supplies the wind direction. When an avatar was found at Initialize, the wind runs along the
 * avatar's current right axis scaled by relativeWindDirection, so a negative value points it left;
 * otherwise the fixed forceDirection is returned.
 */
using UnityEngine;

public class WindManager : MonoBehaviorSingleton<WindManager> {

	
	public bool force;
	public Vector3 forceDirection = Vector3.zero;
    public float windMagnitude;

    private float relativeWindDirection;
    private PlayerAvatar avatar;
	
	// Use this for initialization
	protected override void Initialize () 
	{
        this.avatar = MonoBehaviorSingleton<CharHelper>.IsAvailable()? CharHelper.GetAvatar() : null;
	}
    
    public void SetRelativeWindDirection(float direction)
    {
        this.relativeWindDirection = direction;
    }
        
    public Vector3 GetWindDirection()
    {   
        // The cached avatar only decides which branch runs; the direction reads the avatar again
        // on each call.
        return (this.avatar ? CharHelper.GetAvatar().trans.right * relativeWindDirection : this.forceDirection);
    }
	
}
