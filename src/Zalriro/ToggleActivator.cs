/*
 * Sets a target object's active state to match the sibling Toggle. Start applies the current
 * state, and later changes apply whenever onValueChanged is called.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Zalriro
{
    [RequireComponent(typeof(Toggle))]
	public class ToggleActivator : MyMonoBehaviour
	{
        [SerializeField]
        private GameObject Target;
        
        void Start()
        {
            onValueChanged(GetComponent<Toggle>().isOn);
         }

        public void onValueChanged(bool activated)
        {
            Target.SetActive(activated);
        }
	}
}
