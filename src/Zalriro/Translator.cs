/*
 * Loads a tab-separated string table from the StringTable resource when the class is first used,
 * then looks up text by id. The first line is the header. Each later row maps its id to Japanese
 * and English text, with each escaped \n turned into a newline. Japanese systems read the Japanese
 * column and all others read English. A "-" falls back to Japanese, and an unknown id is returned
 * as is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zalriro
{
	public class Translator
	{
		private enum HeaderElements
		{
			Id,
			Japanese,
			English,
		}

		public static string[] Headers { get; set; }

		public static Dictionary<string, List<string>> WordList { get; set; }

		public static void clear()
		{
			WordList = new Dictionary<string, List<string>>();
		}

		static void parseLine(string line)
		{
			var elements = line.Split('\t');

			// Rows with no tab are skipped, such as the blank line left by the newline added when
			// loading.
			if (elements.Length == 1)
				return;

			// A mismatch is only logged; the row is still stored.
			if (elements.Length != Headers.Length)
				Debug.logger.Log(LogType.Error, "Elements length missmatch. ID: " + elements[(int)HeaderElements.Id]);

			Debug.logger.Log("Insert Key: " + elements[(int)HeaderElements.Id]);
			// A repeated id replaces the earlier row.
			WordList[elements[(int)HeaderElements.Id]] = new List<string>()
			                         {elements[(int)HeaderElements.Japanese].Replace("\\n", "\n"),
			                         elements[(int)HeaderElements.English].Replace("\\n", "\n")};
		}

		static void parseText(List<string> lines)
		{
			Headers = lines[0].Split('\t');
			lines.RemoveAt(0);
			foreach (var line in lines)
				parseLine(line);
		}

		public static void loadFromTextAsset(TextAsset textAsset)
		{
			var txt = textAsset.text;
			// Removing \r lets CRLF files split on \n alone.
			txt = txt.Trim().Replace("\r", string.Empty) + "\n";
			parseText(txt.Split('\n').ToList());
		}

		public static void loadFromFile(string path)
		{
			Debug.logger.Log("Load from " + path);
			loadFromTextAsset(Resources.Load<TextAsset>(path));
		}

		static int getSupportedLanguage()
		{
			var languageCode = Application.systemLanguage;
			switch (languageCode)
			{
				case SystemLanguage.Japanese:
					return (int)HeaderElements.Japanese;
			}
			return (int)HeaderElements.English;
		}

		public static string get(string id)
		{
			return get(getSupportedLanguage(), id);
		}

		public static string get(int language, string id)
		{
			var value = new List<string>();
			
			WordList.TryGetValue(id, out value);
			if (value == null)
			{
				Debug.logger.Log(LogType.Error, "Key not found: " + id);
				return id;
			}
			// The enum counts Id as 0, so language − 1 indexes the text list: Japanese 1 gives
			// value[0], English 2 gives value[1].
			var val = value[language - 1];
			return val == "-"?value[0]:val;
		}

		static Translator()
		{
			clear();
			loadFromFile("StringTable");
		}
	}
}
