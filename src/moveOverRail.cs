/*
 * Moves the object along a spline from a given start distance once StartMovingOnRail is called;
 * each frame's step grows, being 0.3 times the accumulated time on the rail.
 */
using UnityEngine;

public class MoveOverRail : MonoBehaviour {
	
	
	private bool movingOnRail;
	
	private Spline spline;
	
	private float disTotal;
	
	private float accumTime;
	
	void Start(){
		accumTime=0;
	}
	
	void Update () {
		
		
		if(movingOnRail)
		{
			accumTime+=Time.deltaTime;
			
			disTotal+=accumTime*0.3f;
			
			transform.position=spline.GetPointAtDistance(disTotal);
			
		}
		
	}
	
	public void StartMovingOnRail(Spline spline,float disTotal){
		
		movingOnRail=true;
		
		this.spline=spline;
		
		this.disTotal=disTotal;
		
	}
}
