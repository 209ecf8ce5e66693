/*
 * Builds the request for the server's /BuyBait path: the session id plus a Data table whose BaitId
 * entry is the given rateId.
 */
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;

namespace Zalriro
{
	public class BuyBaitRequest : HttpRequest
    {
		public BuyBaitRequest (string rateId) : base(GameConfig.Game_Server_Url + "/BuyBait")
		{
			// Uses the SessionId of gv at construction time.
			Body ["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body ["Data"] = new Hashtable
			{
				{"BaitId", rateId},
			};
        }
    }
}
