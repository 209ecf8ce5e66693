/*
 * Sends v1 to v5 to /BuyItem as ProductId, TransactionID, Payload, Signature and Platform inside
 * Data, next to the SessionId of gv read at construction.
 */
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;

namespace Zalriro
{
	public class BuyItemRequest : HttpRequest
    {
		public BuyItemRequest (string v1,string v2,string v3,string v4,int v5) : base(GameConfig.Game_Server_Url + "/BuyItem")
		{
			Body ["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body ["Data"] = new Hashtable
			{
				{"ProductId", v1},
				{"TransactionID", v2},
				{"Payload", v3},
				{"Signature", v4},
				{"Platform", v5},
			};
        }
    }
}
