using System;
using System.IO;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Velrono.Unity.Utils;
using Xunit;
using Zalriro.Player;

namespace Zalriro.Tests {
	// The jobs of the start, through the player's scene table and commands.
	public class PlayerTests {
		public PlayerTests() {
			Debug.isDebugBuild = false;
			Application.systemLanguage = SystemLanguage.English;
			Support.NewDevice("player-test");
			Boot();
		}

		internal static void Boot() {
			Engine.Reset();
			Scenes.Boot();
		}

		// Runs the commands; returns what they print, screens and console lines.
		internal static string Play(params string[] commands) {
			var console = new StringWriter();
			TextWriter old = Console.Out;
			Console.SetOut(console);
			try {
				foreach (string command in commands) console.WriteLine(Program.Do(command));
			} finally {
				Console.SetOut(old);
			}
			Assert.Empty(Engine.Errors);
			return console.ToString();
		}

		// A new player of the device from the title to the main menu, named Mio; `prepare` runs once logged in.
		// Returns the main menu's screen with its first dialog, and then closes that dialog.
		internal static string ToMenu(string device, Action prepare = null) {
			Support.NewDevice(device);
			Boot();
			Play("wait 1", "tap TouchScreenButton", "wait 1");
			prepare?.Invoke();
			string menu = Play("tap NextButton", "wait 1", "tap OpenButton", "tap OkButton", "wait 1", "type NameInputField Mio", "tap NameInputOk", "wait 2", "screen");
			Play("tap OK", "wait 1");
			return menu;
		}

		// From the title through the prologue to the policy agreement of a new player, or to the main menu of a named one.
		// Returns the prologue's screen and the next.
		internal static string Launch() { return Play("wait 1", "tap TouchScreenButton", "wait 1", "screen", "tap NextButton", "wait 2", "screen"); }

		[Fact]
		public void BootLoadsTitleOrCautionThenTitle() {
			Assert.Contains("scene Title", Play("wait 1", "screen"));
			Application.systemLanguage = SystemLanguage.Japanese;
			Boot();
			Assert.Contains("scene Caution\nbutton CautionButton", Play("wait 1", "screen"));
			Assert.Contains("scene Title", Play("tap CautionButton", "wait 1", "screen"));
		}

		[Fact]
		public void PlayerPrefsLastToTheNextStartUntilTheDebugMenuClearsThem() {
			Debug.isDebugBuild = true;
			PlayerPrefs.SetInt("kept", 1);
			Boot();
			Assert.Equal(1, PlayerPrefs.GetInt("kept"));
			Assert.Contains("gui PlayerPrefsクリア\ngui 起動", Play("wait 1", "screen"));
			Play("tap PlayerPrefsクリア");
			Boot();
			Assert.False(PlayerPrefs.HasKey("kept"));
			Assert.Contains("scene Caution", Play("wait 1", "tap 起動", "wait 1", "screen"));
		}

		[Fact]
		public void TitleChecksTheVersionUnderTheLoadingOverlay() {
			using (new Server()) {
				Play("");
				int shown = 0;
				UniqueComponent<NowLoading>.Instance.OnEnableAsObservable().Subscribe(_ => shown++);
				string screen = Play("screen");
				Assert.Contains("text VersionText: ver.1.0.7.91", screen);
				Assert.DoesNotContain("loading", screen);
				Assert.Equal(1, shown);
			}
			using (new Server("--supported", "9.9")) {
				Boot();
				Assert.Contains("dialog エラー: アプリのアップデートが必要です [OK]", Play("wait 1", "screen"));
				Assert.Contains("OpenURL: " + GameConfig.Store_Url, Play("tap OK", "wait 1"));
			}
		}

		[Fact]
		public void PrologueLeadsANewGuestToThePolicyAndANamedOneToTheMenu() {
			using (new Server()) {
				string launch = Launch();
				Assert.Contains("scene Prologue", launch);
				Assert.False(string.IsNullOrEmpty(UniqueComponent<gv>.Instance.SessionId));
				Assert.Contains("scene PolicyAgreement", launch);
				Play("tap OpenButton", "tap OkButton", "wait 1", "type NameInputField Mio", "tap NameInputOk", "wait 1");
				Boot();
				Assert.Contains("scene MainMenu", Launch());
			}
		}

		[Fact]
		public void PolicyAgreementOpensTheUrlsDeclinesAndAgrees() {
			using (new Server()) {
				Assert.Contains("button OpenButton\nbutton PrivacyPolicyButton\n", Launch());
				string opened = Play("tap OpenButton", "tap PrivacyPolicyButton", "tap NoButton", "screen");
				Assert.Contains("OpenURL: " + GameConfig.Policy_Agreement_Url, opened);
				Assert.Contains("OpenURL: " + GameConfig.Privacy_Policy_Url, opened);
				Assert.Contains("dialog 利用規約: 「ねこび〜と」を / ご利用頂くには、", opened);
				// A dialog shown while the last one closes stays open.
				Play("tap OK");
				UniqueComponent<MessageBox>.Instance.confirm("B", "b");
				Assert.Contains("dialog B: b [OK]", Play("wait 1", "screen"));
				Assert.Contains("scene NameEntry", Play("tap OK", "wait 1", "tap OkButton", "wait 1", "screen"));
			}
		}

		[Fact]
		public void NameEntryRefusesAnEmptyNameAndSendsOne() {
			using (new Server()) {
				Launch();
				Play("tap OpenButton", "tap OkButton", "wait 1");
				Assert.Contains("dialog エラー: 使用できない名前です [OK]", Play("tap NameInputOk", "screen"));
				string menu = Play("tap OK", "wait 1", "type NameInputField Mio", "tap NameInputOk", "wait 1", "screen");
				Assert.Contains("scene MainMenu", menu);
				Assert.Contains("text UserName: Mio", menu);
				Assert.Equal("Mio", UniqueComponent<gv>.Instance.My.Name);
			}
		}

		// A touch lands only on what is drawn on top and has a size: not behind the update dialog's
		// click guard, nor on the lucky-chance window once it is scaled shut.
		[Fact]
		public void ATapLandsNeitherBehindADialogNorOnAWindowScaledToNothing() {
			using (new Server("--tutorial-step", "0", "--supported", "9.9")) {
				string title = Play("wait 1", "screen", "tap TouchScreenButton", "wait 1", "screen");
				Assert.DoesNotContain("button TouchScreenButton", title);
				Assert.Contains("nothing to tap named TouchScreenButton", title);
				Assert.True(string.IsNullOrEmpty(UniqueComponent<gv>.Instance.SessionId));
				GameTests.Enter("lucky");
				GameTests.Until(() => GameObject.Find("LuckyChanceWindow") != null);
				Engine.Run(0.5f);
				int uploads = 0;
				UniqueComponent<NowLoading>.Instance.OnEnableAsObservable().Subscribe(_ => uploads++);
				for (int i = 0; i < 5; i++) Play("tap BackButtonLuckyChance", "wait 1");
				Assert.Equal(1, uploads);
			}
		}
	}
}
