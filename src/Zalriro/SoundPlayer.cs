/*
 * Plays menu sound effects by name through SoundManager.PlayCappedSFX in the "Menu" category. SFX
 * holds the clip names that buttons use. The loop and pitch settings are applied only when a
 * source comes back.
 */
using UnityEngine;

namespace Zalriro
{
	public class SoundPlayer
	{
		public class SFX
		{
			public const string Ok = "Button";
			public const string Cancel = "Cancel";
			public const string Select = "Cursor";
			public const string ShowMassage = "Tap";
		}
		static AudioSource playSFX (string name, string category, bool loop, float pitch = 1)
		{
			AudioSource sfx = SoundManager.PlayCappedSFX (name, category);
			// Unity's bool conversion is false for both null and destroyed objects.
			if (sfx) {
				sfx.loop = loop;
				sfx.pitch = pitch;
			}
			return sfx;
		}
		 
		static AudioSource playSFX (AudioClip audio, string category, bool loop)
		{
			AudioSource sfx = SoundManager.PlayCappedSFX (audio, category);
			if (sfx) {
				sfx.loop = loop;
			}
			return sfx;
		}

		public static AudioSource playMenuSFX (string name, bool loop = false)
		{
			return playSFX (name, "Menu", loop, 1);
		}
	}
}
