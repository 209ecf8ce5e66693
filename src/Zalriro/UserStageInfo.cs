/*
 * Per-user stage state built from either of two server response types, which are copied in the
 * same way. The category integer is cast directly to StageCategory, and the encounterable cat ids
 * are split on commas. An empty or null limit date becomes DateTime.MaxValue.
 */
#pragma warning disable 660,661
namespace Zalriro
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class UserStageInfo
	{
		public enum StageCategory
		{
			Normal = 0,
			Guerrilla,
			Event,
		}

		public UserStageInfo(LoginResponse.StageInfoParam stageInfo)
		{
			this.StageId = stageInfo.Id;
			this.Category = (StageCategory)stageInfo.Category;
			this.CurrentBeatGauge = stageInfo.CurrentBeatGauge;
			this.MaxBeatGauge = stageInfo.MaxBeatGauge;
			this.BeatLevel = stageInfo.BeatLevel;
			this.EncounterableCatIds = stageInfo.EncunterableCatIds.Split(',');
			this.RareCatId = stageInfo.RareCatId;
			// Any other limit date string is parsed with DateTime.Parse, which throws a
			// FormatException if the text is unreadable.
			this.LimitTime = String.IsNullOrEmpty(stageInfo.LimitDate) ? DateTime.MaxValue : DateTime.Parse(stageInfo.LimitDate);
		}

		public UserStageInfo(UploadMissionResultResponse.StageInfoParam stageInfo)
		{
			this.StageId = stageInfo.Id;
			this.Category = (StageCategory)stageInfo.Category;
			this.CurrentBeatGauge = stageInfo.CurrentBeatGauge;
			this.MaxBeatGauge = stageInfo.MaxBeatGauge;
			this.BeatLevel = stageInfo.BeatLevel;
			this.EncounterableCatIds = stageInfo.EncunterableCatIds.Split(',');
			this.RareCatId = stageInfo.RareCatId;
			this.LimitTime = String.IsNullOrEmpty(stageInfo.LimitDate) ? DateTime.MaxValue : DateTime.Parse(stageInfo.LimitDate);
		}

		public string StageId { get; set; }
		public StageCategory Category { get; set; }

		public Int64 CurrentBeatGauge { get; set; }
		public Int64 MaxBeatGauge { get; set; }
		public Int64 BeatLevel { get; set; }
		public String[] EncounterableCatIds { get; set; }
		public String RareCatId { get; set; }
		public DateTime LimitTime { get; set; }

		public IEnumerable<string> getAllAppearCat()
		{
			// The rare cat id is appended after the regular ones, so it comes last, and an id
			// already in the regular list appears twice.
			return this.EncounterableCatIds.Concat(new string[] { this.RareCatId });
		}
	}
}
