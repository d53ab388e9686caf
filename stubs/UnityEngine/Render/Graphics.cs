// Stand-in for the Unity engine's Graphics and Gizmos: drawing calls that draw nothing; the gizmo
// color and matrix are kept.
namespace UnityEngine
{
	public sealed class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
