/*
 * Wraps a Launch reply; the constructor only hands the WWW to SuccessResponse and reads no fields
 * itself.
 */
using UnityEngine;
using Velrono.Unity.Network;
using Velrono.Extensions;
/// <summary>
/// ゲーム起動レスポンス
/// </summary>
namespace Zalriro
{
	public class LaunchResponse : SuccessResponse
	{
	    public LaunchResponse(WWW www)
	        : base(www)
	    {
	    }
	}
}
