using UnityEngine;

namespace Zalriro
{
	/// <summary>
	/// Hands a cat the point it walks to and waits at.
	/// </summary>
	public interface IWaitPointProvider
	{
		GameObject getWaitPoint();
	}
}
