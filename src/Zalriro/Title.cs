/*
 * Runs the title screen. Start hooks the touch button to login, shows the version, and shows a
 * loading indicator until WebAPI.launch answers. It then registers with RMCManager, passing any
 * stored URL scheme first. login gets a social platform id, falls back to a guest confirmation
 * with an empty id when that login fails, sends the id to WebAPI.login, stores the response on the
 * gv instance and moves to the prologue.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Velrono;
using Velrono.Unity;
using Velrono.Unity.Utils;
using Zalriro.Helper;

namespace Zalriro
{
    public class Title : MyMonoBehaviour
    {
        [SerializeField] Button TouchScreenButton;
        [SerializeField] Text VersionText;
        [SerializeField] GameObject AdStir;

        void Start()
        {
            this.TouchScreenButton
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => login())
                .AddTo(this);

            VersionText.text = "ver." + GameConfig.Version.ToString();

            UniqueComponent<NowLoading>.Instance.show();

            // Only a success response hides the loading indicator. On error, defaultTitleBackError
            // gets a callback that opens the store URL when the error is a VelronoException with
            // code Need_Application_Update and does nothing for other codes.
            WebAPI.launch(UnityUtils.Version.ToString(), UnityUtils.ActiveTargetName)
                .Subscribe(response =>
                {
                    UniqueComponent<NowLoading>.Instance.hide();
                },
                e =>
                {
                    ErrorHelper.defaultTitleBackError(e, () =>
                    {
                        var velronoException = e as VelronoException;
                        if (null != velronoException)
                        {
                            switch (velronoException.Code)
                            {
                                case ErrorCode.Need_Application_Update:
                                    Application.OpenURL(GameConfig.Store_Url);
                                    break;

                                default:
                                    break;
                            }
                        }
                    });
                })
                .AddTo(this);

            RMCManager.getInstance().init();

            string url_Scheme = UniqueComponent<gv>.Instance.getUrlScheme();
            int result = 0;
            string buf = string.Empty;

            // A non-empty stored URL scheme is registered and then deleted from the gv instance,
            // so the same stored value is not registered again on a later start.
            if (url_Scheme != string.Empty)
            {
                result = RMCManager.getInstance().rmc_app_regist(url_Scheme);
                buf = RMCManager.getInstance().rmc_get_message();
                UniqueComponent<gv>.Instance.deleteUrlScheme();
            }

            result = RMCManager.getInstance().rmc_app_init(GameConfig.Round1_Server_Url, GameConfig.Rmc_AppId, GameConfig.Version.ToString(),
                GameConfig.URL_Scheme_Name + "://");
            buf = RMCManager.getInstance().rmc_get_message();
            // Participation is set to true only when rmc_app_init returns 10; any other result
            // stores false.
            UniqueComponent<gv>.Instance.IsParticipateRmc = (10 == result);
        }

        void login()
        {
            // The button is disabled before the request, so further taps cannot start another
            // login while this one runs.
            this.TouchScreenButton.interactable = false;

            EtcHelper.ProcessWaiting(() =>
                {
                    UniqueComponent<NowLoading>.Instance.show();
                    // Only SocialPlatformLoginFailedException is caught: the guest warning is
                    // shown and, after it is confirmed, an empty string goes to WebAPI.login as
                    // the id.
                    return SocialPlatformHelper.getSocialPlatformId()
                                .Catch<string, SocialPlatformHelper.SocialPlatformLoginFailedException>(ex =>
                                    UniqueComponent<MessageBox>.Instance.ConfirmAsObservable("ゲストログイン", "現在ゲストログイン状態となっています\nこのままゲームを遊ばれましても\nデータは保存されますが\nアプリをバージョンアップされた場合や\n新しい端末に変更された場合などに\nデータが消えてしまう可能性がございます\n\nGameCenterアプリと\nアカウント連携を行うことで\n万が一の際にもデータを復旧して\n遊ぶことができますので\nアカウント連携を強くお勧めします")
                                        .Select(_ => string.Empty))
                                .SelectMany(x => WebAPI.login(x));
                })
                .Subscribe(response =>
                {
                    UniqueComponent<gv>.Instance.login(response);
                    UniqueComponent<gv>.Instance.SessionId = response.SessionId;

                    SceneCoordinator.Instance.toPrologue();

                    UniqueComponent<NowLoading>.Instance.hide();
                },
                e =>
                {
                    ErrorHelper.defaultTitleBackError(e, null);
                })
                .AddTo(this);
        }
    }
}
