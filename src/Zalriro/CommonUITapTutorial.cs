/*
 * Runs a tutorial step that puts a tap marker on the MessageBox button chosen by Target, waits
 * until that button is tapped, then hides the marker.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Velrono.Unity.Utils;
using UnityEngine.UI;
using UniRx;


namespace Zalriro
{
    public class CommonUITapTutorial : TutorialBehaviour
    {
        //アサイン項目
        public enum Condition
        {
            Yes,
            No,
            Close,
        }
        [SerializeField]
        Condition Target;
        public override IEnumerator createCoroutine (UniRx.CancellationToken cancel) 
        {
            Button target = getTarget();
            //メッセージチャット下にタップチュートリアルを生成
            TutorialObjects.Instance.setTapPoint(target,Vector2.zero);
            TutorialObjects.Instance.activeTapPoint(true);

            //チュートリアルの終了が求められるまで待つ
            yield return Observable.StartAsCoroutine(TutorialObjects.Instance.onClickTapPointAsync(target), cancel);

            TutorialObjects.Instance.activeTapPoint(false);


        }

        /// <summary>
        /// Matches GameObject names against the enum name, e.g. Condition.Close finds a child
        /// Button named "Close"; First throws InvalidOperationException when none matches.
        /// </summary>
        Button getTarget()
        {
            // メッセージコモンが使っているボタンにタップチュートリアルを張り付け
            return MessageBox.Instance.GetComponentsInChildren<Button>().First(x => x.name == Target.ToString());

        }
    }
}
