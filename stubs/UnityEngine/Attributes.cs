// Stand-in for UnityEngine's inspector and component attributes (Unity engine, not available here).
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
	public abstract class PropertyAttribute : Attribute {}
	public sealed class MultilineAttribute : PropertyAttribute {}
	public sealed class ExecuteInEditMode : Attribute {}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
