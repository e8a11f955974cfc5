// Stand-in for the engine's UI Text (UnityEngine.UI): a label; nothing is drawn, the text and colour are kept.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
