/*
 * Reads ReplacedName from a successful EditUserName reply, casting it to string as soon as the
 * response is built.
 */
using UnityEngine;
using Velrono.Unity.Network;
using Velrono.Extensions;
/// <summary>
/// ユーザー名を編集するレスポンス
/// </summary>
namespace Zalriro
{
	public class EditUserNameResponse : SuccessResponse
	{
	    public EditUserNameResponse(WWW www)
	        : base(www)
	    {
			ReplacedName = (string)Result["ReplacedName"];
	    }
		public string ReplacedName { get; set; }
	}
}
