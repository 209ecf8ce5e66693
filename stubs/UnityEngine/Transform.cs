// Stand-in for UnityEngine's Transform and RectTransform (Unity engine, not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		internal Quaternion localRotation = new Quaternion(0, 0, 0, 1);

		internal void CopyFrom(Transform t) {
			_parent = t._parent;
			if (_parent != null) _parent.children[_parent.children.IndexOf(t)] = this;
			children.AddRange(t.children);
			foreach (Transform c in children) c._parent = this;
			CopyValues(t);
		}

		internal virtual void CopyValues(Transform t) {
			localPosition = t.localPosition;
			localScale = t.localScale;
			localRotation = t.localRotation;
		}

		public Transform parent { get { return _parent; } }

		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == _parent) return;
			Vector3 world = position;
			if (_parent != null) _parent.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			_parent = p;
			if (p != null) p.children.Add(this);
			else if (!gameObject.template) Engine.roots.Add(gameObject);
			if (worldPositionStays) position = world;
			Engine.RefreshTree(gameObject);
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.Find(c => !c.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		internal string Path() { return (_parent == null ? "" : _parent.Path()) + "/" + name; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 position {
			// World position here is parent position plus local position, ignoring the parent's
			// rotation and scale, which Unity applies.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : _parent.rotation.Inverse() * value; }
		}

		public Vector3 lossyScale {
			get {
				if (_parent == null) return localScale;
				Vector3 p = _parent.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta = new Vector2(100, 100);

		/// <summary>
		/// The rect is centred on the origin as if the pivot were at the middle; Unity's rect
		/// follows pivot and anchors.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }

		internal override void CopyValues(Transform t) {
			base.CopyValues(t);
			if (t is RectTransform r) {
				sizeDelta = r.sizeDelta;
			}
		}
	}
}
