// Stand-in for the Unity engine's Font (used by the GUI styles): a name and a material.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
	}
}
