using UnityEngine;
using UnityEngine.UI;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;

namespace Zalriro
{
	/// <summary>
	/// One cat of the stage's cat list: its name and picture, drawn black with the lock icon
	/// while the player has not met it yet.
	/// </summary>
	public class DictionaryCatNode : MyMonoBehaviour
	{
		[SerializeField] private Text Name = null;
		[SerializeField] private Image Cat = null;
		[SerializeField] private GameObject Lock = null;

		public void initializeForStageSelect(string catId)
		{
			bool isOwned = UniqueComponent<gv>.Instance.UserCats.ContainsKey(catId);

			CatInfoLoader.load(catId).Subscribe(info =>
			{
				Name.text = info.Name;
				Cat.sprite = info.Cat;
				Cat.color = isOwned ? Color.white : Color.black;
				Cat.gameObject.SetActive(true);
				Lock.SetActive(!isOwned);
			}).AddTo(this);
		}

		/// <summary>
		/// A slot with no cat behind it: a "?" in place of the name, no picture.
		/// </summary>
		public void initializeSecret()
		{
			Name.text = "?";
			Cat.gameObject.SetActive(false);
			Lock.SetActive(false);
		}
	}
}
