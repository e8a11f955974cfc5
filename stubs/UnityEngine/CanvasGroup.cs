// Stand-in for the engine's CanvasGroup (UnityEngine): the alpha of a group of UI elements; nothing is drawn, the value is kept.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		private float _alpha = 1f;
		public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
	}
}
