/*
 * Displays one cat slot: its picture, a count and rarity art. initialize draws cats the player
 * owns in full colour with their rarity and unowned ones as a black silhouette, while setCatInfo
 * always draws the cat as owned. Cat data loads asynchronously through CatInfoLoader, and the
 * sprites are set when it arrives. reset returns the slot to an empty state, and openDictionary
 * reveals a cat with a fade.
 */
using UnityEngine;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

namespace Zalriro
{
	public class ResultCatNode : MyMonoBehaviour
	{
		[SerializeField] private Image Cat = null;
		[SerializeField] private Text Count = null;
		[SerializeField] private Image Rarity = null;
		[SerializeField] private Image RarityDecoration = null;
		[SerializeField] private Image RaritySymbol = null;
		[SerializeField] private Image RarityFrame = null;
		[SerializeField] private GameObject Lock = null;

		[SerializeField] private Sprite[] RarityObjs = null;
		[SerializeField] private Sprite[] RarityDecorations = null;
		[SerializeField] private Sprite[] RaritySymbols = null;
		[SerializeField] private Sprite[] RarityFrames = null;
		[SerializeField] private Sprite DefaultFrame = null;

		public void initialize(Dictionary<string, int> userCats, string catId, int catCount)
		{
			Cat.gameObject.SetActive(true);
			Rarity.gameObject.SetActive(false);
			RarityDecoration.gameObject.SetActive(false);
			RaritySymbol.gameObject.SetActive(false);

			// Shown as "x3"; hidden when the count is zero or less.
			Count.text = "x" + catCount;
			Count.gameObject.SetActive(catCount > 0);

			CatInfoLoader.load(catId).Subscribe(info =>
				{
					Cat.sprite = info.Cat;

					// Ownership is decided by the loaded cat's Id being a key in userCats.
					if (userCats.ContainsKey(info.Id))
					{
						Cat.color = Color.white;

						// The rarity arrays are indexed by Rare - 1, so rarity 1 uses element 0; a
						// null decoration or symbol entry hides that image.
						Rarity.sprite = RarityObjs[info.Rare - 1];
						Rarity.gameObject.SetActive(true);

						RarityFrame.sprite = RarityFrames[info.Rare - 1];

						Sprite decorationSprite = RarityDecorations[info.Rare - 1];
						RarityDecoration.gameObject.SetActive(decorationSprite != null);
						RarityDecoration.sprite = decorationSprite;

						Sprite symbolSprite = RaritySymbols[info.Rare - 1];
						RaritySymbol.gameObject.SetActive(symbolSprite != null);
						RaritySymbol.sprite = symbolSprite;
					}
					else
					{
						Cat.color = Color.black;
					}
				}).AddTo(this);
		}

		public void setCatInfo(string catId)
		{
            Cat.gameObject.SetActive(true);
            Rarity.gameObject.SetActive(true);
			RarityDecoration.gameObject.SetActive(false);
			RaritySymbol.gameObject.SetActive(false);

			CatInfoLoader.load(catId).Subscribe(info =>
				{
					Cat.sprite = info.Cat;
                    Cat.color = Color.white;

					Rarity.sprite = RarityObjs[info.Rare - 1];

					RarityFrame.sprite = RarityFrames[info.Rare - 1];

					Sprite decorationSprite = RarityDecorations[info.Rare - 1];
					RarityDecoration.gameObject.SetActive(decorationSprite != null);
					RarityDecoration.sprite = decorationSprite;

					Sprite symbolSprite = RaritySymbols[info.Rare - 1];
					RaritySymbol.gameObject.SetActive(symbolSprite != null);
					RaritySymbol.sprite = symbolSprite;
				}).AddTo(this);
		}

		public void reset()
		{
            Count.text = "0";
			Count.gameObject.SetActive(false);
            Rarity.gameObject.SetActive(false);

			RarityDecoration.gameObject.SetActive(false);
			RaritySymbol.gameObject.SetActive(false);

			// Restores the default frame, since the rarity calls replace it.
			RarityFrame.sprite = DefaultFrame;

            Cat.gameObject.SetActive(false);
		}

		public void setLockIcon(bool isLock)
		{
			Lock.SetActive(isLock);
		}

		public void openDictionary()
		{
            Lock.gameObject.SetActive(false);
            Cat.gameObject.SetActive(true);
            // iTween calls OnUpdateColor by name on this object at each step, fading the cat from
            // black to white over 0.5 seconds, so that method must keep its name and Color
            // parameter.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", Color.black, "to", Color.white, "delay", 0, "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "OnUpdateColor"));
		}

        private void OnUpdateColor(Color color)
        {
            Cat.color = color;
        }
    }
}
