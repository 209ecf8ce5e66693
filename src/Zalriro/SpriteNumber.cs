/*
 * Draws an integer with digit images, ones digit in Digit[0], and hides the higher digits it
 * doesn't need.
 */
using Velrono.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
	public class SpriteNumber : SpriteNumberBase
	{
		void zero()
		{
			Digit[0].sprite = Numbers[0];
			for (var i = 1; i < Digit.Length; ++i)
				Digit[i].gameObject.SetActive(false);
		}

		protected override void updateValue(int value)
		{
			if (value == 0)
			{
				zero();
				return;
			}

			foreach (var dig in Digit)
			{
				if (value != 0)
                {
					// Each pass takes the lowest decimal digit; e.g. 305 sets Digit[0]=5,
					// Digit[1]=0, Digit[2]=3, then hides the rest.
					dig.sprite = Numbers[value % 10];
					dig.gameObject.SetActive(true);
				}
				else
                {
					dig.gameObject.SetActive(false);
				}

				value /= 10;
			}
		}
	}
}
