/*
 * A tutorial step that finishes once the shared NowLoading or MessageBox object, chosen by
 * CommonUIType, becomes active in the hierarchy.
 */
using Velrono.Unity.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
    /// <summary>
    /// 共通UIオブジェクトが表示されるまで待つチュートリアル
    /// </summary>
    public class WaitActiveCommonUIObjectTutorial : TutorialBehaviour
    {
        [SerializeField]
        private UIType CommonUIType;

        public enum UIType
        {
            NowLoading,
            MessageBox,
        }

        /// <summary>
        /// 待つ対象のオブジェクトを返します
        /// </summary>
        /// <returns></returns>
        private GameObject getTarget()
        {
            if (CommonUIType == UIType.MessageBox)
            {
                return MessageBox.Instance.gameObject;
            }

            // Any value other than MessageBox, including NowLoading, falls through to the loading
            // indicator.
            return NowLoading.Instance.gameObject;
        }

        public override IEnumerator createCoroutine(UniRx.CancellationToken cancel)
        {
            // getTarget is called again on every check, so the singleton instance is looked up
            // fresh each time; Take(1) ends the coroutine at the first active state unless cancel
            // stops it first.
            yield return this.ObserveEveryValueChanged(x => getTarget().activeInHierarchy).Where(x => x).Take(1).StartAsCoroutine(cancel);
        }
    }
}
