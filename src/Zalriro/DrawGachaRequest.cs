/*
 * Builds the body for a gacha draw posted to the game server's DrawGacha path: the current session
 * id plus the requested draw count, both read at construction.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
/// <summary>
/// リワードを引くガチャリクエスト
/// </summary>
namespace Zalriro
{
	public class DrawGachaRequest : HttpRequest
	{
	    public DrawGachaRequest(int drawCount)
	        : base(GameConfig.Game_Server_Url + "/DrawGacha")
	    {
	        Body["SessionId"] = Velrono.Unity.Utils.UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable{
						{"DrawCount", drawCount},
					};

	    }

	}
}
