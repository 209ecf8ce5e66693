/*
 * Routes scene changes through one lazily created instance that owns an SMSceneManager built from
 * the active configuration named "Configurations". changeScene loads a named screen with a
 * transition prefab path and then signals onChangeSceneAsObservable. The to... helpers fix the
 * scene name and transition, and next advances to the following level with the plain transition.
 */
using System;
using UniRx;

namespace Zalriro
{
	public class SceneCoordinator
	{
		#region Singleton

		private static SceneCoordinator instance;

		private SceneCoordinator()
		{
			SceneManager = new SMSceneManager(SMSceneConfigurationLoader.LoadActiveConfiguration("Configurations"));
			SceneManager.LevelProgress = new SMLevelProgress(SceneManager.ConfigurationName);

			OnChangeSceneSubject = new Subject<Unit>();
		}

		public static SceneCoordinator Instance
		{
			// Created on first access, and the constructor loads the configuration and level
			// progress at that moment.
			get
			{
				if (instance == null)
				{
					instance = new SceneCoordinator();
				}
				return instance;
			}
		}

		#endregion

		#region Inner classes

		public class Transition
		{
			public const string Plain   = "Transitions/SMPlainTransition";
			public const string Fade    = "Transitions/SMFadeTransition";
		}

		#endregion

		#region Fields

		private SMSceneManager SceneManager { get; set; }
		private Subject<Unit> OnChangeSceneSubject { get; set; }

		#endregion

		#region Public functions

		public void changeScene(string name, string transition = Transition.Fade)
		{
			SceneManager.LoadScreen(name, transition);
			// Subscribers are notified right after LoadScreen is called, once per request. next()
			// does not go through here and sends no notification.
			OnChangeSceneSubject.OnNext(Unit.Default);
		}

		public void toCaution()                 { changeScene("Caution", Transition.Fade); }
		    
		public void toTitleMenu()               { changeScene("Title", Transition.Fade); }

		public void toPrologue()				{ changeScene("Prologue", Transition.Fade); }
		
		public void toPolicyAgreement()         { changeScene("PolicyAgreement", Transition.Fade); }

		public void toNameEntry()               { changeScene("NameEntry", Transition.Fade); }

		public void toMainMenu()                { changeScene("MainMenu", Transition.Fade); }

		/// <summary>
		/// Targets the same scene as toMainMenu, but lets the caller choose the transition, for
		/// example Transition.Plain.
		/// </summary>
		public void toMain(string transition = Transition.Fade)
		{
			changeScene ("MainMenu", transition);
		}

		public void toResult(string transition = Transition.Fade)
		{
			changeScene ("GameResult", transition);
		}

		public void toGame(string transition = Transition.Fade)
		{
			changeScene ("GameMain", transition);
		}

		public void next()
		{
			SceneManager.LoadNextLevel(Transition.Plain);
		}

		public IObservable<Unit> onChangeSceneAsObservable()
		{
			return OnChangeSceneSubject;
		}
		#endregion
	}
}
