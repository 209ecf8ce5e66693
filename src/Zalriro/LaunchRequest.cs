/*
 * Builds the Launch call body with the session id, the caller's Unity version and platform
 * strings, and the Hashtable returned by SystemInfoExtensions.ToHashtable, all gathered at
 * construction time.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
using Velrono.Unity.Extensions;
/// <summary>
/// ゲーム起動リクエスト
/// </summary>
namespace Zalriro
{
	public class LaunchRequest : HttpRequest
	{
	    public LaunchRequest(string unityVersion, string platform)
	        : base(GameConfig.Game_Server_Url + "/Launch")
	    {
	        Body["SessionId"] = Velrono.Unity.Utils.UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable{
						{"UnityVersion", unityVersion},
						{"SystemInfo", SystemInfoExtensions.ToHashtable()},
						{"Platform", platform},
					};

	    }

	}
}
