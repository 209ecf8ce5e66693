/*
 * Exposes the attached Text component's string as a read-write Text property.
 */
using UnityEngine.UI;

namespace Velrono.Unity.UI {
	public class UIText : UIComponent<Text> {

        public string Text {
			get {
				return Self.text;
			}
			set {
				Self.text = value;
			}
		}


    }
}
