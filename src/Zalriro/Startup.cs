/*
 * Initializes ads on start. In release builds it moves straight to the Caution scene when the
 * system language is Japanese and to Title otherwise. Debug builds stay on this scene and draw
 * buttons that clear the asset cache, delete PlayerPrefs or continue to the caution screen.
 */
using UnityEngine;
using Velrono;
using Velrono.Unity;
using Velrono.Unity.UI;
using Zalriro.Helper;

namespace Zalriro
{
    public class Startup : MyMonoBehaviour
    {
        void OnGUI()
        {
            if (false == Debug.isDebugBuild)
            {
                return;
            }

            if (GUIExtention.Button(new Rect(0.5f, 0.0f, 0.5f, 0.1f), "キャッシュクリア"))
            {
                AssetLoader.cleanCache();
            }

            if (GUIExtention.Button(new Rect(0.5f, 0.1f, 0.5f, 0.1f), "PlayerPrefsクリア"))
            {
                PlayerPrefs.DeleteAll();
            }

            if (GUIExtention.Button(new Rect(0.0f, 0.0f, 0.5f, 0.1f), "起動"))
            {
                SceneCoordinator.Instance.toCaution();
            }
        }

        void Start()
        {
            UnityAdsHelper.initialize(GameConfig.Unity_Ads_Game_Id);
            if (false == Debug.isDebugBuild)
            {
                var scene = (Application.systemLanguage == SystemLanguage.Japanese) ? "Caution" : "Title";

                SceneCoordinator.Instance.changeScene(scene, "Transitions/SMPlainTransition");
            }
        }
    }
}
