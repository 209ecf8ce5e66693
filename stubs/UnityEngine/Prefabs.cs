// Part of the stand-in engine (Unity engine, not available here): builds assets and prefab templates from
// JSON, fills serialized fields and clones objects for Instantiate.
// Prefab JSON: {"Components": ["Full.TypeName", ...], "Active": true,
// "Fields": {"field" or "TypeName.field": value}, "Children": {"name": <prefab JSON>, ...}}.
// A value for a GameObject/Component field is a child path in this prefab ("." the object itself), else a resource path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace UnityEngine {
	internal static class Prefabs {
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsArt(Type t) { return t == typeof(Sprite) || t == typeof(AudioClip); }

		internal static Object Load(string path, Type want) {
			string key = IsArt(want) ? want.Name + ":" + path : path;
			if (!cache.TryGetValue(key, out Object asset)) {
				asset = Read(path, want);
				if (asset != null) cache[key] = asset;
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(want)) return go.GetComponent(want);
			return want.IsInstanceOfType(asset) ? asset : null;
		}

		static Object Read(string path, Type want) {
			string name = Path.GetFileName(path);
			// Sprites and audio clips become blank placeholders for any path, so they never load
			// as null the way a missing Unity asset does.
			if (IsArt(want)) return Placeholder(want, path);
			string file = Path.Combine(Engine.ResourcesRoot, path + ".json");
			if (!File.Exists(file)) return null;
			var json = JsonNode.Parse(File.ReadAllText(file)).AsObject();
			if (json.ContainsKey("Components") || want == typeof(GameObject) || typeof(Component).IsAssignableFrom(want)) {
				GameObject template = null;
				Engine.Build(() => template = Template(json, name, null));
				return template;
			}
			Type type = want;
			if ((type.IsAbstract || type == typeof(Object) || type == typeof(ScriptableObject)) && json["Type"] is JsonValue tn)
				type = FindType(tn.ToString());
			if (type == null || type.IsAbstract || type == typeof(Object)) return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			foreach (var kv in json)
				if (kv.Key != "Type" || FindField(type, "Type") != null) Set(asset, kv.Key, kv.Value, null);
			return asset;
		}

		static Object Placeholder(Type type, string name) {
			var art = (Object)Activator.CreateInstance(type, true);
			art.name = name;
			return art;
		}

		internal static Type FindType(string name) {
			if (types.TryGetValue(name, out Type found)) return found;
			var all = AppDomain.CurrentDomain.GetAssemblies();
			found = all.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
				?? all.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
					.FirstOrDefault(t => t.Name == name);
			if (found == null) throw new TypeLoadException("No type named " + name);
			return types[name] = found;
		}

		static GameObject Template(JsonObject json, string name, Transform parent) {
			var go = new GameObject(name, true);
			if (parent != null) go.transform.SetParent(parent, false);
			if (json["Active"] is JsonValue active) go.self = (bool)active;
			if (json["Components"] is JsonArray comps)
				foreach (JsonNode c in comps) go.AddComponent(FindType(c.ToString()));
			if (json["Children"] is JsonObject children)
				foreach (var kv in children) Template(kv.Value.AsObject(), kv.Key, go.transform);
			if (json["Fields"] is JsonObject fields)
				foreach (var kv in fields) {
					int dot = kv.Key.LastIndexOf('.');
					string field = kv.Key.Substring(dot + 1), type = dot < 0 ? null : kv.Key.Substring(0, dot);
					Component target = go.components.Skip(1).Append(go.transform).FirstOrDefault(c => type == null ? FindField(c.GetType(), field) != null
						: c.GetType().FullName == type || c.GetType().Name == type);
					if (target == null) throw new MissingFieldException(name, kv.Key);
					Set(target, field, kv.Value, go.transform);
				}
			return go;
		}

		static FieldInfo FindField(Type type, string name) {
			for (Type t = type; t != null; t = t.BaseType) {
				var f = t.GetField(name, Fields);
				if (f != null) return f;
			}
			return null;
		}

		static void Set(object target, string name, JsonNode value, Transform context) {
			var f = FindField(target.GetType(), name);
			if (f != null) f.SetValue(target, Convert(value, f.FieldType, context));
			else Engine.Set(target, name, Convert(value, target.GetType().GetProperty(name)?.PropertyType ?? typeof(object), context));
		}

		internal static object Convert(object value, Type type, Transform context) {
			if (value is JsonNode node) return FromJson(node, type, context);
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (type.IsEnum) return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
			if (type.IsArray && value is IList list) {
				var array = Array.CreateInstance(type.GetElementType(), list.Count);
				for (int i = 0; i < list.Count; i++) array.SetValue(Convert(list[i], type.GetElementType(), context), i);
				return array;
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
			return value;
		}

		static object FromJson(JsonNode node, Type type, Transform context) {
			if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(object)) return node.ToString();
			if (type == typeof(string)) return node is JsonValue ? node.ToString() : node.ToJsonString();
			if (type.IsEnum) return node.GetValueKind() == System.Text.Json.JsonValueKind.String ? Enum.Parse(type, node.ToString(), true) : Enum.ToObject(type, (long)node);
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(node.GetValue<System.Text.Json.JsonElement>().ToString(), type, System.Globalization.CultureInfo.InvariantCulture);
			if (node is JsonArray items) {
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var values = items.Select(i => FromJson(i, element, context)).ToArray();
				if (type.IsArray) {
					var array = Array.CreateInstance(element, values.Length);
					Array.Copy(values, array, values.Length);
					return array;
				}
				var list = (IList)Activator.CreateInstance(type);
				foreach (object v in values) list.Add(v);
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type) && node is JsonValue) {
				string path = node.ToString();
				Transform found = path == "." ? context : context?.Find(path);
				if (found != null) return type == typeof(GameObject) ? found.gameObject : typeof(Component).IsAssignableFrom(type) ? found.GetComponent(type) : null;
				return Load(path, type);
			}
			object result = typeof(Object).IsAssignableFrom(type) ? Placeholder(type, null) : Activator.CreateInstance(type, true);
			foreach (var kv in node.AsObject()) {
				var f = FindField(type, kv.Key);
				if (f != null) f.SetValue(result, FromJson(kv.Value, f.FieldType, context));
				else Engine.Set(result, kv.Key, FromJson(kv.Value, type.GetProperty(kv.Key).PropertyType, context));
			}
			return result;
		}

		internal static bool Serialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.Namespace == "UnityEngine" && t.IsValueType || !t.IsGenericType && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		internal static Object Clone(Object original) {
			if (original is GameObject go) {
				var map = new Dictionary<Object, Object>();
				GameObject copy = null;
				Engine.Build(() => {
					copy = CopyTree(go, null, map);
					copy.name = go.name + "(Clone)";
					foreach (var kv in map.ToArray())
						if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
					Engine.RefreshTree(copy);
				});
				return copy;
			}
			if (original is Component comp) {
				var copy = (GameObject)Clone(comp.gameObject);
				int index = comp.gameObject.components.IndexOf(comp);
				return copy.components[index];
			}
			var clone = (Object)Activator.CreateInstance(original.GetType(), true);
			clone.name = original.name + "(Clone)";
			CopyFields(original, clone, new Dictionary<Object, Object>());
			return clone;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			var dst = new GameObject(src.name, false);
			dst.self = src.self;
			if (src.transform is RectTransform) dst.SetTransform(new RectTransform());
			dst.transform.CopyValues(src.transform);
			if (parent != null) dst.transform.SetParent(parent, false);
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = dst;
				if (c is Behaviour b) ((Behaviour)copy).on = b.on;
				dst.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				if (!child.destroyed) CopyTree(child.gameObject, dst.transform, map);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map));
		}

		static object Copy(object v, Dictionary<Object, Object> map) {
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (v is Array a) {
				var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
				return array;
			}
			if (v is IList list) {
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(Copy(item, map));
				return copy;
			}
			if (v.GetType().Namespace == "UnityEngine" && v.GetType().IsValueType) return v;
			object clone = v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, clone, map);
			return clone;
		}
	}
}
