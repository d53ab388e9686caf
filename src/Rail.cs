/*
 * Builds a square tube mesh along the rail's child node transforms, either with one ring per node
 * or with rings sampled evenly along a spline through them, and gives it a renderer, filter and
 * optional mesh collider. It runs in edit mode too, pinning the first node and rebuilding the mesh
 * every frame when alwaysUpdate is set. At play start the mesh is built first, then node local
 * positions are kept and the node objects destroyed. While an avatar is mounted the collider
 * becomes a trigger, and it turns solid again on trigger exit.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Rail : Item 
{
	/// <summary>
	/// transf must be set before RegenerateMesh, because the spline branch of getMesh reads it; the
	/// mesh is built while the nodes still exist.
	/// </summary>
	void Start()
	{
		transf = transform;
		
		UpdatePath();
		
		RegenerateMesh();
		
		if(Application.isPlaying)
		{
			// Get all the nodes positions so we can save memory
	
			nodesPos = new Vector3[nodes.Count];
	        for(int i = 0; i < nodes.Count; i++)
	        {
	            // Only local positions survive, so getDistanceFromContactPoint can still find node
	            // 1 after the objects are gone; clearing the list drops the destroyed references.
	            nodesPos[i] = nodes[i].localPosition; // Store the nodes positions relative to the path
	            DestroyImmediate(nodes[i].gameObject);
	        }
	        nodes.Clear();
		}
	}
	
	protected override void OnInit()
	{
		// Solid by default so the avatar hits the rail; it becomes a trigger only while mounted.
		collider.isTrigger = false;
	}
	
	protected override void OnReset()
	{
	}
	
	private const int numberOfFaces=4;
			
	public MountOver mountOver;
	
	public Material railMaterial;
	
	// The Color on the Mesh
	public Color railColor=Color.blue;
	
	// Size of the Mesh
	// If you assign a small number, the thickness of the path (on the whole length) will be thin. Same if you assign a number greather than 1, it will directly affect the path thickness
	public float meshSize=1.0f;
	
	/// <summary>
	/// Scales the collider's cross-section; any value other than 1 builds a separate collider mesh.
	/// </summary>
	public float colliderScale=1f;
	
	// number of point in the mesh calculation
	public int splineStepCount= 100;
	
	// If we need or not to add a collider to the mesh
	public bool addCollider= true;
	
	// Set this field active you you want the Mesh regenerated for each frame
	public bool alwaysUpdate= true;
	
	public bool drawNodes=true;
	
	// If you want the editor to draw lines between nodes so we can see them on a mounted piece of the road
	public bool drawLines=true;
	
	public bool drawSplines=true;
	
	/// <summary>
	/// Fraction of splineStepCount used for the collider mesh, e.g. 100 steps × 0.5 gives 50 rings,
	/// truncated to an int.
	/// </summary>
	public float qualityLodForCollider=1f;
	
	/// <summary>
	/// Rebuilt by UpdatePath from the child transforms; empty in play mode once Start has run.
	/// </summary>
	List<Transform> nodes= new List<Transform>();
	public Spline spline=new Spline();
	
	void Update ()
	{
		if(!Application.isPlaying)
		{
			if(nodes.Count>0)
			{
				// Pinning the first node to local zero makes the rail always start at its own
				// transform while editing.
				nodes[0].localPosition = Vector3.zero;
			}
			if(alwaysUpdate)
				RegenerateMesh ();
		}

	}
	
	public override void OnDrawGizmos()
	{
		// we need a protection here because the rail at the beginning becomes the only node and we are trying to get the informatioon of the only node
		try{
		
			// At least two nodes are needed for both lines and a spline.
			if(nodes.Count>1)
			{
				if(drawNodes)
				{
					Gizmos.color=Color.green;
					Gizmos.DrawCube(nodes[0].position,Vector3.one/2f);
					for(int x=1;x<nodes.Count;x++){
						Gizmos.DrawCube(nodes[x].position,Vector3.one/2f);
					}
				}
				if(drawLines)
				{
					for(int x=1;x<nodes.Count;x++){
						Debug.DrawLine(nodes[x-1].position,nodes[x].position,Color.red);
					}
				}
				if(drawSplines)
				{
					int segment;
					Vector3 lastPoint=spline.GetPointAtDistance(0, out segment);
					float finalDistance=spline.lengthTotal;
					float totalDistance=0;
					// Steps of lengthTotal/splineStepCount starting at x=1, so with 100 steps over
					// length 50 the last drawn point sits at 49.5; points are mapped to world
					// space through transf.
					for(int x=1;x<splineStepCount;x++){
						totalDistance+=finalDistance/splineStepCount;
						Vector3 point=spline.GetPointAtDistance(totalDistance, out segment);
						Debug.DrawLine(transf.TransformPoint(lastPoint),transf.TransformPoint(point),Color.blue);
						lastPoint=point;
					}
				}
			}
			
		}
		catch{};
	}
	
	
	public void UpdatePath()
	{
		nodes.Clear ();
		
		// Includes the rail itself and every active descendant in hierarchy order; the rail is
		// skipped and the rest are renamed node-0, node-1 and so on in that order.
		Transform[] nodesArray = GetComponentsInChildren<Transform>();
		if(nodesArray!=null)
		{
			int counter = 0;
			for(int x = 0; x<nodesArray.Length;x++){
				if(nodesArray[x]!=transform)
				{
					nodesArray[x].name= string.Format("node-{0}",counter++);
					nodes.Add(nodesArray[x]);
				}
			}
			spline.Update(nodes);
		}
	}
	
	public void AddNode()
	{
		// Refreshing first makes the count and last node current; at least one child node must
		// exist or indexing the last node fails. The new node sits 10 units along world forward
		// from the last one.
		UpdatePath ();
		GameObject go=new GameObject(string.Format("node-{0}",nodes.Count));
		go.transform.parent=transform;
		go.transform.position=nodes[nodes.Count-1].position+Vector3.forward*10f;
	}
	
	// Generate a new Mesh (that will be called a ExtrudedMesh) based on a spline.
	public void RegenerateMesh()
	{
		UpdatePath ();
		
		// Get final mesh
		Mesh mesh=getMesh (splineStepCount,meshSize);
		DestroySafely(this.mesh);
		this.mesh=mesh;
		
		// Check if mesh renderer exist
		MeshRenderer mr=GetComponent<MeshRenderer>();
		// Missing renderer and filter components are added on demand, so the rail works on a bare
		// game object.
		if(mr==null)
		{
			mr=gameObject.AddComponent<MeshRenderer>();
		}
		mr.sharedMaterial=railMaterial;
		if(!Application.isEditor)
		{
			mr.material.color=railColor;
		}
		
		// Get mesh filter
		MeshFilter mf=GetComponent<MeshFilter>();
		if(mf==null)
		{
			mf=gameObject.AddComponent<MeshFilter>();
		}
		mf.mesh=mesh;
		
		
		if(addCollider)
		{
			// Get mesh collider
			MeshCollider mc=gameObject.GetComponent<MeshCollider>();
			if(mc==null)
			{
				mc=gameObject.AddComponent<MeshCollider>();
			}
			
			// Both factors at 1 reuse the visual mesh; otherwise, e.g. 100 steps × 0.75 and
			// meshSize 1 × 1.2, give a collider of 75 rings that is 1.2 wide.
			DestroySafely(lastColliderMesh);
			lastColliderMesh=null;
			if(qualityLodForCollider==1 && colliderScale==1)
			{
				mc.sharedMesh=mesh;
			}
			else
			{
				Mesh colliderMesh=getMesh ((int)(splineStepCount*qualityLodForCollider),meshSize*colliderScale);
				mc.sharedMesh=colliderMesh;
				lastColliderMesh=colliderMesh;
			}
			mc.isTrigger=false;
		}
		else
		{
			//Destroy old collider
			MeshCollider mc=gameObject.GetComponent<MeshCollider>();
			if(mc!=null)
			{
				DestroySafely(mc);	
			}
		}
		
	}
	
	
	
	private void DestroySafely(Object o)
	{
		if(o==null) return;
		if(Application.isPlaying) Destroy(o); else DestroyImmediate(o);
	}
	
	private Mesh getMesh(int spSegmentCount, float meshSize)
	{
		// Corners form a square centred on the axis in the XY plane; meshSize 1 gives corners at
		// ±0.5.
		float meshMidSize = meshSize/2.0f;
		
		List<Vector3> pointsList = new List<Vector3>();
	
		List<int> triangles=new List<int>(); 
		int meshCount=0;
		Vector3[] corners= new Vector3[]{
			new Vector3(-meshMidSize, meshMidSize, 0), // corner 0
			new Vector3(meshMidSize, meshMidSize, 0),  // corner 1
			new Vector3(meshMidSize, -meshMidSize, 0), // corner 2
			new Vector3(-meshMidSize, -meshMidSize, 0) // corner 3
		};
		
		if(mountOver==MountOver.NodePlaced)
		{
			// One ring of four vertices per node, its corners turned by the node's rotation and
			// placed relative to the rail's world position.
			for(int x=0; x<nodes.Count;x++){
				
				pointsList.Add(nodes[x].transform.position - transform.position + nodes[x].transform.TransformDirection(corners[0]));
				pointsList.Add(nodes[x].transform.position - transform.position + nodes[x].transform.TransformDirection(corners[1]));
				pointsList.Add(nodes[x].transform.position - transform.position + nodes[x].transform.TransformDirection(corners[2]));
				pointsList.Add(nodes[x].transform.position - transform.position + nodes[x].transform.TransformDirection(corners[3]));
				
				// Now we have all bindings for our vertices
				if(x==0)
				{
					// The first ring gets two triangles (0,1,3 and 1,2,3) as the start cap.
					triangles.Add(meshCount);
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount + 3);

			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount + 2);
			        triangles.Add(meshCount + 3);
				}
				if(x>0)
			    {
			        // Eight triangles, two per side, join this ring at meshCount to the previous
			        // ring at meshCount-4; for the second ring (meshCount 4) the first side uses
			        // 4,5,0 and 5,1,0.
			        triangles.Add(meshCount + 0);
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount - 4);
			
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount - 3);
			        triangles.Add(meshCount - 4);
					
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount + 2);
			        triangles.Add(meshCount - 3);
			
			        triangles.Add(meshCount + 2);
			        triangles.Add(meshCount - 2);
			        triangles.Add(meshCount - 3);
			
			        triangles.Add(meshCount + 2);
			        triangles.Add(meshCount + 3);
			        triangles.Add(meshCount - 2);

			        triangles.Add(meshCount + 3);
			        triangles.Add(meshCount - 1);
			        triangles.Add(meshCount - 2);

			        triangles.Add(meshCount + 3);
			        triangles.Add(meshCount);
			        triangles.Add(meshCount - 1);
					
			        triangles.Add(meshCount);
			        triangles.Add(meshCount - 4);
			        triangles.Add(meshCount - 1);
			    }

			    // If we are at the last point, draw the cap also
			    if(x==nodes.Count-1)
			    {
			        // The end cap uses the opposite winding to the start cap, so it faces out of
			        // the other end.
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount);
			        triangles.Add(meshCount + 2);

			        triangles.Add(meshCount);
			        triangles.Add(meshCount + 3);
			        triangles.Add(meshCount + 2);
			    }
				
				// add 4 to the index, since each point adds the 4 corner vertices
				meshCount+=4;
			}	
		}
		
		else
		{
			// spSegmentCount rings spaced length/spSegmentCount apart, the first at 0 and the last
			// at (n-1)/n of the length; the corners are not rotated, so the cross-section stays
			// axis-aligned whichever way the spline turns.
			float length=spline.lengthTotal;
			float totalDistance=0;
			// With spSegmentCount we indicate the amount of segments the mesh should be interrupted through a trajectory
			for(int x=0;x<spSegmentCount;x++){
				int segment;
				// transform.position is subtracted here and transf.position added back below, so
				// each vertex ends up at the spline point plus its corner.
				Vector3 p=spline.GetPointAtDistance(totalDistance, out segment) - transform.position;
				
				pointsList.Add(transf.position+p + corners[0]);
				pointsList.Add(transf.position+p + corners[1]);
				pointsList.Add(transf.position+p + corners[2]);
				pointsList.Add(transf.position+p + corners[3]);

				// Now we have all bindings for our vertices
				if(x==0)
				{
					triangles.Add(meshCount);
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount + 3);

			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount + 2);
			        triangles.Add(meshCount + 3);
				}
				if(x>0)
			    {
			        triangles.Add(meshCount + 0);
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount - 4);
			
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount - 3);
			        triangles.Add(meshCount - 4);
					
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount + 2);
			        triangles.Add(meshCount - 3);
			
			        triangles.Add(meshCount + 2);
			        triangles.Add(meshCount - 2);
			        triangles.Add(meshCount - 3);
			
			        triangles.Add(meshCount + 2);
			        triangles.Add(meshCount + 3);
			        triangles.Add(meshCount - 2);

			        triangles.Add(meshCount + 3);
			        triangles.Add(meshCount - 1);
			        triangles.Add(meshCount - 2);

			        triangles.Add(meshCount + 3);
			        triangles.Add(meshCount);
			        triangles.Add(meshCount - 1);
					
			        triangles.Add(meshCount);
			        triangles.Add(meshCount - 4);
			        triangles.Add(meshCount - 1);
			    }

			    // If we are at the last point, draw the cap also
			    if(x==spSegmentCount-1)
			    {
			        triangles.Add(meshCount + 1);
			        triangles.Add(meshCount);
			        triangles.Add(meshCount + 2);

			        triangles.Add(meshCount);
			        triangles.Add(meshCount + 3);
			        triangles.Add(meshCount + 2);
			    }
				
				// add 4 to the index, since each point adds the 4 corner vertices
				meshCount+=4;
				
				totalDistance += length/spSegmentCount;
			}
		}
		
		
		// Create the mesh
		Mesh mesh = new Mesh();
		// Each ring adds 4 vertices, so 100 rings give 400 vertices and 6 + 99 × 24 + 6 triangle
		// indices.
		Vector3[] meshVertices = new Vector3[pointsList.Count];
	    for(int i = 0; i < pointsList.Count; i++)
	    {
	        meshVertices[i] = pointsList[i];
	    }
	    mesh.vertices = meshVertices;


	    int[] meshTriangles = new int[triangles.Count];
	    for(int i = 0; i < triangles.Count; i++)
	    {
	        meshTriangles[i] = triangles[i];
	    }

	    mesh.triangles = meshTriangles;
		
		Vector2[] uvs=new Vector2[pointsList.Count];
		// UVs repeat in blocks of 8 vertices (two rings, v 0 then 1); integer division leaves an
		// odd last ring at default zeros, e.g. 5 rings = 20 vertices, and only 16 are covered.
		for(int i = 0; i < uvs.Length/8; i++)
	    {
			uvs[i*8+0] = new Vector2(0,0);
			uvs[i*8+1] = new Vector2(1,0); 
			uvs[i*8+2] = new Vector2(0,0); 
			uvs[i*8+3] = new Vector2(1,0);
			uvs[i*8+4] = new Vector2(0,1); 
			uvs[i*8+5] = new Vector2(1,1);
			uvs[i*8+6] = new Vector2(0,1); 
			uvs[i*8+7] = new Vector2(1,1);
	    }
		mesh.uv=uvs;
		// Adjacent side faces share vertices, so the recalculated normals are averaged across the
		// corners.
		mesh.RecalculateNormals();
		return mesh;
	}
	
	private Mesh mesh;
	private Mesh lastColliderMesh;
	private Vector3[] nodesPos;
	private Transform transf;
	
	public void OnCollisionEnterWithAvatar(Vector3 contactPoint)
	{
		// Becoming a trigger lets the mounted avatar pass through the rail mesh, and the stored
		// distance is read later through GetDistanceFromContactPoint.
		collider.isTrigger=true;
		disFromContactPoint=getDistanceFromContactPoint(contactPoint);
		
	}
	
	void OnTriggerExit(Collider col) 
	{
		// Any collider leaving the trigger makes the rail solid again.
		collider.isTrigger=false;
	}
	
	private float disFromContactPoint=0;
	
	float getDistanceFromContactPoint(Vector3 contactPoint)
	{
		if(nodesPos.Length>1)
		{
			// Straight-line distance to the second node, placed by adding its local offset to the
			// rail's position without the rail's rotation or scale; with fewer than two nodes an
			// error is logged and 0 returned.
			return Vector3.Distance(transf.position+nodesPos[1],contactPoint);
		}
		Debug.LogError("Too few nodes on spline to perform the mounting point calculus");
		return 0;
	}
	
	public float GetDistanceFromContactPoint()
	{
		return disFromContactPoint;
	}
	
	public float GetMeshSize()
	{
		// Returns the visual size, not the collider's scaled size.
		return meshSize;
	}
}
