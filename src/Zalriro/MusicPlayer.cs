/*
 * Switches background music per scene. Each entry in Clips pairs a scene name with a clip, and
 * after a level loads, the matching clip goes into CurrentSceneBGM. CurrentBGM names whichever
 * AudioSource is active: either the scene source or one passed to Play. Stop returns to the scene
 * source.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Zalriro
{
    public class MusicPlayer : UniqueComponent<MusicPlayer>
    {
        [Serializable]
        public class SceneBGM
        {
            public string      Name;
            public AudioClip   BGM;
        }

        [SerializeField] List<SceneBGM> Clips;
        [SerializeField] AudioSource CurrentSceneBGM;
        [SerializeField] AudioSource CurrentBGM;


        private void OnLevelWasLoaded(int index)
        {
            var scene = SceneManager.GetActiveScene();
            var currentScene = this.Clips.FirstOrDefault(x => x.Name == scene.name);
            
            if (currentScene != null)
            {
                // Scene music starts only when the current source had no clip, or when its clip
                // differed and was stopped. If the next scene uses the same clip, it keeps playing
                // without a restart.
                var isCurrentBGM_Empty = CurrentBGM == null || CurrentBGM.clip == null;
                if (CurrentBGM != null && 
                    CurrentBGM.clip != null && 
                    CurrentBGM.clip != currentScene.BGM)
                {
                    this.CurrentBGM.Stop();
                    isCurrentBGM_Empty = true;
                }

                CurrentSceneBGM.clip = currentScene.BGM;

                this.CurrentBGM = this.CurrentSceneBGM;

				if (isCurrentBGM_Empty && CurrentBGM.clip != null)
				{
					this.Play(true);
				}
            }
        }

        public void Play(AudioSource bgm, bool isLoop)
        {
            CurrentBGM.Stop ();
            CurrentBGM = bgm;
            this.Play (isLoop);
        }

        public void Stop()
        {
            CurrentBGM.Stop ();
            CurrentBGM = CurrentSceneBGM;
            // Play restarts the scene source from its beginning as a loop, so Stop switches back
            // to scene music instead of silencing it.
            this.Play (true);
        }

        private void Play(bool isLoop)
        {
            CurrentBGM.loop = isLoop;
            CurrentBGM.Play ();
        }

    }
}
