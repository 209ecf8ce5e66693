// The scene table's MainMenu, the options' part: the credit text, the timing test's song, the help
// entries, the button that opens the tutorial's picture book and the book's pages.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro.Player {
	public static partial class Scenes {
		static readonly string[][] HelpEntries = {
			new[] { "あそびかた", "流れてくる音符にあわせて\nタップしてね" },
			new[] { "ねこのあつめかた", "曲をクリアすると\nステージのねこがあつまるよ" },
		};
		static readonly string[] TutorialPages = { "音符にあわせてタップ", "ねこがあつまるよ", "またたびでねこをよぼう" };

		static void Options(OptionsMenu options) {
			Engine.Set(options, "Credit", "ねこび〜と♪\nMusic : Zalriro\nProgram : Velrono");
		}

		// The timing test's song: ten seconds, with the marks that SettingsMenu measures against
		// every two seconds.
		static void Settings(SettingsMenu settings) {
			var clip = Resources.Load<AudioClip>("Settings/CalibrationTest");
			Engine.Set(clip, "length", 10f);
			var song = Add<AudioSource>("CalibrationTestBGM", settings.transform);
			song.clip = clip;
			Engine.Set(settings, "CalibrationTestBGM", song);
		}

		// The help list's entries, and the button that the scene wires to MenuController.toTutorial.
		static void Help(HelpMenu help) {
			foreach (var entry in HelpEntries) {
				var node = Add<Button>("HelpNode" + entry[0], help.transform).gameObject.AddComponent<HelpNode>();
				Engine.Set(node, "Caption", entry[0]);
				Engine.Set(node, "Message", entry[1]);
			}
			Add<Button>("TutorialButton", help.transform).onClick.AddListener(() => MenuController.Instance.toTutorial());
		}

		// The picture book's pages, the first one shown.
		static void PictureBook(Tutorial book) {
			Engine.Set(book, "TitleList", TutorialPages.ToList());
			var pages = TutorialPages.Select((x, i) => Child("Page" + i, book.transform)).ToList();
			pages.Skip(1).ToList().ForEach(x => x.SetActive(false));
			Engine.Set(book, "ImageList", pages);
		}
	}
}
