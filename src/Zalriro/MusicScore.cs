/*
 * A chart asset for one difficulty with a level, clear threshold and note list. The total note
 * count sums each note's weighted count.
 */
namespace Zalriro
{
	using System.Linq;
	using UnityEngine;

	public class MusicScore : ScriptableObject
	{
		public enum Difficulity
		{
			Easy,
			Normal,
			Hard
		}

		[SerializeField]
		public int Level;
		[SerializeField]
		public Difficulity Diffculity;
		[SerializeField]
		public int ClearThreshold;
		[SerializeField]
		public MusicNote[] Note;

		public int getTotalNoteCount()
		{
			return Note.Sum(x => x.getNoteCount());
		}
	}
}
