/*
 * Wraps the SendReviewIntention server call. It posts the session id and a single true/false flag,
 * then reads back a list of gifts as lazily cast GiftParam wrappers.
 */
using UnityEngine;
using System.Collections;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
using System.Collections.Generic;
using Velrono.Extensions;
using System.Linq;

namespace Zalriro
{
	public class SendReviewIntentionRequest : HttpRequest
	{
		public SendReviewIntentionRequest(bool isWriteIntention)
			:
		base(GameConfig.Game_Server_Url + "/SendReviewIntention")
		{
        	// The session id is read from the gv singleton when this request is constructed, not
        	// when it is sent.
        	Body["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			Body["Data"] = new Hashtable
			{
				{"IsWriteIntention", isWriteIntention},
			};
		}
	}
	public class SendReviewIntentionResponse : SuccessResponse
	{
		/// <summary>
		/// This GiftParam has the same shape as the gift wrappers in other responses, but it is its
		/// own nested type, so instances are not interchangeable with
		/// ReceiveGiftResponse.GiftParam.
		/// </summary>
		public class GiftParam
		{
			public GiftParam() { }
			public Dictionary<string, object> Data { private get; set; }
			public long Id { get { return (long)Data["Id"]; } }
			public string CatId { get { return (string)Data["CatId"]; } }
			public string Name { get { return (string)Data["Name"]; } }
			public int Count { get { return (int)(long)Data["Count"]; } }
			public int Type { get { return (int)(long)Data["Type"]; } }
			public string Reason { get { return (string)Data["Reason"]; } }
			public string SenderName { get { return (string)Data["SenderName"]; } }
			public System.DateTime GetDate { get { return ((string)Data["GetDate"]).ToDateTime(); } }
			public System.DateTime LimitDate { get { return ((string)Data["LimitDate"]).ToDateTime(); } }
		}
		public SendReviewIntentionResponse(WWW www) : base(www)
		{
			// Each element is cast to a dictionary while ToArray runs, so a non-dictionary entry
			// throws here.
			Gift = Result.ToList(@"Gift").Select(x => new GiftParam{Data = (Dictionary<string,object>)x}).ToArray();
		}
		public GiftParam[] Gift { get; set; }
	}
}
