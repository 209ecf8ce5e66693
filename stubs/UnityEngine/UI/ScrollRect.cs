// Stand-in for UnityEngine.UI's ScrollRect (Unity engine, not available here): keeps its position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class ScrollRect : UIBehaviour {
		public float verticalNormalizedPosition;
	}
}
