// Stand-in for UnityEngine.EventSystems (Unity engine, not available here): pointer events are
// delivered by the player, which calls the handlers of the object it taps (no raycasts).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour {}

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; private set; }

		void OnEnable() {
			if (current == null) current = this;
		}

		void OnDisable() {
			if (current == this) current = null;
		}
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) {}
	}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}
	}

	public enum EventTriggerType { PointerDown, PointerUp }

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
		public class TriggerEvent : UnityEvent<BaseEventData> {}

		public class Entry {
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData) {
			if (!isActiveAndEnabled) return;
			foreach (var entry in triggers.ToArray())
				if (entry.eventID == id) entry.callback.Invoke(eventData);
		}

		public void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
	}
}
