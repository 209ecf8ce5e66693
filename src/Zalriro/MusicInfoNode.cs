/*
 * Shows one MusicInfo as a clickable list node. create clones the node prefab under the parent,
 * resets its local position and assigns Info, which Start needs before it runs. Start then puts
 * the name in the label and passes Info to MusicSelect on each click.
 */
namespace Zalriro
{
	using Velrono.Unity.Utils;
	using UnityEngine;
	using UnityEngine.UI;
	using UniRx;

	/// <summary>
	/// MusicInfoNode.
	/// </summary>
	public class MusicInfoNode : Velrono.Unity.MyMonoBehaviour
	{
		[SerializeField]
		Text Name;

		/// <summary>
		/// Gets or sets the info.
		/// </summary>
		/// <value>The info.</value>
		MusicInfo Info
		{
			get; set;
		}

		/// <summary>
		/// 楽曲情報Nodeを作る
		/// </summary>
		/// <param name="info">MusicInfo.</param>
		public static void create(MusicInfo info, GameObject parent)
		{
			var _node = PrefabFactory.clone("Prefabs/MusicInfoNode", "MusicInfoNode", parent);
			_node.transform.localPosition = Vector3.zero;
			_node.GetComponent<MusicInfoNode>().Info = info;
		}

		void Start()
		{
			Name.text = Info.Name;
			GetComponent<Button>().OnClickAsObservable().Subscribe(
				_ => {UniqueComponent<MusicSelect>.Instance.changeSelectMusic(this.Info);}).AddTo(this);
		}
	}
}
