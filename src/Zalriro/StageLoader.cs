/*
 * Loads a stage's background sprite or its StageInfo asynchronously, both from the stage's own
 * folder under a shared base path.
 */
using System;
using Zalriro.Helper;
using UniRx;
using UnityEngine;

namespace Zalriro
{
	public class StageLoader
	{
		public static IObservable<Sprite> load(string id)
		{
            return EtcHelper.LoadResourceAsync<Sprite>("Assets/ST001/" + id + "/Background");
		}

		public static IObservable<StageInfo> loadInfo(string id)
		{
            return EtcHelper.LoadResourceAsync<StageInfo>("Assets/ST001/" + id + "/StageInfo");
		}
	}
}
