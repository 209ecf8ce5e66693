/*
 * Maps an ErrorCode to a newly built exception of the matching VelronoException subclass. It is a
 * single static switch with one case per type in Exception.cs, thirty-eight in all, and each case
 * calls the parameterless constructor. Callers get a fresh object on every call and must handle
 * null, which comes back for any code without a case.
 */
namespace Velrono
{
    /// <summary>
    /// Holds no state; create is static, so no instance is needed.
    /// </summary>
    public class ExceptionFactory
    {
        /// <summary>
        /// Returns the exception rather than throwing it, so the caller decides whether to throw;
        /// because parameterless constructors are used, each message is the type's fixed text with
        /// no bracketed detail.
        /// </summary>
        public static VelronoException create(ErrorCode code)
        {
            switch (code)
            {
            // Written first, but C# picks a switch case by value regardless of order, so this only
            // catches codes without a case below; those yield null, and a caller that throws the
            // result gets a NullReferenceException instead.
            default:
                return null;
            // Cases follow the declaration order in Exception.cs, which keeps a missing mapping
            // easy to spot when a type is added.
            case ErrorCode.Network_Connection_Failed:
                return new NetworkConnectionFailedException();
            case ErrorCode.Internal_Server_Error:
                return new InternalServerErrorException();
            case ErrorCode.Invalid_Argument:
                return new InvalidArgumentException();
            case ErrorCode.Parse_Failed:
                return new ParseFailedException();
            case ErrorCode.Maintenance:
                return new MaintenanceException();
            case ErrorCode.Version_Not_Supported:
                return new VersionNotSupportedException();
            case ErrorCode.Access_Denied:
                return new AccessDeniedException();
            case ErrorCode.Authentication_Failed:
                return new AuthenticationFailedException();
            case ErrorCode.Account_Lock:
                return new AccountLockException();
            case ErrorCode.Session_Timeout:
                return new SessionTimeoutException();
            case ErrorCode.AssetBundle_Load_Failed:
                return new AssetBundleLoadFailedException();
            // From here every case builds an ErrorLevel.Low type; the cases above build
            // ErrorLevel.High types.
            case ErrorCode.Not_Enough_Money:
                return new NotEnoughMoneyException();
            case ErrorCode.User_Not_Found:
                return new UserNotFoundException();
            case ErrorCode.Payment_Failed:
                return new PaymentFailedException();
            case ErrorCode.Payment_Cancelled:
                return new PaymentCancelledException();
            case ErrorCode.Payment_Not_Finished:
                return new PaymentNotFinishedException();
            case ErrorCode.Not_Modified_Asset_Bundle:
                return new NotModifiedAssetBundleException();
            case ErrorCode.Number_Of_Characters_Is_Too_Long:
                return new NumberOfCharactersIsTooLongException();
            case ErrorCode.Ng_Word_Included:
                return new NgWordIncludedException();
            case ErrorCode.Not_Enough_Stamina:
                return new NotEnoughStaminaException();
            case ErrorCode.Not_Enough_Bait:
                return new NotEnoughBaitException();
            case ErrorCode.Not_Enough_CatFood:
                return new NotEnoughCatFoodException();
            case ErrorCode.Already_Release_Cat:
                return new AlreadyReleaseCatException();
            case ErrorCode.Payment_Already_Received:
                return new PaymentAlreadyReceivedException();
            case ErrorCode.Enough_Stamina:
                return new EnoughStaminaException();
            case ErrorCode.Limited_Over_Receive_Count:
                return new LimitedOverReceiveCountException();
            case ErrorCode.Not_Found_Gift:
                return new NotFoundGiftException();
            case ErrorCode.Limited_Over_Gift:
                return new LimitedOverGiftException();
            case ErrorCode.Item_Type_Not_Found:
                return new ItemTypeNotFoundException();
            case ErrorCode.Not_Found_Serial_Code:
                return new NotFoundSerialCodeException();
            case ErrorCode.Already_Used_Serial_Code:
                return new AlreadyUsedSerialCodeException();
            case ErrorCode.Invalid_Code:
                return new InvalidCodeException();
            case ErrorCode.Need_Application_Update:
                return new NeedApplicationUpdateException();
            case ErrorCode.Limited_Over_Event_Bait:
                return new LimitedOverEventBaitException();
            case ErrorCode.Event_Already_Finish:
                return new EventAlreadyFinishException();
            case ErrorCode.Limited_Over_Event_Catfood:
                return new LimitedOverEventCatfoodException();
            case ErrorCode.Already_Input_Invite_Core:
                return new AlreadyInputInviteCoreException();
            // Last mapped code; a new ErrorCode needs a case here too, or create returns null for
            // it.
            case ErrorCode.Already_Review:
                return new AlreadyReviewException();
            }
        }
    }
}
