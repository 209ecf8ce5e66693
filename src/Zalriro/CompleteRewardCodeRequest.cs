/*
 * Submits inputCode under Data to /CompleteRewardCode, together with the SessionId read from gv at
 * construction.
 */
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;

namespace Zalriro
{
	public class CompleteRewardCodeRequest : HttpRequest
    {
		public CompleteRewardCodeRequest (string inputCode) : base(GameConfig.Game_Server_Url + "/CompleteRewardCode")
		{
			Body ["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body ["Data"] = new Hashtable
			{
				{"InputCode", inputCode},
			};
        }
    }
}
