// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, Slider and InputField (Unity engine, not
// available here). A tap is OnPointerClick (the player calls it); it does nothing while the control
// is inactive, disabled or not interactable. Setting a value fires onValueChanged when it changes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public Image image => GetComponent<Image>();

		public bool IsInteractable() { return interactable; }

		protected bool Tappable => isActiveAndEnabled && IsInteractable();
	}

	public class Button : Selectable, IPointerClickHandler {
		public class ButtonClickedEvent : UnityEvent {}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData) {
			if (Tappable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler {
		public class ToggleEvent : UnityEvent<bool> {}

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool state;

		public bool isOn {
			get { return state; }
			set {
				if (state == value) return;
				state = value;
				onValueChanged.Invoke(state);
			}
		}

		public void OnPointerClick(PointerEventData eventData) {
			if (Tappable) isOn = !isOn;
		}
	}

	public class Slider : Selectable {
		public class SliderEvent : UnityEvent<float> {}

		public SliderEvent onValueChanged = new SliderEvent();
		float current;

		public float value {
			get { return current; }
			set {
				value = Mathf.Clamp01(value);
				if (current == value) return;
				current = value;
				onValueChanged.Invoke(current);
			}
		}
	}

	public class InputField : Selectable {
		public string text = "";
	}
}
