// Stand-in for the engine's UI Selectable, Button, Slider and InputField (UnityEngine.UI): the controls a player uses.
// Nothing is drawn and no input arrives by itself: the host presses a Button with `onClick.Invoke()`, moves a Slider by
// setting `value` (listeners hear each change) and types into an InputField by setting `text`.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	// A value between minValue and maxValue; setting it (or normalizedValue, 0..1 over the range) clamps it and tells the
	// onValueChanged listeners when it changes.
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}
		private float m_MinValue = 0f;
		private float m_MaxValue = 1f;
		private float m_Value = 0f;
		private SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }
		public float normalizedValue
		{
			get { return m_MinValue == m_MaxValue ? 0f : Mathf.Clamp01((m_Value - m_MinValue) / (m_MaxValue - m_MinValue)); }
			set { Set(m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(value)); }
		}
		private void Set(float input)
		{
			float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == clamped)
				return;
			m_Value = clamped;
			m_OnValueChanged.Invoke(clamped);
		}
	}

	public class InputField : Selectable
	{
		private string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
