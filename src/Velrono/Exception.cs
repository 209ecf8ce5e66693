/*
 * Defines one exception type per error code as thin VelronoException subclasses, each fixing three
 * things in its base-constructor call: the ErrorCode, an ErrorLevel of High or Low, and a fixed
 * message text. Every type has the same two constructors: the parameterless one passes only the
 * fixed text, and the string one appends the caller's detail in square brackets. The first eleven
 * types, from network failure through asset bundle loading, use ErrorLevel.High, and the remaining
 * twenty-seven use ErrorLevel.Low. ExceptionFactory.create maps each of these codes back to its
 * type through the parameterless constructor, so a new type here also needs a case there.
 */
namespace Velrono
{
    /// <summary>
    /// Code Network_Connection_Failed at ErrorLevel.High; code, level and fixed text are set here,
    /// so a thrower only chooses whether to add detail.
    /// </summary>
    public class NetworkConnectionFailedException : VelronoException
    {
        public NetworkConnectionFailedException()
            : base(ErrorCode.Network_Connection_Failed, ErrorLevel.High, "ネットワークエラー")
        {
        }

        /// <summary>
        /// Appends the detail inside square brackets after the fixed text, e.g. message "timeout"
        /// gives the fixed text followed by "[timeout]"; a null message concatenates as empty and
        /// leaves "[]".
        /// </summary>
        public NetworkConnectionFailedException(string message)
            : base(ErrorCode.Network_Connection_Failed, ErrorLevel.High, "ネットワークエラー[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Internal_Server_Error at ErrorLevel.High; like every type in this file it declares
    /// nothing beyond its two constructors.
    /// </summary>
    public class InternalServerErrorException : VelronoException
    {
        public InternalServerErrorException()
            : base(ErrorCode.Internal_Server_Error, ErrorLevel.High, "サーバ内部エラー")
        {
        }

        public InternalServerErrorException(string message)
            : base(ErrorCode.Internal_Server_Error, ErrorLevel.High, "サーバ内部エラー[" + message + "]")
        {
        }
    }

    /// <summary>
    /// ErrorLevel.High, for ErrorCode.Invalid_Argument. This is a VelronoException, separate from
    /// System.ArgumentException.
    /// </summary>
    public class InvalidArgumentException : VelronoException
    {
        /// <summary>
        /// ExceptionFactory.create(ErrorCode.Invalid_Argument) uses this parameterless form, so
        /// factory-built instances carry only the fixed text.
        /// </summary>
        public InvalidArgumentException()
            : base(ErrorCode.Invalid_Argument, ErrorLevel.High, "パラメータ不正")
        {
        }

        public InvalidArgumentException(string message)
            : base(ErrorCode.Invalid_Argument, ErrorLevel.High, "パラメータ不正[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Parse_Failed at ErrorLevel.High; pass the offending detail through the string
    /// constructor to have it appended in brackets.
    /// </summary>
    public class ParseFailedException : VelronoException
    {
        public ParseFailedException()
            : base(ErrorCode.Parse_Failed, ErrorLevel.High, "パースエラー")
        {
        }

        public ParseFailedException(string message)
            : base(ErrorCode.Parse_Failed, ErrorLevel.High, "パースエラー[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Maintenance at ErrorLevel.High, the same level as every type declared before
    /// NotEnoughMoneyException.
    /// </summary>
    public class MaintenanceException : VelronoException
    {
        public MaintenanceException()
            : base(ErrorCode.Maintenance, ErrorLevel.High, "メンテンナンス")
        {
        }

        public MaintenanceException(string message)
            : base(ErrorCode.Maintenance, ErrorLevel.High, "メンテンナンス[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Version_Not_Supported at ErrorLevel.High; NeedApplicationUpdateException further down
    /// is a separate code at ErrorLevel.Low.
    /// </summary>
    public class VersionNotSupportedException : VelronoException
    {
        public VersionNotSupportedException()
            : base(ErrorCode.Version_Not_Supported, ErrorLevel.High, "未対応のバージョン")
        {
        }

        public VersionNotSupportedException(string message)
            : base(ErrorCode.Version_Not_Supported, ErrorLevel.High, "未対応のバージョン[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Access_Denied at ErrorLevel.High; both constructors keep code and level identical and
    /// differ only in the message.
    /// </summary>
    public class AccessDeniedException : VelronoException
    {
        public AccessDeniedException()
            : base(ErrorCode.Access_Denied, ErrorLevel.High, "アクセス権がありません")
        {
        }

        public AccessDeniedException(string message)
            : base(ErrorCode.Access_Denied, ErrorLevel.High, "アクセス権がありません[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Authentication_Failed at ErrorLevel.High, kept apart from Access_Denied so each maps to
    /// its own type in ExceptionFactory.
    /// </summary>
    public class AuthenticationFailedException : VelronoException
    {
        public AuthenticationFailedException()
            : base(ErrorCode.Authentication_Failed, ErrorLevel.High, "認証エラー")
        {
        }

        public AuthenticationFailedException(string message)
            : base(ErrorCode.Authentication_Failed, ErrorLevel.High, "認証エラー[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Account_Lock at ErrorLevel.High; a catch on VelronoException also receives it, since
    /// every type here derives from that base.
    /// </summary>
    public class AccountLockException : VelronoException
    {
        public AccountLockException()
            : base(ErrorCode.Account_Lock, ErrorLevel.High, "アカウントがロックされている")
        {
        }

        public AccountLockException(string message)
            : base(ErrorCode.Account_Lock, ErrorLevel.High, "アカウントがロックされている[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Session_Timeout at ErrorLevel.High; any detail string is placed after the fixed text,
    /// never before it.
    /// </summary>
    public class SessionTimeoutException : VelronoException
    {
        public SessionTimeoutException()
            : base(ErrorCode.Session_Timeout, ErrorLevel.High, "セッションが切れている")
        {
        }

        public SessionTimeoutException(string message)
            : base(ErrorCode.Session_Timeout, ErrorLevel.High, "セッションが切れている[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code AssetBundle_Load_Failed, the last ErrorLevel.High type; NotModifiedAssetBundleException
    /// below is a separate code at ErrorLevel.Low.
    /// </summary>
    public class AssetBundleLoadFailedException : VelronoException
    {
        public AssetBundleLoadFailedException()
            : base(ErrorCode.AssetBundle_Load_Failed, ErrorLevel.High, "アセットバンドルの読み込みに失敗した")
        {
        }

        public AssetBundleLoadFailedException(string message)
            : base(ErrorCode.AssetBundle_Load_Failed, ErrorLevel.High, "アセットバンドルの読み込みに失敗した[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Not_Enough_Money, the first ErrorLevel.Low type; every type from here to the end of the
    /// file passes ErrorLevel.Low.
    /// </summary>
    public class NotEnoughMoneyException : VelronoException
    {
        public NotEnoughMoneyException()
            : base(ErrorCode.Not_Enough_Money, ErrorLevel.Low, "お金が足りない")
        {
        }

        public NotEnoughMoneyException(string message)
            : base(ErrorCode.Not_Enough_Money, ErrorLevel.Low, "お金が足りない[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code User_Not_Found at ErrorLevel.Low, unlike the authentication and access types above,
    /// which use High.
    /// </summary>
    public class UserNotFoundException : VelronoException
    {
        public UserNotFoundException()
            : base(ErrorCode.User_Not_Found, ErrorLevel.Low, "ユーザが存在しない")
        {
        }

        public UserNotFoundException(string message)
            : base(ErrorCode.User_Not_Found, ErrorLevel.Low, "ユーザが存在しない[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Payment_Failed at ErrorLevel.Low, the first of four Payment_ codes, all at the same
    /// level.
    /// </summary>
    public class PaymentFailedException : VelronoException
    {
        public PaymentFailedException()
            : base(ErrorCode.Payment_Failed, ErrorLevel.Low, "支払いに失敗しました")
        {
        }

        public PaymentFailedException(string message)
            : base(ErrorCode.Payment_Failed, ErrorLevel.Low, "支払いに失敗しました[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Payment_Cancelled at ErrorLevel.Low; a separate code from Payment_Failed, so each maps
    /// to its own type.
    /// </summary>
    public class PaymentCancelledException : VelronoException
    {
        public PaymentCancelledException()
            : base(ErrorCode.Payment_Cancelled, ErrorLevel.Low, "支払いがキャンセルされました")
        {
        }

        public PaymentCancelledException(string message)
            : base(ErrorCode.Payment_Cancelled, ErrorLevel.Low, "支払いがキャンセルされました[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Payment_Not_Finished at ErrorLevel.Low; as with every type, any bracketed detail
    /// follows its fixed text.
    /// </summary>
    public class PaymentNotFinishedException : VelronoException
    {
        public PaymentNotFinishedException()
            : base(ErrorCode.Payment_Not_Finished, ErrorLevel.Low, "支払いは完了していますが、購入処理が完了していません")
        {
        }

        public PaymentNotFinishedException(string message)
            : base(ErrorCode.Payment_Not_Finished, ErrorLevel.Low, "支払いは完了していますが、購入処理が完了していません[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Not_Modified_Asset_Bundle at ErrorLevel.Low, not High like
    /// AssetBundleLoadFailedException.
    /// </summary>
    public class NotModifiedAssetBundleException : VelronoException
    {
        public NotModifiedAssetBundleException()
            : base(ErrorCode.Not_Modified_Asset_Bundle, ErrorLevel.Low, "アセットバンドルの更新はありません")
        {
        }

        public NotModifiedAssetBundleException(string message)
            : base(ErrorCode.Not_Modified_Asset_Bundle, ErrorLevel.Low, "アセットバンドルの更新はありません[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Number_Of_Characters_Is_Too_Long at ErrorLevel.Low; the string constructor can carry
    /// the rejected value in brackets.
    /// </summary>
    public class NumberOfCharactersIsTooLongException : VelronoException
    {
        public NumberOfCharactersIsTooLongException()
            : base(ErrorCode.Number_Of_Characters_Is_Too_Long, ErrorLevel.Low, "文字数オーバー")
        {
        }

        public NumberOfCharactersIsTooLongException(string message)
            : base(ErrorCode.Number_Of_Characters_Is_Too_Long, ErrorLevel.Low, "文字数オーバー[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Ng_Word_Included at ErrorLevel.Low; separate from the length code above, so the two
    /// input checks raise different types.
    /// </summary>
    public class NgWordIncludedException : VelronoException
    {
        public NgWordIncludedException()
            : base(ErrorCode.Ng_Word_Included, ErrorLevel.Low, "NGワードが含まれています")
        {
        }

        public NgWordIncludedException(string message)
            : base(ErrorCode.Ng_Word_Included, ErrorLevel.Low, "NGワードが含まれています[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Not_Enough_Stamina at ErrorLevel.Low; EnoughStaminaException, declared further down at
    /// the same level, has its own code.
    /// </summary>
    public class NotEnoughStaminaException : VelronoException
    {
        public NotEnoughStaminaException()
            : base(ErrorCode.Not_Enough_Stamina, ErrorLevel.Low, "スタミナが不足している")
        {
        }

        public NotEnoughStaminaException(string message)
            : base(ErrorCode.Not_Enough_Stamina, ErrorLevel.Low, "スタミナが不足している[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Not_Enough_Bait at ErrorLevel.Low, one of the Not_Enough_ codes that all share this
    /// level.
    /// </summary>
    public class NotEnoughBaitException : VelronoException
    {
        public NotEnoughBaitException()
            : base(ErrorCode.Not_Enough_Bait, ErrorLevel.Low, "エサが不足している")
        {
        }

        public NotEnoughBaitException(string message)
            : base(ErrorCode.Not_Enough_Bait, ErrorLevel.Low, "エサが不足している[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Not_Enough_CatFood at ErrorLevel.Low; it is spelled CatFood here but Catfood in the
    /// event type further down, and each must be used exactly as spelled.
    /// </summary>
    public class NotEnoughCatFoodException : VelronoException
    {
        public NotEnoughCatFoodException()
            : base(ErrorCode.Not_Enough_CatFood, ErrorLevel.Low, "ねこかんが不足している")
        {
        }

        public NotEnoughCatFoodException(string message)
            : base(ErrorCode.Not_Enough_CatFood, ErrorLevel.Low, "ねこかんが不足している[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Already_Release_Cat at ErrorLevel.Low; ExceptionFactory builds it without detail.
    /// </summary>
    public class AlreadyReleaseCatException : VelronoException
    {
        public AlreadyReleaseCatException()
            : base(ErrorCode.Already_Release_Cat, ErrorLevel.Low, "既にネコが開放されています")
        {
        }

        public AlreadyReleaseCatException(string message)
            : base(ErrorCode.Already_Release_Cat, ErrorLevel.Low, "既にネコが開放されています[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Payment_Already_Received at ErrorLevel.Low, the fourth Payment_ code.
    /// </summary>
    public class PaymentAlreadyReceivedException : VelronoException
    {
        public PaymentAlreadyReceivedException()
            : base(ErrorCode.Payment_Already_Received, ErrorLevel.Low, "既に付与済みの購入情報です")
        {
        }

        public PaymentAlreadyReceivedException(string message)
            : base(ErrorCode.Payment_Already_Received, ErrorLevel.Low, "既に付与済みの購入情報です[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Enough_Stamina at ErrorLevel.Low, the counterpart of Not_Enough_Stamina with its own
    /// code and type.
    /// </summary>
    public class EnoughStaminaException : VelronoException
    {
        public EnoughStaminaException()
            : base(ErrorCode.Enough_Stamina, ErrorLevel.Low, "スタミナは足りています")
        {
        }

        public EnoughStaminaException(string message)
            : base(ErrorCode.Enough_Stamina, ErrorLevel.Low, "スタミナは足りています[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Limited_Over_Receive_Count at ErrorLevel.Low, the first of four Limited_Over_ codes.
    /// </summary>
    public class LimitedOverReceiveCountException : VelronoException
    {
        public LimitedOverReceiveCountException()
            : base(ErrorCode.Limited_Over_Receive_Count, ErrorLevel.Low, "一度に受け取れる上限を超えています")
        {
        }

        public LimitedOverReceiveCountException(string message)
            : base(ErrorCode.Limited_Over_Receive_Count, ErrorLevel.Low, "一度に受け取れる上限を超えています[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Not_Found_Gift at ErrorLevel.Low, distinct from Limited_Over_Gift that follows.
    /// </summary>
    public class NotFoundGiftException : VelronoException
    {
        public NotFoundGiftException()
            : base(ErrorCode.Not_Found_Gift, ErrorLevel.Low, "ギフトが見つかりません")
        {
        }

        public NotFoundGiftException(string message)
            : base(ErrorCode.Not_Found_Gift, ErrorLevel.Low, "ギフトが見つかりません[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Limited_Over_Gift at ErrorLevel.Low, another of the Limited_Over_ codes.
    /// </summary>
    public class LimitedOverGiftException : VelronoException
    {
        public LimitedOverGiftException()
            : base(ErrorCode.Limited_Over_Gift, ErrorLevel.Low, "期限切れのギフトです")
        {
        }

        public LimitedOverGiftException(string message)
            : base(ErrorCode.Limited_Over_Gift, ErrorLevel.Low, "期限切れのギフトです[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Item_Type_Not_Found at ErrorLevel.Low; detail such as the rejected type can be passed
    /// to the string constructor.
    /// </summary>
    public class ItemTypeNotFoundException : VelronoException
    {
        public ItemTypeNotFoundException()
            : base(ErrorCode.Item_Type_Not_Found, ErrorLevel.Low, "存在しないアイテム種別です")
        {
        }

        public ItemTypeNotFoundException(string message)
            : base(ErrorCode.Item_Type_Not_Found, ErrorLevel.Low, "存在しないアイテム種別です[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Not_Found_Serial_Code at ErrorLevel.Low, one of two serial-code types along with
    /// Already_Used_Serial_Code.
    /// </summary>
    public class NotFoundSerialCodeException : VelronoException
    {
        public NotFoundSerialCodeException()
            : base(ErrorCode.Not_Found_Serial_Code, ErrorLevel.Low, "シリアルコードが見つかりません")
        {
        }

        public NotFoundSerialCodeException(string message)
            : base(ErrorCode.Not_Found_Serial_Code, ErrorLevel.Low, "シリアルコードが見つかりません[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Already_Used_Serial_Code at ErrorLevel.Low; kept separate from Not_Found_Serial_Code so
    /// callers can tell the cases apart by type.
    /// </summary>
    public class AlreadyUsedSerialCodeException : VelronoException
    {
        public AlreadyUsedSerialCodeException()
            : base(ErrorCode.Already_Used_Serial_Code, ErrorLevel.Low, "既に使用されているシリアルコードです")
        {
        }

        public AlreadyUsedSerialCodeException(string message)
            : base(ErrorCode.Already_Used_Serial_Code, ErrorLevel.Low, "既に使用されているシリアルコードです[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Invalid_Code at ErrorLevel.Low, while InvalidArgumentException uses High.
    /// </summary>
    public class InvalidCodeException : VelronoException
    {
        public InvalidCodeException()
            : base(ErrorCode.Invalid_Code, ErrorLevel.Low, "無効なコードです")
        {
        }

        public InvalidCodeException(string message)
            : base(ErrorCode.Invalid_Code, ErrorLevel.Low, "無効なコードです[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Need_Application_Update at ErrorLevel.Low, while Version_Not_Supported near the top
    /// uses High.
    /// </summary>
    public class NeedApplicationUpdateException : VelronoException
    {
        public NeedApplicationUpdateException()
            : base(ErrorCode.Need_Application_Update, ErrorLevel.Low, "アプリのアップデートが必要です")
        {
        }

        public NeedApplicationUpdateException(string message)
            : base(ErrorCode.Need_Application_Update, ErrorLevel.Low, "アプリのアップデートが必要です[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Limited_Over_Event_Bait at ErrorLevel.Low, the third Limited_Over_ code.
    /// </summary>
    public class LimitedOverEventBaitException : VelronoException
    {
        public LimitedOverEventBaitException()
            : base(ErrorCode.Limited_Over_Event_Bait, ErrorLevel.Low, "イベントまたたびの使用期限切れです")
        {
        }

        public LimitedOverEventBaitException(string message)
            : base(ErrorCode.Limited_Over_Event_Bait, ErrorLevel.Low, "イベントまたたびの使用期限切れです[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Event_Already_Finish at ErrorLevel.Low; the class and code names keep the same wording.
    /// </summary>
    public class EventAlreadyFinishException : VelronoException
    {
        public EventAlreadyFinishException()
            : base(ErrorCode.Event_Already_Finish, ErrorLevel.Low, "イベントは既に終了しています")
        {
        }

        public EventAlreadyFinishException(string message)
            : base(ErrorCode.Event_Already_Finish, ErrorLevel.Low, "イベントは既に終了しています[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Limited_Over_Event_Catfood at ErrorLevel.Low; spelled Catfood, not the CatFood of
    /// Not_Enough_CatFood.
    /// </summary>
    public class LimitedOverEventCatfoodException : VelronoException
    {
        public LimitedOverEventCatfoodException()
            : base(ErrorCode.Limited_Over_Event_Catfood, ErrorLevel.Low, "期限切れのイベント限定きゃとふ～どです")
        {
        }

        public LimitedOverEventCatfoodException(string message)
            : base(ErrorCode.Limited_Over_Event_Catfood, ErrorLevel.Low, "期限切れのイベント限定きゃとふ～どです[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Already_Input_Invite_Core at ErrorLevel.Low; ExceptionFactory refers to this class
    /// name, so a rename must change both places.
    /// </summary>
    public class AlreadyInputInviteCoreException : VelronoException
    {
        public AlreadyInputInviteCoreException()
            : base(ErrorCode.Already_Input_Invite_Core, ErrorLevel.Low, "既に招待コードを入力済みです")
        {
        }

        public AlreadyInputInviteCoreException(string message)
            : base(ErrorCode.Already_Input_Invite_Core, ErrorLevel.Low, "既に招待コードを入力済みです[" + message + "]")
        {
        }
    }

    /// <summary>
    /// Code Already_Review at ErrorLevel.Low, the last type; its factory case is also the last one.
    /// </summary>
    public class AlreadyReviewException : VelronoException
    {
        public AlreadyReviewException()
            : base(ErrorCode.Already_Review, ErrorLevel.Low, "既にレビューを行っています")
        {
        }

        public AlreadyReviewException(string message)
            : base(ErrorCode.Already_Review, ErrorLevel.Low, "既にレビューを行っています[" + message + "]")
        {
        }
    }
}
