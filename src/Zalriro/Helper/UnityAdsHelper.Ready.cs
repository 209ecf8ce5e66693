using UnityEngine.Advertisements;

namespace Zalriro.Helper
{
	public partial class UnityAdsHelper
	{
		/// <summary>
		/// True when Unity Ads has an ad ready for zone; a null zone asks about the default
		/// placement.
		/// </summary>
		static bool isReady (string zone)
		{
			return Advertisement.IsReady (zone);
		}
	}
}
