using UnityEngine;

namespace Zalriro
{
	public partial class GameController
	{
		/// <summary>
		/// ノートを生成する.
		/// Hands out one free pooled note of the note's type for each of its lanes, placed at
		/// that lane's spawn and started towards its tap point. Id is the chart index, TargetId
		/// the lane. A lane whose pool is used up gets no note.
		/// </summary>
		private void createNode(int index, MusicNote note)
		{
			foreach (var lane in note.Notes)
			{
				var node = KeyNodePool.findEnabled(x => x.NoteType == note.Type);
				if (node == null)
				{
					Debug.LogWarning("[GameController::createNode] no free " + note.Type + " note for index " + index);
					continue;
				}

				node.transform.position = Spawns[lane].transform.position;
				node.gameObject.SetActive(true);
				node.start(index, note, lane, TapPoints[lane].transform.position, (float)MusicTime);
			}
		}
	}
}
