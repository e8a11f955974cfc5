// Stand-in for the engine's UI Mask and Shadow (UnityEngine.UI): a mask that can be switched on and off, and a text
// shadow with its colour; nothing is drawn, the values are kept.
namespace UnityEngine.UI
{
	public class Mask : MonoBehaviour
	{
	}

	public class Shadow : MonoBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}
}
