/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;

namespace Velrono.Unity.Utils {

	public class ObjectComment : MonoBehaviour {
	}


}
