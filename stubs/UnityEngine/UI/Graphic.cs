// Stand-in for the engine's UI Graphic, MaskableGraphic and UIVertex (UnityEngine.UI): a UI element on a RectTransform
// with a colour and a material; nothing is drawn, the values are kept.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	// One vertex of a UI element's mesh.
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
		public Vector2 uv0;
	}

	public abstract class Graphic : MonoBehaviour
	{
		private static Material defaultGraphicMaterial;
		private Material m_Material;
		private Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
		// Its own material, or the UI default material that all elements without one share (as in the engine).
		public virtual Material material
		{
			get
			{
				if (m_Material != null)
					return m_Material;
				if (defaultGraphicMaterial == null)
				{
					defaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
					defaultGraphicMaterial.name = "Default UI Material";
				}
				return defaultGraphicMaterial;
			}
			set { m_Material = value; }
		}
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		// The element's mesh: by default one quad over its rect in its colour. Nothing calls it here (nothing is drawn).
		protected virtual void OnFillVBO(List<UIVertex> vbo)
		{
			RectTransform rt = rectTransform;
			Rect r = rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
			Vector3[] corners = { new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMin, r.yMax, 0f), new Vector3(r.xMax, r.yMax, 0f), new Vector3(r.xMax, r.yMin, 0f) };
			Vector2[] uvs = { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
			for (int i = 0; i < 4; i++)
			{
				UIVertex v = new UIVertex();
				v.position = corners[i];
				v.color = m_Color;
				v.uv0 = uvs[i];
				vbo.Add(v);
			}
		}
		internal static void Reset() { defaultGraphicMaterial = null; }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
