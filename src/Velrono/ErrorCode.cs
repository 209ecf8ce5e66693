/*
 * Numbers the result codes that the client and the server pass as plain ints. Only SUCCEED has an
 * explicit value, so every other member's number is its position in the list, counting on from 0.
 * Moving, deleting or inserting a member therefore changes the meaning of every code number that
 * follows it.
 */
namespace Velrono
{
    /// <summary>
    /// Result codes shared by the client and the server; SUCCEED is 0, the rest follow ExceptionFactory's order.
    /// </summary>
    public enum ErrorCode : int
    {
        SUCCEED = 0,
        /// <summary>
        /// This is implicitly 1, and each member below is one more than the one above it. For
        /// example, Invalid_Argument is 3, Session_Timeout is 10 and Need_Application_Update is 33.
        /// </summary>
        Network_Connection_Failed,
        Internal_Server_Error,
        Invalid_Argument,
        Parse_Failed,
        Maintenance,
        Version_Not_Supported,
        Access_Denied,
        Authentication_Failed,
        Account_Lock,
        Session_Timeout,
        AssetBundle_Load_Failed,
        Not_Enough_Money,
        User_Not_Found,
        Payment_Failed,
        Payment_Cancelled,
        Payment_Not_Finished,
        Not_Modified_Asset_Bundle,
        Number_Of_Characters_Is_Too_Long,
        Ng_Word_Included,
        Not_Enough_Stamina,
        Not_Enough_Bait,
        Not_Enough_CatFood,
        Already_Release_Cat,
        Payment_Already_Received,
        Enough_Stamina,
        Limited_Over_Receive_Count,
        Not_Found_Gift,
        Limited_Over_Gift,
        Item_Type_Not_Found,
        Not_Found_Serial_Code,
        Already_Used_Serial_Code,
        Invalid_Code,
        Need_Application_Update,
        Limited_Over_Event_Bait,
        Event_Already_Finish,
        Limited_Over_Event_Catfood,
        Already_Input_Invite_Core,
        /// <summary>
        /// The last member, 38. A new code added below it keeps every existing number, while a code
        /// inserted anywhere above it shifts all the codes that follow.
        /// </summary>
        Already_Review,
    }
}
