// Stand-in for UnityEngine's Renderer, LineRenderer, Camera, RectTransformUtility and 2D physics
// (Unity engine, not available here): nothing is drawn; an orthographic camera maps screen pixels to world units.
namespace UnityEngine {
	public class Renderer : Component {
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class LineRenderer : Renderer {
		readonly Vector3[] positions = new Vector3[2];
		float startWidth, endWidth;

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }

		public void SetWidth(float start, float end) {
			startWidth = start;
			endWidth = end;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public class Camera : Behaviour {
		[SerializeField] float orthographicSize = 5f;

		/// <summary>
		/// Returns the first enabled camera found, with no check for the MainCamera tag that Unity
		/// requires.
		/// </summary>
		public static Camera main {
			get {
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).enabled) return (Camera)o;
				return null;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		float UnitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }

		Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (p.y - c.y) / UnitsPerPixel + pixelHeight / 2f, p.z - c.z);
		}

		/// <summary>
		/// The ray direction is fixed at +z whatever the camera's rotation.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0, 0, 1)); }
	}

	public static class RectTransformUtility {
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}
	}

	public class Collider2D : Behaviour {
		public Vector2 offset;

		internal virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;

		internal override bool OverlapPoint(Vector2 point) {
			Vector3 scale = transform.lossyScale;
			Vector2 center = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
			return Mathf.Abs(point.x - center.x) <= Mathf.Abs(size.x * scale.x) / 2f && Mathf.Abs(point.y - center.y) <= Mathf.Abs(size.y * scale.y) / 2f;
		}
	}

	public struct RaycastHit2D {
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public static class Physics2D {
		/// <summary>
		/// The direction is ignored: only the origin point is tested against the colliders, unlike
		/// Unity, which casts along the direction.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D)))
				if (((Collider2D)o).enabled && ((Collider2D)o).OverlapPoint(origin)) return new RaycastHit2D { collider = (Collider2D)o };
			return new RaycastHit2D();
		}
	}
}
