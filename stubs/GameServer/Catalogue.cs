// Stand-in for the game server's master data (not available here): only ids that src/Resources/ holds.
using System.Linq;

namespace GameServer {
	class StageData {
		public string Id, RareCat;
		public string[] Cats, Songs;
	}

	class RateData {
		public string Id;
		public int CatFood, Type, Bait;
	}

	class RewardData {
		public string Code, ItemId, Name;
		public int Type, Count;
	}

	static class Catalogue {
		public const int MaxStamina = 20, StartCatFood = 5, OneRecoverTime = 5, CatAppearanceFrequency = 20;
		public const int MaxBeatLevel = 9, GaugePerLevel = 100, UnlockLevel = 3;

		// NeedStamina by difficulty (Easy, Normal, Hard).
		public static readonly int[] NeedStamina = { 5, 7, 10 };

		// In release order; a stage reaching UnlockLevel releases the next one.
		public static readonly StageData[] Stages = {
			new StageData { Id = "ST0010001", Cats = new[] { "CT0010001", "CT0010002" }, RareCat = "CT0010003", Songs = new[] { "MC0010001" } },
		};

		// The bait shop; Type is RateTable.BaitType (1 catmint, 2-4 feather toys).
		public static readonly RateData[] Rates = {
			new RateData { Id = "RT0010001", CatFood = 3, Type = 1, Bait = 10 },
			new RateData { Id = "RT0010002", CatFood = 2, Type = 2, Bait = 1 },
			new RateData { Id = "RT0010003", CatFood = 5, Type = 3, Bait = 1 },
			new RateData { Id = "RT0010004", CatFood = 10, Type = 4, Bait = 1 },
		};

		// The one ranking event: every score of its song uploaded while it runs adds to the player's total.
		// Its song is its own stage's only; it must not be one of the normal stages' songs.
		public const string EventId = "EV0010001";
		public static readonly string[] EventSongs = { "MC0010002" };

		// The event's stage: released to each new player while the event runs, listed after the
		// normal stages, limited to the event's end.
		public static readonly StageData EventStage = new StageData { Id = "ST0010002", Cats = new[] { "CT0010001", "CT0010002" }, RareCat = "CT0010003", Songs = EventSongs };
		public static readonly StageData[] AllStages = Stages.Append(EventStage).ToArray();

		// Ranking rewards: zero-based rank bands.
		public static readonly (int From, int To, RewardData Reward)[] EventRewards = {
			(0, 0, new RewardData { ItemId = "CT0010003", Name = "ねこ", Type = 4, Count = 1 }),
			(1, 9, new RewardData { ItemId = "", Name = "きゃっとふ〜ど", Type = 0, Count = 5 }),
		};

		// Rewards of an achievement event (--event-type 1): given as the event stage reaches each beat
		// level; the last one for the last level.
		public static readonly (int Level, bool Last, RewardData Reward)[] LevelRewards = {
			(2, false, new RewardData { ItemId = "", Name = "きゃっとふ〜ど", Type = 0, Count = 3 }),
			(3, false, new RewardData { ItemId = "CT0010003", Name = "ねこ", Type = 4, Count = 1 }),
			(MaxBeatLevel, true, new RewardData { ItemId = "", Name = "プレミアムまたたび", Type = 3, Count = 10 }),
		};

		public static readonly RewardData[] RewardCodes = {
			new RewardData { Code = "NEKOBEAT", ItemId = "", Name = "きゃっとふ〜ど", Type = 0, Count = 5 },
			new RewardData { Code = "NEWCAT", ItemId = "CT0010001", Name = "ねこ", Type = 4, Count = 1 },
			new RewardData { Code = "EVENTFOOD", ItemId = "", Name = "限定きゃっとふ〜ど", Type = 5, Count = 3 },
		};

		// What another player's invite code gives to both players.
		public static readonly RewardData InviteReward = new RewardData { Code = "INVITE", ItemId = "", Name = "きゃっとふ〜ど", Type = 0, Count = 3 };

		// Cat food for each store product of UnityIAP.Product_Id_List.
		public static readonly (string Id, int CatFood)[] Products = {
			("com.velranex.zalriro.120_release", 1), ("com.velranex.zalriro.480_release", 5),
			("com.velranex.zalriro.960_release", 11), ("com.velranex.zalriro.2400_release", 30),
			("com.velranex.zalriro.4200_release", 55), ("com.velranex.zalriro.7800_release", 110),
		};

		// Gift names by gv.ItemType.
		public static readonly string[] ItemNames = {
			"きゃっとふ〜ど", "またたび", "イベントまたたび", "プレミアムまたたび", "ねこ",
			"限定きゃっとふ〜ど", "ふつうのねこじゃらし", "スゴイねこじゃらし", "プレミアムねこじゃらし",
		};
	}
}
