/*
 * A serializable chart entry holding a note's time, its Notes array, PressTime, press Count and
 * kind, with helpers that weight counts by kind.
 */
namespace Zalriro
{
	using System;
	using UnityEngine;

	[Serializable]
	public class MusicNote
	{
		public enum NoteType
		{
			Normal,
			Long,
			Barrage
		}

		[SerializeField]
		public float Time;
		[SerializeField]
		public int[] Notes;
		[SerializeField]
		public float PressTime;
		[SerializeField]
		public int Count;
		[SerializeField]
		public NoteType Type;

		public static int getComboCountFromType(NoteType type)
		{
			switch (type)
			{
				case NoteType.Normal:
					return 1;
				case NoteType.Long:
					return 1;
				case NoteType.Barrage:
					return 10;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Each entry in Notes counts once for Normal, twice for Long and ten times for Barrage, so
		/// a Long note with three entries counts 6.
		/// </summary>
		public int getNoteCount()
		{
			switch (Type)
			{
				case NoteType.Normal:
					return Notes.Length;
				case NoteType.Long:
					return Notes.Length * 2;
				case NoteType.Barrage:
					return Notes.Length * 10;
				default:
					return 0;
			}
		}
	}
}
