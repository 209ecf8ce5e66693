// The start: does Unity's part for the game. Reads the options, builds the boot scene (Scenes.Boot),
// then runs the frame loop on the commands of standard input, one a line (see Usage).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velrono.Unity.Utils;

using Object = UnityEngine.Object;

namespace Zalriro.Player {
	/// <summary>
	/// Drives the game from the console: Main parses options and reads commands, Do runs one of
	/// them, and Screen reports what is visible.
	/// </summary>
	public static class Program {
		/// <summary>
		/// Printed for a bad option, which exits with 2, and for an unknown command.
		/// </summary>
		const string Usage = "usage: player [--server URL] [--debug] [--language NAME] [--device ID]\n"
			+ "commands: tap NAME | down NAME | up NAME | type NAME TEXT | key KEY | click X Y | wait SECONDS | pause | resume | screen | quit";

		public static int Main(string[] args) {
			GameConfig.Game_Server_Url = "http://127.0.0.1:5080/api";
			for (int i = 0; i < args.Length; i++) {
				// An option whose value is missing, or a --language name that does not parse,
				// falls through to the usage branch.
				if (args[i] == "--server" && i + 1 < args.Length) GameConfig.Game_Server_Url = args[++i];
				else if (args[i] == "--debug") Debug.isDebugBuild = true;
				else if (args[i] == "--language" && i + 1 < args.Length && Enum.TryParse(args[++i], true, out SystemLanguage language)) Application.systemLanguage = language;
				else if (args[i] == "--device" && i + 1 < args.Length) SystemInfo.deviceUniqueIdentifier = args[++i];
				else { Console.Error.WriteLine(Usage); return 2; }
			}
			Scenes.Boot();
			// One frame after booting, so the boot scene's objects have run before the first
			// command.
			Engine.Frame();
			// Count of Engine.Errors already printed, so each error is printed once, after the
			// command during which it appeared.
			int seen = 0;
			for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";) {
				// When input is piped in, echoing each command keeps the output readable as a
				// transcript.
				if (Console.IsInputRedirected) Console.WriteLine("> " + line);
				string said;
				// A failing command, e.g. an unknown key name, becomes an error line and the loop
				// goes on.
				try { said = Do(line); } catch (Exception e) { said = "error: " + e; }
				if (said != null) Console.WriteLine(said);
				for (; seen < Engine.Errors.Count; seen++) Console.WriteLine("error: " + Engine.Errors[seen].GetType().Name + ": " + Engine.Errors[seen].Message);
			}
			return 0;
		}

		// Runs one command and then a frame; returns what the command has to say (the screen), or null.
		public static string Do(string line) {
			// At most two parts, command and the rest; an empty line gives command "" and only
			// runs a frame.
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string command = words.FirstOrDefault() ?? "", rest = words.Length > 1 ? words[1].Trim() : "";
			string said = null;
			switch (command) {
			case "tap": said = Tap(rest); break;
			case "down": said = Pointer<IPointerDownHandler>(rest, (h, e) => h.OnPointerDown(e)); break;
			case "up": said = Pointer<IPointerUpHandler>(rest, (h, e) => h.OnPointerUp(e)); break;
			case "type":
				string[] field = rest.Split(' ', 2);
				var input = Find<InputField>(field[0]);
				if (input == null || !Touchable(input)) said = "no input field " + field[0];
				else input.text = field.Length > 1 ? field[1] : "";
				break;
			case "key": Input.Press(Enum.Parse<KeyCode>(rest, true)); break;
			case "click":
				// x and y parsed with the invariant culture, e.g. "click 320.5 480".
				float[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
				Input.mousePosition = new Vector3(xy[0], xy[1], 0f);
				Button screen = Find<Button>(Scenes.ScreenButton);
				// Without the screen button, or when it cannot be touched, only the mouse position
				// changes.
				if (screen != null && Touchable(screen)) screen.OnPointerClick(new PointerEventData(EventSystem.current));
				break;
			case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "pause": Engine.Pause(true); break;
			case "resume": Engine.Pause(false); break;
			case "screen": case "": break;
			default: said = Usage; break;
			}
			// Cleared before the frame, so GUI.Drawn holds only what this frame draws.
			GUI.Drawn.Clear();
			Engine.Frame();
			// screen reports the state after this frame.
			return command == "screen" ? Screen() : said;
		}

		static string Tap(string name) {
			var target = Object.FindObjectsOfType(typeof(Selectable)).Cast<Selectable>()
				.Where(s => s is IPointerClickHandler && Touchable(s) && (s.name == name || s.GetComponentsInChildren<Text>().Any(t => t.text == name)))
				.OrderBy(s => InDialog(s) ? 0 : 1).FirstOrDefault();
			if (target != null) ((IPointerClickHandler)target).OnPointerClick(new PointerEventData(EventSystem.current));
			else if (GUI.Drawn.Contains(name)) GUI.Pressed = name;
			else return "nothing to tap named " + name;
			return null;
		}

		static string Pointer<T>(string name, Action<T, PointerEventData> send) {
			GameObject go = GameObject.Find(name);
			if (go == null) return "no object " + name;
			if (!Touchable(go.transform)) return "nothing to tap named " + name;
			// Every handler of type T on the object receives its own event.
			foreach (T handler in go.GetComponents<T>()) send(handler, new PointerEventData(EventSystem.current));
			return null;
		}

		static T Find<T>(string name) where T : Component {
			// The first component of type T with exactly that name, or null.
			return Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(c => c.name == name);
		}

		static bool InDialog(Component c) { return c.GetComponentInParent<MessageBox>() != null; }

		/// <summary>
		/// A zero x or y scale anywhere up the hierarchy makes lossyScale zero, and the object
		/// counts as not shown.
		/// </summary>
		static bool Sized(Component c) { Vector3 scale = c.transform.lossyScale; return scale.x != 0f && scale.y != 0f; }

		// As in Unity, a touch lands only on what has a size and, while CommonUI's click guard covers
		// the screen, on what is drawn above it: the dialog and the tutorial's overlay.
		static bool Touchable(Component c) {
			// With no CommonUI, or no active ClickGuard under it, nothing is covered.
			Transform guard = UniqueComponent<CommonUI>.Instance?.transform.Find("ClickGuard");
			bool covered = guard != null && guard.gameObject.activeInHierarchy;
			return Sized(c) && (!covered || InDialog(c) || c.GetComponentInParent<TutorialObjects>() != null);
		}

		/// <summary>
		/// Keeps each reported text on one output line.
		/// </summary>
		static string Line(string text) { return text.Replace("\n", " / "); }

		// The active scene's texts and inputs that have a size, its buttons that a tap reaches, the
		// debug menu's GUI buttons, the loading overlay and an open dialog.
		public static string Screen() {
			var s = new StringBuilder("scene " + (SceneManager.GetActiveScene().name ?? "(boot)"));
			// Texts in a dialog are left out here and reported on the dialog line.
			foreach (Text t in Object.FindObjectsOfType(typeof(Text)).Cast<Text>().Where(t => !InDialog(t) && Sized(t)))
				s.Append("\ntext " + t.name + ": " + Line(t.text));
			foreach (InputField f in Object.FindObjectsOfType(typeof(InputField)).Cast<InputField>().Where(Sized))
				s.Append("\ninput " + f.name + ": " + f.text);
			// Only buttons that could be tapped; toggles also show their state.
			foreach (Selectable b in Object.FindObjectsOfType(typeof(Selectable)).Cast<Selectable>().Where(b => b is IPointerClickHandler && b.IsInteractable() && !InDialog(b) && Touchable(b)))
				s.Append("\nbutton " + b.name + (b is Toggle toggle ? (toggle.isOn ? " (on)" : " (off)") : ""));
			foreach (string label in GUI.Drawn) s.Append("\ngui " + label);
			if (UniqueComponent<NowLoading>.Instance?.isActiveAndEnabled == true) s.Append("\nloading");
			MessageBox box = UniqueComponent<MessageBox>.Instance;
			if (box != null && box.isActiveAndEnabled) {
				string[] texts = { "Caption", "Message" };
				// Reads the dialog's Caption and Message children, giving e.g. "dialog Title: Text
				// [OK Cancel]".
				s.Append("\ndialog " + string.Join(": ", texts.Select(n => Line(box.transform.Find(n).GetComponent<Text>().text))) + " ["
					+ string.Join(" ", box.GetComponentsInChildren<Button>().Where(b => b.IsInteractable()).Select(b => b.name)) + "]");
			}
			return s.ToString();
		}
	}
}
