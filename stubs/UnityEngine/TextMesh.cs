// Stand-in for the engine's TextMesh (UnityEngine): 3D text; nothing is drawn, the text is kept.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
