// Stand-in for the engine's UI Image and RawImage (UnityEngine.UI): a sprite (with a fill amount) or a texture on a
// RectTransform; nothing is drawn, the values are kept.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private float m_FillAmount = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
}
