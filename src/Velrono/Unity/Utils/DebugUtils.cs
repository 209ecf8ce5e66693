/*
 * Logs the active scene hierarchy as an indented tree of names.
 */
using UnityEngine;

namespace Velrono.Unity.Utils {

	public class DebugUtils {

		public DebugUtils() {
		}

		// 階層を出力する
		private static string getIndent(int hierarchy) {
			string indent = string.Empty;
			for (int i = 0; i < hierarchy; i++) {
				indent += "  ";
			}
			return indent;
		}

		// 名前を取得
		private static string getHierarchyString(GameObject parent, int hierarchy = 1) {
			string name = getIndent(hierarchy - 1) + parent.name;
			
			for (int i = 0; i < parent.transform.childCount; i++) {
				// Each child line gets getIndent(hierarchy) here and the same amount again from
				// its recursive call, so depth d is indented 4×(d−1) spaces: children by 4,
				// grandchildren by 8.
				name += "\n" + getIndent(hierarchy) + getHierarchyString(parent.transform.GetChild(i).gameObject, hierarchy + 1);
			}

			return name;
		}

		private static string getHierarchyString() {
			string result = string.Empty;
			
			// FindObjectsOfType returns only active objects, so inactive roots and their subtrees
			// are left out.
			GameObject[] objects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
			foreach (var obj in objects) {
				if (!obj.transform.parent) {
					result += getHierarchyString(obj, 1) + "\n";
				}
			}

			return result;
		}

		public static void showHierarchy() {
			Debug.Log(getHierarchyString());
		}
	}


}
