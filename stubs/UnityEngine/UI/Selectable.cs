// Plain stand-in for the engine's selectable UI controls: buttons and sliders hold their state and really call their listeners.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		// There is no event system to move the selection; selecting does nothing.
		public virtual void Select()
		{
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		public float minValue = 0;
		public float maxValue = 1;
		public SliderEvent onValueChanged = new SliderEvent();

		float _value;

		// Kept within minValue..maxValue; a change is reported to onValueChanged.
		public float value
		{
			get { return _value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == _value) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
