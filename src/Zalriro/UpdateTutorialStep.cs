/*
 * Wraps the UpdateTutorialStep server call. The request carries only the session id and an empty
 * Data table. The response returns the resulting tutorial step and a list of gifts, and the gift
 * fields are cast only when read.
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
	public class UpdateTutorialStepRequest : HttpRequest
	{
		public UpdateTutorialStepRequest()
			:
		base(GameConfig.Game_Server_Url + "/UpdateTutorialStep")
		{
        	// The session id is read from the gv singleton when the request is built, so
        	// it must already be set by then.
        	Body["SessionId"] = UniqueComponent<gv>.Instance.SessionId;
			// Data is still sent as an empty Hashtable rather than left out, so the body keeps the
			// same two keys as the other requests.
			Body["Data"] = new Hashtable
			{
			};
		}
	}
	public class UpdateTutorialStepResponse : SuccessResponse
	{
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
			/// <summary>
			/// LimitDate, like GetDate, is parsed again from its string on every read.
			/// </summary>
			public System.DateTime LimitDate { get { return ((string)Data["LimitDate"]).ToDateTime(); } }
		}
		public UpdateTutorialStepResponse(WWW www) : base(www)
		{
			// TutorialStep is read before Gift. A failing cast in either one aborts the
			// constructor, so no partly filled response reaches the caller.
			TutorialStep = (int)(long)Result["TutorialStep"];
			Gift = Result.ToList(@"Gift").Select(x => new GiftParam{Data = (Dictionary<string,object>)x}).ToArray();
		}
		public int TutorialStep { get; set; }
		public GiftParam[] Gift { get; set; }
	}
}
