/*
 * Scrolls two copies of a background upward at Speed units per second. The copies are stacked one
 * scaled height apart, so one always covers the gap the other leaves. When a copy passes one
 * height, it moves down two heights and comes back in below its twin.
 */
using UnityEngine;

public class LoopedBackground : MonoBehaviour
{
    public GUI3DObject Background1;
    public GUI3DObject Background2;

    public float Speed = 300f;

    Vector3 pos1;
	Vector3 pos2;
	
	void Awake()
	{
		pos1 = Background1.transform.position;
		pos2 = pos1;
		// The scaled height is ObjectSize.y times the background's own Y scale and this object's Y
		// scale.
		pos2.y -= Background1.ObjectSize.y * Background1.transform.localScale.y * transform.localScale.y;
	}
	
	void Update()
	{
		pos1.y += Speed * Time.deltaTime;
		pos2.y += Speed * Time.deltaTime;
		
		if (pos1.y >= Background1.ObjectSize.y * Background1.transform.localScale.y * transform.localScale.y)
		{
			pos1.y -= Background1.ObjectSize.y * Background1.transform.localScale.y * transform.localScale.y * 2;
		}
		
		if (pos2.y >= Background2.ObjectSize.y * Background2.transform.localScale.y * transform.localScale.y)
		{
			pos2.y -= Background2.ObjectSize.y * Background2.transform.localScale.y * transform.localScale.y * 2;
		}
		
		Background1.transform.position = pos1;
		Background2.transform.position = pos2;
	}
}
