// Stand-in for I2 Localization's LocalizationManager (I2.Loc): reads the game's term table
// Resources/I2Languages.csv beside the program (header "Key,<language>,<language>...", RFC 4180
// quoting) and translates terms into the current language; an unknown term or empty cell gives the term.
// The chosen language is kept in PlayerPrefs, so it holds on the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static List<string> languages;
		static Dictionary<string, List<string>> terms;
		static string currentLanguage = "English";
		const string LanguageKey = "I2 Language";

		public static string TermsFile
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"); }
		}

		public static string CurrentLanguage
		{
			get
			{
				Load();
				return currentLanguage;
			}
			set
			{
				Load();
				if (languages.Contains(value))
				{
					currentLanguage = value;
					PlayerPrefs.SetString(LanguageKey, value);
				}
			}
		}

		public static bool IsRight2Left
		{
			get { return false; }
		}

		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true)
		{
			Load();
			return languages.Contains(Language);
		}

		public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0)
		{
			Load();
			List<string> row;
			int column = languages.IndexOf(currentLanguage);
			if (Term != null && column >= 0 && terms.TryGetValue(Term, out row) && column < row.Count && row[column].Length > 0)
			{
				return row[column];
			}
			return Term ?? string.Empty;
		}

		static void Load()
		{
			if (terms != null)
			{
				return;
			}
			languages = new List<string>();
			terms = new Dictionary<string, List<string>>();
			if (!File.Exists(TermsFile))
			{
				Debug.LogError("I2 stand-in: no term table at " + TermsFile);
				return;
			}
			List<List<string>> rows = ReadCsv(File.ReadAllText(TermsFile));
			if (rows.Count == 0)
			{
				return;
			}
			languages = rows[0].GetRange(1, rows[0].Count - 1);
			if (languages.Contains(PlayerPrefs.GetString(LanguageKey)))
			{
				currentLanguage = PlayerPrefs.GetString(LanguageKey);
			}
			for (int i = 1; i < rows.Count; i++)
			{
				if (rows[i][0].Length > 0)
				{
					terms[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1);
				}
			}
		}

		// RFC 4180: fields split by commas, records by line breaks; a quoted field may hold commas,
		// line breaks and doubled quotes.
		static List<List<string>> ReadCsv(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
					{
						field.Append(c);
					}
					else if (i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Clear();
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					{
						i++;
					}
					row.Add(field.ToString());
					field.Clear();
					rows.Add(row);
					row = new List<string>();
				}
				else
				{
					field.Append(c);
				}
			}
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			rows.RemoveAll(r => r.Count == 1 && r[0].Length == 0);
			return rows;
		}
	}
}
