// Stand-in for UnityEngine's GameObject, Component and Behaviour (Unity engine, not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true, keep, template;
		Transform _transform;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name) : this(name, false) {}

		internal GameObject(string name, bool template) {
			this.name = name;
			this.template = template;
			SetTransform(new Transform());
			if (!template) Engine.roots.Add(this);
		}

		internal void SetTransform(Transform t) {
			t.gameObject = this;
			if (_transform != null) {
				t.CopyFrom(_transform);
				components[0] = t;
			} else components.Add(t);
			_transform = t;
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }

		public bool activeInHierarchy {
			get { return self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool inScene { get { return !dying && !destroyed && !transform.root.gameObject.template; } }

		public void SetActive(bool value) {
			if (self == value) return;
			self = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			if (type == typeof(RectTransform)) {
				if (!(transform is RectTransform)) SetTransform(new RectTransform());
				return transform;
			}
			if (type == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) {
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Engine.Send(c, methodName, value);
		}

		public static GameObject Find(string name) {
			string suffix = name.StartsWith("/") ? name : "/" + name;
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy && (go.name == name || go.transform.Path().EndsWith(suffix))) return go;
			return null;
		}
	}

	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go?.transform; } }

		public override string name {
			get { return go?.name; }
			set { go.name = value; }
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		internal bool on = true, awoken, enabledCalled, started;

		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				Engine.Refresh(this);
			}
		}

		public bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy; } }
	}
}
