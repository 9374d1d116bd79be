using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// Texts of the game by key, read through Resources from "Texts" (Resources/Texts.txt): one
	/// "key=text" per line, "\n" in a text stands for a line break, "{0}" for a parameter. A key
	/// missing from the table is returned as it is.
	/// </summary>
	public static class TextReplaceController
	{
		const string TextsPath = "Texts";

		static Dictionary<string, string> texts;

		static Dictionary<string, string> Texts
		{
			get
			{
				if (texts == null)
				{
					TextAsset asset = Resources.Load<TextAsset>(TextsPath);
					if (asset)
						texts = Parse(asset.text);
				}
				return texts;
			}
		}

		static Dictionary<string, string> Parse(string table)
		{
			var result = new Dictionary<string, string>();
			foreach (string line in table.Split('\n'))
			{
				int i = line.IndexOf('=');
				if (i > 0)
					result[line.Substring(0, i).Trim()] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
			return result;
		}

		/// <summary>
		/// True once the text table is loaded.
		/// </summary>
		public static bool IsInstance => Texts != null;

		public static string GetTextByKey(string key)
		{
			string text;
			return key != null && Texts != null && Texts.TryGetValue(key, out text) ? text : key;
		}

		public static string GetTextWithParameter(string key, object parameter)
		{
			return GetTextByKey(key).Replace("{0}", parameter.ToString());
		}

		/// <summary>
		/// Like GetTextWithParameter, the number written through GetCulturedNumber.
		/// </summary>
		public static string GetTextThroughParameter(string key, int parameter)
		{
			return GetTextWithParameter(key, GetCulturedNumber(parameter));
		}

		public static string GetLevelName(int levelNumber)
		{
			return GetTextWithParameter("LevelName", levelNumber);
		}

		/// <summary>
		/// Digits in groups of three, e.g. 12345 gives "12,345".
		/// </summary>
		public static string GetCulturedNumber(int number)
		{
			return number.ToString("N0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A label that holds a key of the table gets the key's text; any other text is kept.
		/// </summary>
		public static void SetTextParametr(Text text)
		{
			text.text = GetTextByKey(text.text);
		}
	}
}
