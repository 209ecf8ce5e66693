/*
 * A tutorial step that loads the configured sprite and message into their windows, placing the
 * message at the chosen pivot, and only then shows both windows. It waits for the first click on
 * the message window and then hides both.
 */
using System.Collections;
using UniRx;
using Velrono.Unity.Utils;
using UnityEngine;

namespace Zalriro
{
	public class SpriteMessageTutorial : TutorialBehaviour
	{
        [SerializeField]
        private TutorialObjects.Pivot Pivot;
        
        [SerializeField, Multiline]
        private string Message;
        
        [SerializeField]
        private Sprite TargetSprite;
        
        public override IEnumerator createCoroutine(CancellationToken cancel)
        {       
            TutorialObjects.Instance.setSpriteWindow(TargetSprite);
            TutorialObjects.Instance.setMessageWindow(Message, Pivot);
            
            TutorialObjects.Instance.activeMessageWindow(true);
            TutorialObjects.Instance.activeSpriteWindow(true);
            
            // Take(1) ends the wait at the first click, and the cancel token passed in lets the
            // sequence running this step stop the wait.
            yield return TutorialObjects.Instance.onClickMessageWindowAsync().Take(1).StartAsCoroutine(cancel);
            
            TutorialObjects.Instance.activeMessageWindow(false);
            TutorialObjects.Instance.activeSpriteWindow(false);
		}
	}
}
