// Stand-in for the SMSceneManager family (the Scene Manager asset, not available here): a
// configuration is the build order of scenes (Engine.BuildScenes); LoadScreen loads a scene by name
// and LoadNextLevel the one after the active scene in that order. Transitions are not shown.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SMSceneConfiguration {
	public string name;
	public List<string> levels;
}

public static class SMSceneConfigurationLoader {
	public static SMSceneConfiguration LoadActiveConfiguration(string folder) {
		return new SMSceneConfiguration { name = folder, levels = Engine.BuildScenes };
	}
}

public class SMLevelProgress {
	public SMLevelProgress(string configurationName) {}
}

public class SMSceneManager {
	readonly SMSceneConfiguration configuration;

	public SMSceneManager(SMSceneConfiguration configuration) {
		this.configuration = configuration;
	}

	public string ConfigurationName => configuration.name;

	public SMLevelProgress LevelProgress { get; set; }

	public void LoadScreen(string screenName, string transitionPrefab) {
		SceneManager.LoadScene(screenName);
	}

	public void LoadNextLevel(string transitionPrefab) {
		int next = configuration.levels.IndexOf(SceneManager.GetActiveScene().name) + 1;
		if (next < configuration.levels.Count) SceneManager.LoadScene(configuration.levels[next]);
	}
}
