/*
 * An asset holding one cat's id, name, multiline description, rarity number and sprite.
 */
namespace Zalriro
{
	using UnityEngine;

	public class CatInfo : ScriptableObject
	{
		[SerializeField]
		public string Id;
		[SerializeField]
		public string Name;
		[SerializeField]
		[Multiline]
		public string Description;
		[SerializeField]
		public int Rare;
		[SerializeField]
		public Sprite Cat;
	};
}
