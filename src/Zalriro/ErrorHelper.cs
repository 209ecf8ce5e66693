/*
 * Turns exceptions into user-facing error dialogs. getErrorMessage maps a VelronoException's Code
 * to fixed Japanese text, and each public helper first hides the NowLoading overlay and then opens
 * the shared MessageBox with that text. The title-back and main-menu variants also pass a box
 * callback. That callback requests a scene change through SceneCoordinator and then runs the
 * caller's optional handler, so both happen only after the player dismisses the dialog.
 */
using Velrono;
using Velrono.Unity.Utils;

namespace Zalriro
{
    /// <summary>
    /// Stateless: every member is static and acts on the UniqueComponent instances of NowLoading
    /// and MessageBox.
    /// </summary>
    public class ErrorHelper
    {
        /// <summary>
        /// Only a VelronoException carries a code. A null exception, any other exception type, or a
        /// code with no case here gets the generic unknown-error text.
        /// </summary>
        private static string getErrorMessage(System.Exception e)
        {
            // The as-cast yields null for a null argument or for any other exception type, so both
            // skip the switch. For example, the plain System.Exception passed by
            // SendCompleteStepTutorial ends at the generic message.
            var velronoException = e as VelronoException;
            if (velronoException != null)
            {
                // Example: a VelronoException whose Code is ErrorCode.Maintenance returns the
                // maintenance text from its case and never reaches the fallback.
                switch (velronoException.Code)
                {
                    case ErrorCode.Access_Denied:
                        return "アクセスが拒否されました";
                    case ErrorCode.Account_Lock:
                        return "アカウントがロックされています";
                    case ErrorCode.AssetBundle_Load_Failed:
                        return "アセットバンドル読み込みに失敗しました";
                    case ErrorCode.Authentication_Failed:
                        return "認証エラー";
                    case ErrorCode.Internal_Server_Error:
                        return "サーバエラー";
                    case ErrorCode.Invalid_Argument:
                        return "引数が不正です";
                    case ErrorCode.Maintenance:
                        return "メンテナンス中です";
                    case ErrorCode.Network_Connection_Failed:
                        return "通信エラー";
                    case ErrorCode.Ng_Word_Included:
                        return "NGワードが含まれています";
                    case ErrorCode.Not_Enough_Money:
                        return "お金が不足しています";
                    case ErrorCode.Not_Modified_Asset_Bundle:
                        return "更新されたAssetBundleがありません";
                    case ErrorCode.Number_Of_Characters_Is_Too_Long:
                        return "文字数が多いです";
                    case ErrorCode.Parse_Failed:
                        return "パースに失敗しました";
                    case ErrorCode.Payment_Cancelled:
                        return "課金がキャンセルされました";
                    case ErrorCode.Payment_Failed:
                        return "課金に失敗しました";
                    case ErrorCode.Payment_Not_Finished:
                        return "課金が未完了です";
                    case ErrorCode.Session_Timeout:
                        return "セッションの有効期限が切れました";
                    case ErrorCode.User_Not_Found:
                        return "ユーザが見つかりませんでした";
                    case ErrorCode.Version_Not_Supported:
                        return "バージョンアップを行って下さい";
                    case ErrorCode.Not_Enough_Stamina:
                        return "スタミナが不足しています";
                    case ErrorCode.Not_Enough_Bait:
                        return "またたびが不足しています";
                    case ErrorCode.Not_Enough_CatFood:
                        return "きゃっとふ～どが不足しています";
                    case ErrorCode.Already_Release_Cat:
                        return "すでに解放されています";
                    case ErrorCode.Payment_Already_Received:
                        return "既に購入済み情報です";
                    case ErrorCode.Enough_Stamina:
                        return "スタミナは足りています";
                    case ErrorCode.Limited_Over_Gift:
                        return "一度に受け取れる上限を超えています";
                    case ErrorCode.Not_Found_Gift:
                        return "ギフトが見つかりません";
                    case ErrorCode.Item_Type_Not_Found:
                        return "存在しないアイテム種別です";
                    // Not_Found_Serial_Code and Invalid_Code return identical text, so the dialog
                    // reads the same for both codes.
                    case ErrorCode.Not_Found_Serial_Code:
                        return "無効なコードです";
                    case ErrorCode.Already_Used_Serial_Code:
                        return "既に使用されているシリアルコードです";
                    case ErrorCode.Invalid_Code:
                        return "無効なコードです";
                    case ErrorCode.Need_Application_Update:
                        return "アプリのアップデートが必要です";
                    case ErrorCode.Limited_Over_Event_Catfood:
                        return "期限切れのきゃっとふ〜どです";
                    case ErrorCode.Event_Already_Finish:
                        return "既にイベントは終了しています";
                    case ErrorCode.Limited_Over_Event_Bait:
                        return "イベントまたたびの期限が切れました";
                    case ErrorCode.Already_Input_Invite_Core:
                        return "招待コードは既に入力済みです";
                    case ErrorCode.Already_Review:
                        return "既にレビュー済みです";
                    // Unlisted codes break out here and reach the shared fallback return below.
                    default:
                        break;
                }
            }
            return "不明なエラーが発生しました";
        }

        /// <summary>
        /// Callback for the back-navigation helpers. It takes no arguments, so it never learns
        /// which button was pressed.
        /// </summary>
        public delegate void EventHandler();

        /// <summary>
        /// Shows the error with no callback, so the player stays in the current scene after closing
        /// the box.
        /// </summary>
        public static void defaultError(System.Exception e)
        {
            // The loading overlay is hidden before the box opens.
            UniqueComponent<NowLoading>.Instance.hide();
            UniqueComponent<MessageBox>.Instance.show(
                "エラー",
                getErrorMessage(e)
            );
        }

        /// <summary>
        /// Any button of the box leads back to the title, because the selection argument is
        /// ignored. The box shows the single OK button, since show is called with its yesno default
        /// of false.
        /// </summary>
        public static void defaultTitleBackError(System.Exception e, EventHandler handler = null)
        {
            UniqueComponent<NowLoading>.Instance.hide();
            UniqueComponent<MessageBox>.Instance.show(
                "エラー",
                getErrorMessage(e),
                selected => 
                {
                    // MessageBox calls this when its 0.5 s close animation ends. The title change
                    // is requested before handler runs, so handler sees that request already made.
                    SceneCoordinator.Instance.toTitleMenu();
                    if (handler != null)
                    {
                        handler();
                    }
                }
            );
        }

        /// <summary>
        /// Same flow as defaultTitleBackError, but dismissing the box leads to MainMenu through
        /// toMainMenu.
        /// </summary>
        public static void defaultMainMenuBackError(System.Exception e, EventHandler handler = null)
        {
            UniqueComponent<NowLoading>.Instance.hide();
            UniqueComponent<MessageBox>.Instance.show(
                "エラー",
                getErrorMessage(e),
                selected => 
                {
                    SceneCoordinator.Instance.toMainMenu();
                    if (handler != null)
                    {
                        handler();
                    }
                }
            );
        }
    }
}
