using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace game
{
	public enum DIFFICULTY_NAMES
	{
		EASY,
		NORMAL,
		HARD,
	}

	/// <summary>
	/// The player's profile: int properties and strings kept as one "key=value" per line in
	/// profile.txt under Application.persistentDataPath. Static, so it lives across scene loads.
	/// </summary>
	public static class ProfileManager
	{
		const string FileName = "profile.txt";
		const string DifficultyKey = "Difficulty";

		static Dictionary<string, string> values;
		static string loadedPath;

		static string ProfilePath => Path.Combine(Application.persistentDataPath, FileName);

		// Read from the file on first use, and again when persistentDataPath points elsewhere.
		static Dictionary<string, string> Values
		{
			get
			{
				string path = ProfilePath;
				if (values == null || path != loadedPath)
				{
					values = new Dictionary<string, string>();
					loadedPath = path;
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							int i = line.IndexOf('=');
							if (i > 0)
								values[line.Substring(0, i)] = line.Substring(i + 1);
						}
					}
				}
				return values;
			}
		}

		/// <summary>
		/// Normal unless the profile's "Difficulty" property says otherwise (0 easy, 1 normal, 2 hard).
		/// </summary>
		public static DIFFICULTY_NAMES CurrentProfileDifficulty => (DIFFICULTY_NAMES)GetProperty(DifficultyKey, (int)DIFFICULTY_NAMES.NORMAL);

		public static bool IsExist()
		{
			return File.Exists(ProfilePath);
		}

		public static int GetProperty(string key, int defaultValue = 0)
		{
			string value;
			int result;
			return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
		}

		public static void SetProperty(string key, int value)
		{
			Values[key] = value.ToString();
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		/// <summary>
		/// The best medal stored by CLevelResult for the level, 0 when it was never finished.
		/// </summary>
		public static int GetLevelMedal(int level)
		{
			return GetProperty($"level{level}_medal");
		}

		public static void DeleteAllProperty()
		{
			Values.Clear();
		}

		public static void SaveProfile()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(ProfilePath));
			File.WriteAllLines(ProfilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}
}
