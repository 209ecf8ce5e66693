/*
 * Builds the Login call body from the current session id, the given social platform id and the
 * SystemInfoExtensions hashtable; unlike the Launch body it carries no Unity version or platform
 * string.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
using Velrono.Unity.Extensions;
/// <summary>
/// ログインリクエスト
/// </summary>
namespace Zalriro
{
	public class LoginRequest : HttpRequest
	{
	    public LoginRequest(string socialPlatformId)
	        : base(GameConfig.Game_Server_Url + "/Login")
	    {
	        Body["SessionId"] = Velrono.Unity.Utils.UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable{
						{"SocialPlatformId", socialPlatformId},
						{"SystemInfo", SystemInfoExtensions.ToHashtable()},
					};

	    }

	}
}
