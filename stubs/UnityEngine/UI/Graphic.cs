// Stand-in for UnityEngine.UI's Graphic, VertexHelper, Image and Text (Unity engine, not available
// here): they keep their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class VertexHelper {
		internal readonly List<Vector3> vertices = new List<Vector3>();

		public void Clear() { vertices.Clear(); }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour {
		public Color color = Color.white;

		public Canvas canvas => GetComponentInParent<Canvas>();
		public RectTransform rectTransform => transform as RectTransform;

		protected virtual void OnPopulateMesh(VertexHelper vh) {
			vh.Clear();
			Rect r = rectTransform.rect;
			vh.vertices.AddRange(new[] { new Vector3(r.xMin, r.yMin), new Vector3(r.xMin, r.yMax), new Vector3(r.xMax, r.yMax), new Vector3(r.xMax, r.yMin) });
		}
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text = "";
	}
}
