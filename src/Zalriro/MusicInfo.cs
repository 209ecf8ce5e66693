/*
 * A record asset with a song's name, artist, BPM and an IsRmc flag.
 */
namespace Zalriro
{
	using UnityEngine;

	public class MusicInfo : RecordObject
	{
		[SerializeField]
		public string Name;
		[SerializeField]
		public string ArtistName;
		[SerializeField]
		public int BPM;
		[SerializeField]
		public bool IsRmc;
	}
}
