/*
 * Builds a rideable rail item from path points. The points become a spline, which is sampled into
 * a square tube mesh for rendering and into a coarser, wider copy for the collider, and four
 * particle effects travel along it. InitRail must run after Awake, which creates the effects.
 * While the avatar rides, the collider is a trigger; it becomes solid again on trigger exit or on
 * the next mesh build. OnReset frees the generated meshes, and DrawEditorRail previews the same
 * mesh without a collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class RailNew : Item 
{
	public Material railMaterial;

	private Transform transf;
	private float disFromContactPoint; 		// It is used to calculate the starting position when riding the rail

	private MeshRenderer meshRenderer;
	private MeshFilter meshFilter;
	private MeshCollider meshCollider;

	public Spline spline = new Spline();

	private RailParticleEffect[] particles;
	private const int NUMBER_OF_FACES = 4;
	private const int NUMBER_OF_PARTICLES = NUMBER_OF_FACES;

	/// <summary>
	/// Raw path points from the last UpdateMesh, kept for the mounting distance.
	/// </summary>
	private Vector3[] path;

	private Mesh editorMesh;

	private const float MESH_SIZE = 1f;
	private const float COLLIDER_SCALE = 1.5f;
	/// <summary>
	/// Fraction of the render ring count used for the collider: 20 steps give a 10-ring collider.
	/// </summary>
	private const float QUALITY_LOD_FOR_COLLIDER = .5f;

	// Initialization	
	public override void Awake()
	{
		base.Awake();

		transf = transform;

		meshRenderer = GetComponent<MeshRenderer>();
		meshFilter = GetComponent<MeshFilter>();
		meshCollider = GetComponent<MeshCollider>();

		particles = new RailParticleEffect[NUMBER_OF_PARTICLES];

		for (int i = 0; i < NUMBER_OF_PARTICLES; ++i)
		{
			// Each rail owns its own effect instances, cloned from the shared rail particle
			// prefab.
			GameObject go = Object.Instantiate(MonoBehaviorSingleton<ParticleSystemManager>.Instance.railParticles.gameObject) as GameObject;

			particles[i] = go.AddComponent<RailParticleEffect>();
			// Called directly so the effect caches its ParticleSystem before PopulateParticles
			// calls Init.
			particles[i].Start();
			particles[i].transform.parent = trans;
		}
	}

	public void InitRail(SegmentItemReferenceRail itemReference)
	{
		Vector3[] points = new Vector3[itemReference.path.Length]; 

		for (int i = 0; i < itemReference.path.Length; i++)
		{
			points[i] = itemReference.path[i].position;
		}

		UpdateMesh(points, itemReference.splineStepCount); 
		PopulateParticles(itemReference.splineStepCount/2); 
	}

	// RESET, call when pool
	protected override void OnReset()      
	{
		// Each rail builds its own meshes in GetMesh, so they are destroyed here rather than kept
		// for the next use.
		if (meshCollider.sharedMesh != null)
			Destroy(meshCollider.sharedMesh);
		if (meshFilter.sharedMesh != null)
			Destroy(meshFilter.sharedMesh);
		meshCollider.sharedMesh = null;
		meshFilter.sharedMesh = null;
	}
	
	// Update
	private void UpdateMesh(Vector3[] points,int splineStepCount)
	{
		path = points;
		spline.Update(points);
		
		Mesh mesh = GetMesh(splineStepCount, MESH_SIZE);

		meshRenderer.sharedMaterial = railMaterial;
		meshFilter.sharedMesh = mesh;

		// Refine collider
		meshCollider.sharedMesh = GetMesh((int)(splineStepCount * QUALITY_LOD_FOR_COLLIDER), COLLIDER_SCALE); 		

		// Turn on collider again
		meshCollider.isTrigger = false;
	}

	private void PopulateParticles(int spSegmentCount)
	{
		// Init particles
		for (int i = 0; i < NUMBER_OF_PARTICLES; ++i)
		{
			// Hardcoded values (4 particles)
			particles[i].spline = spline;
			// Offsets 0, 0.25, 0.5 and 0.75 stagger the four effects evenly along the rail's run
			// time.
			particles[i].offset = i * (1.0f / (float)NUMBER_OF_PARTICLES);
			particles[i].Init();
		}
	}

	private Mesh GetMesh(int spSegmentCount, float meshSize)
	{
		float half = meshSize / 2f;
		var verts = new List<Vector3>();
		var tris = new List<int>();

		int vertcount = 0;

		// Set explicit position of every vertex
		// References:  https://commondatastorage.googleapis.com/io-2012/presentations/live%20to%20website/1223.pdf	
		// https://commondatastorage.googleapis.com/io-2012/presentations/live%20to%20website/1212.pdf
		Vector3[] squarePositions = new Vector3[NUMBER_OF_FACES];
		// Ring corners lie in the local XY plane around each spline point; the square is only
		// offset, never turned to follow the spline.
		squarePositions[0] = new Vector3(-half,  half, 0);
		squarePositions[1] = new Vector3( half,  half, 0);
		squarePositions[2] = new Vector3( half, -half, 0);
		squarePositions[3] = new Vector3(-half, -half, 0);

		// Use the spline to fill the vertices of the mesh & plane the sqaure
		float lengthTotal = spline.lengthTotal;
		// Rings are spaced lengthTotal / spSegmentCount apart starting at distance 0, so the last
		// ring stops one step short of the end: length 10 with 5 rings samples 0, 2, 4, 6 and 8.
		float d = 0;
		for (int i = 0; i < spSegmentCount; ++i) 
		{
			int iSegment;
			Vector3 center = spline.GetPointAtDistance(d, out iSegment);

			verts.Add(center + squarePositions[0]);
			verts.Add(center + squarePositions[1]);
			verts.Add(center + squarePositions[2]);
			verts.Add(center + squarePositions[3]);

			// Ring i owns vertices 4i to 4i+3, and the first ring gets a two-triangle cap.
			if (i == 0) // close at start
			{
				tris.Add(vertcount);
				tris.Add(vertcount + 1);
				tris.Add(vertcount + 3);

				tris.Add(vertcount + 1);
				tris.Add(vertcount + 2);
				tris.Add(vertcount + 3);

			}
			// Each later ring joins the previous one (its indices minus 4) with two triangles per
			// side, eight in all.
			if (i > 0) 
			{
				tris.Add(vertcount);
				tris.Add(vertcount + 1);
				tris.Add(vertcount - 4);

				tris.Add(vertcount + 1);
				tris.Add(vertcount - 3);
				tris.Add(vertcount - 4);

				tris.Add(vertcount + 1);
				tris.Add(vertcount + 2);
				tris.Add(vertcount - 3);

				tris.Add(vertcount + 2);
				tris.Add(vertcount - 2);
				tris.Add(vertcount - 3);

				tris.Add(vertcount + 2);
				tris.Add(vertcount + 3);
				tris.Add(vertcount - 2);

				tris.Add(vertcount + 3);
				tris.Add(vertcount - 1);
				tris.Add(vertcount - 2);

				tris.Add(vertcount + 3);
				tris.Add(vertcount);
				tris.Add(vertcount - 1);

				tris.Add(vertcount);
				tris.Add(vertcount - 4);
				tris.Add(vertcount - 1);
			}
			// The end cap uses reversed winding so it faces the opposite way to the start cap;
			// with a single ring, both caps land on the same ring.
			if (i == spSegmentCount - 1)  // close at end
			{
				tris.Add(vertcount + 1);
				tris.Add(vertcount);
				tris.Add(vertcount + 2);

				tris.Add(vertcount);
				tris.Add(vertcount + 3);
				tris.Add(vertcount + 2);
			}
			vertcount += NUMBER_OF_FACES;

			d = d + (lengthTotal / spSegmentCount);
		}	   

		Mesh mesh = new Mesh();
		Vector3[] objvert = new Vector3[verts.Count];
		for (int i = 0; i < verts.Count; ++i) 
		{
			objvert[i] = verts[i];   
		}
		mesh.vertices = objvert;

		int[] temp = new int[tris.Count];

		for (int i = 0; i < tris.Count; i++)
		{
			temp[i] = tris[i];
		}		
		mesh.triangles = temp;
		
		// Fill uvs
		Vector2[] uvs = new Vector2[verts.Count];

		// UVs are set in blocks of eight vertices (two rings), with v 0 on the first ring and v 1
		// on the second. An odd ring count leaves the last ring at (0,0): 5 rings fill 16 of the
		// 20 vertices.
		for (int i = 0; i < uvs.Length / (NUMBER_OF_FACES * 2); ++i)
		{
			// New rules  (relative to the mesh)
			uvs[i * (NUMBER_OF_FACES * 2)] = new Vector2(0f, 0f);
			uvs[i *  (NUMBER_OF_FACES * 2) + 1] = new Vector2(1f, 0f);
			uvs[i *  (NUMBER_OF_FACES * 2) + 2] = new Vector2(0f, 0f);
			uvs[i *  (NUMBER_OF_FACES * 2) + 3] = new Vector2(1f, 0f);

			uvs[i * (NUMBER_OF_FACES * 2) + 4] = new Vector2(0f, 1f);
			uvs[i *  (NUMBER_OF_FACES * 2) + 5] = new Vector2(1f, 1f);
			uvs[i *  (NUMBER_OF_FACES * 2) + 6] = new Vector2(0f, 1f);
			uvs[i *  (NUMBER_OF_FACES * 2) + 7] = new Vector2(1f, 1f);
		}
		mesh.uv = uvs;

		mesh.RecalculateNormals();	
		
		return mesh;
	}

	// Trigger collider for character	
	public void OnCollisionEnterWithAvatar(Vector3 contactPoint)
	{
		// A trigger lets the avatar pass through the rail body while riding; OnTriggerExit makes
		// it solid again.
		meshCollider.isTrigger = true;
		disFromContactPoint = GetDistanceFromContactPoint(contactPoint);
	}

	void OnTriggerExit(Collider col)
	{
		meshCollider.isTrigger = false;
	}

	// Utils
	private float GetDistanceFromContactPoint(Vector3 contactPoint)
	{
		if (path != null && path.Length > 1)
		{
			// Path points are treated as offsets from the rail's position, with rotation ignored,
			// and the second point is the reference for mounting.
			return Vector3.Distance(transf.position + path[1], contactPoint);
		}
		else
		{
			Debug.LogError("Too few nodes on spline to perform the mounting point calculus");
			return 0;
		}
	}

	public float GetDistanceFromContactPoint()
	{
		return disFromContactPoint;
	}

	public float GetMeshSize()
	{
		return MESH_SIZE;
	}

	public void DrawEditorRail(SegmentItemReferenceRail itemReference)
	{
		// The preview needs at least four points and one step, a stricter check than InitRail
		// makes.
		if (itemReference.path == null || itemReference.path.Length < 4 || itemReference.splineStepCount < 1)
			return;

		Vector3[] points = new Vector3[itemReference.path.Length]; 

		for (int i = 0; i < itemReference.path.Length; i++)
		{
			points[i] = itemReference.path[i].position;
		}

		transf = transform;
		spline.Update(points);

		if (editorMesh != null)
			DestroyImmediate(editorMesh);
		Mesh mesh = GetMesh(itemReference.splineStepCount, MESH_SIZE);
		editorMesh = mesh;
		// Graphics.DrawMesh shows the preview for the current frame only.
		Graphics.DrawMesh(mesh, transform.position, transform.rotation, railMaterial, 0);
	}
}
