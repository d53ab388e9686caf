// Stand-in for the Unity engine's Camera: renders nothing, but keeps its settings and converts points
// between world, viewport and screen space from its transform, field of view or orthographic size,
// and its pixel rectangle on the screen (Screen.width x Screen.height), as the engine computes them;
// it culls renderers against its view frustum (Renderer.isVisible, OnBecameVisible/OnBecameInvisible).
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	public class Camera : Behaviour
	{
		float aspectSet = -1f;
		float[] cullDistances = new float[32];

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		/// <summary>The part of the screen drawn into, in viewport units (0..1).</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public float[] layerCullDistances
		{
			get { return (float[])cullDistances.Clone(); }
			set { if (value == null || value.Length != 32) throw new ArgumentException("Array needs to contain exactly 32 floats for layerCullDistances."); cullDistances = (float[])value.Clone(); }
		}

		// Unity 4's older name
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		// ---- the cameras ----
		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }
		/// <summary>The camera rendering now: the one whose turn it is while the engine calls OnRenderObject, else null.</summary>
		public static Camera current { get { return Engine.CurrentCamera; } }

		// ---- sizes ----
		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				float x0 = Mathf.Clamp01(r.x), y0 = Mathf.Clamp01(r.y);
				float x1 = Mathf.Clamp01(r.x + r.width), y1 = Mathf.Clamp01(r.y + r.height);
				return new Rect(x0 * TargetWidth, y0 * TargetHeight, Math.Max(0f, x1 - x0) * TargetWidth, Math.Max(0f, y1 - y0) * TargetHeight);
			}
			set
			{
				rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight);
			}
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		/// <summary>Width over height of the pixel rectangle, unless set.</summary>
		public float aspect
		{
			get { if (aspectSet > 0f) return aspectSet; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
			set { aspectSet = value; }
		}
		public void ResetAspect() { aspectSet = -1f; }

		// ---- conversions ----
		// camera space here: x right, y up, z forward (the distance in front of the camera)
		Vector3 ToCamera(Vector3 world) { Transform t = transform; return Quaternion.Inverse(t.rotation) * (world - t.position); }
		Vector3 ToWorld(Vector3 local) { Transform t = transform; return t.position + t.rotation * local; }
		float HalfHeightAt(float distance) { return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = ToCamera(position);
			float hh = HalfHeightAt(l.z), hw = hh * aspect;
			return new Vector3(0.5f + 0.5f * l.x / hw, 0.5f + 0.5f * l.y / hh, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeightAt(position.z), hw = hh * aspect;
			return ToWorld(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		/// <summary>A ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : (origin - transform.position).normalized;
			return new Ray(origin, dir);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		public void Render() { }

		// ---- culling ----
		/// <summary>Whether this camera draws this frame: enabled, its object active, a non-empty pixel rectangle.</summary>
		internal bool Renders
		{
			get
			{
				if (isDestroyed || !enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
				Rect p = pixelRect;
				return p.width > 0f && p.height > 0f;
			}
		}

		/// <summary>Whether world bounds of an object on that layer are in this camera's view: the layer in
		/// cullingMask and the box not wholly outside one of the six planes of the view frustum.</summary>
		internal bool Sees(Bounds b, int layer)
		{
			if ((cullingMask & (1 << (layer & 31))) == 0) return false;
			float far = farClipPlane;
			float cullAt = cullDistances[layer & 31];
			if (cullAt > 0f && cullAt < far) far = cullAt;
			float tanH = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0), asp = aspect;
			int outNear = 0, outFar = 0, outL = 0, outR = 0, outB = 0, outT = 0;
			Vector3 c = b.center, e = b.extents;
			for (int i = 0; i < 8; i++)
			{
				Vector3 l = ToCamera(new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z)));
				float hh = orthographic ? orthographicSize : l.z * tanH, hw = hh * asp;
				if (l.z < nearClipPlane) outNear++;
				if (l.z > far) outFar++;
				if (l.x < -hw) outL++;
				if (l.x > hw) outR++;
				if (l.y < -hh) outB++;
				if (l.y > hh) outT++;
			}
			return outNear < 8 && outFar < 8 && outL < 8 && outR < 8 && outB < 8 && outT < 8;
		}
	}
}
