/*
 * Keeps a single shared component that owns a click-guard object and switches it on or off; the
 * guard starts hidden because initialize disables it.
 */
using System.Diagnostics;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;

namespace Zalriro
{
    public class CommonUI : UniqueComponent<CommonUI>
    {
        //アサイン項目
        [SerializeField]
        GameObject ClickGuard;


        //===ここから===


        protected override void initialize()
        {
            disableClickGuard();
        }


        public void enableClickGuard()
        {
            ClickGuard.SetActive(true);
        }

        public void disableClickGuard()
        {
            ClickGuard.SetActive(false);
        }
    }
}
