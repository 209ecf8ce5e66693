/*
 * Turns a button's clicks into an observable that plays a named menu sound effect on each click
 * before subscribers see the click.
 */
using System;
using UnityEngine.UI;
using Zalriro;

namespace UniRx
{
	public static class UniRxExtensions
	{
		public static IObservable<Unit> onClickAndSoundPlayAsObservable(this Button button,string name = SoundPlayer.SFX.Ok)
		{
			return button.OnClickAsObservable()
			             .Do(_ =>
			                 {
				                 var sfx = SoundPlayer.playMenuSFX(name, false);
				                 // When no sound object comes back, nothing plays, but the click
				                 // still passes on.
				                 if (sfx != null)
				                 {
					                 sfx.Play();
				                 }
			                 });
		}
	}
}
