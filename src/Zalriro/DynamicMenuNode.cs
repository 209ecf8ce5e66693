using UnityEngine;
using Velrono.Unity.Utils;

namespace Zalriro
{
	/// <summary>
	/// A menu entry made at run time from a prefab under a list's parent.
	/// </summary>
	public class DynamicMenuNode : MonoBehaviour
	{
		/// <summary>
		/// A null prefab loads "Prefabs/&lt;T's name&gt;". The clone is active and keeps its local
		/// layout under parent; its T component is returned at once.
		/// </summary>
		public static T create<T>(GameObject prefab, GameObject parent) where T : Component
		{
			var node = (prefab == null)
				? PrefabFactory.clone("Prefabs/" + typeof(T).Name, null, parent, true, false)
				: PrefabFactory.clone(prefab, null, parent, true, false);
			return node.GetComponent<T>();
		}
	}
}
