/*
 * An asset naming a stage by id and display name.
 */
namespace Zalriro
{
	using UnityEngine;

	public class StageInfo : ScriptableObject
	{
		[SerializeField]
		public string Id;
		[SerializeField]
		public string Name;
	}
}
