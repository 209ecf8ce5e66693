/*
 * A tutorial step that places the tap marker over a target button at an offset and shows it. It
 * waits for the tap point's click observable on that button, then hides the marker.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Velrono.Unity.Utils;
using UniRx;
using Debug = UnityEngine.Debug;

namespace Zalriro
{
	public class TapTutorial : TutorialBehaviour
	{
        [SerializeField]
        private Button Target;
        
        [SerializeField]
        private Vector2 Offset;
        
        public override IEnumerator createCoroutine(CancellationToken cancel)
        {       
            TutorialObjects.Instance.setTapPoint(Target, Offset);
            TutorialObjects.Instance.activeTapPoint(true);
            
            
            // With no Take(1) here, the step waits until this observable completes.
            yield return TutorialObjects.Instance.onClickTapPointAsync(Target)
                                      .StartAsCoroutine(cancel);
            
            TutorialObjects.Instance.activeTapPoint(false);
		}
	}
}
