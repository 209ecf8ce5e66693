/*
 * Describes what releases a cat: a condition kind, a numeric or string parameter, and a required
 * value.
 */
namespace Zalriro
{
	using UnityEngine;

	public class CatReleaseCondition : ScriptableObject
	{
		public enum ConditionType
		{
			None,
			Count,
			Rare,
			Specified,
		}

		public string CatId { get; set; }

		public ConditionType Condition { get; set; }
		public int ConditionValue { get; set; }
		public string ConditionStringValue { get; set; }
		public int RequireValue { get; set; }
	}
}
