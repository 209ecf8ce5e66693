// Stand-in for SpriteStudio's player (Script_SpriteStudio_Root, Library_SpriteStudio.Utility.Parts;
// not available here): keeps the names of its animations and the one playing; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Script_SpriteStudio_Root : MonoBehaviour {
	public List<string> AnimationNames = new List<string>();

	public int AnimationIndex { get; private set; } = -1;

	public int IndexGetAnimation(string name) {
		return AnimationNames.IndexOf(name);
	}

	public bool AnimationPlay(int index, int timesPlay = 0, int frameInitial = 0, float rateTime = 1f) {
		if (index < 0 || index >= AnimationNames.Count) return false;
		AnimationIndex = index;
		return true;
	}
}

namespace Library_SpriteStudio.Utility {
	public static class Parts {
		public static Script_SpriteStudio_Root RootGetChild(GameObject gameObject) {
			return gameObject.GetComponentsInChildren<Script_SpriteStudio_Root>(true).FirstOrDefault();
		}
	}
}
