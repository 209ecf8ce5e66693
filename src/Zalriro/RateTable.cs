/*
 * One rate entry: its id, cat food and bait amounts, bait type and sale type. Both enums start at
 * None = 0.
 */
namespace Zalriro
{
	using System;
	using UnityEngine;

	public class RateTable : ScriptableObject
	{
		public enum SaleType
		{
			None = 0,
			Half,
		}

		public enum BaitType
		{
			None = 0,
			Standard,
			Normal_Feather_Toy,
			Great_Feather_Toy,
			Premium_Feather_Toy,
		}

		public string RateId { get; set; }

		public long CatFood { get; set; }
		public long Bait { get; set; }
		public BaitType Type { get; set; }
		public SaleType Sale { get; set; }
	}
}
