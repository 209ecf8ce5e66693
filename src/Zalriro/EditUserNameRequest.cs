/*
 * Builds the EditUserName call body, pairing the current session id with the requested new name;
 * the session id is read once, when the request is constructed.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
/// <summary>
/// ユーザー名を編集するリクエスト
/// </summary>
namespace Zalriro
{
	public class EditUserNameRequest : HttpRequest
	{
	    public EditUserNameRequest(string name)
	        : base(GameConfig.Game_Server_Url + "/EditUserName")
	    {
	        Body["SessionId"] = Velrono.Unity.Utils.UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable{
						{"Name", name},
					};

	    }

	}
}
