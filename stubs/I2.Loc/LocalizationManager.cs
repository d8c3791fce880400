// Stand-in for I2 Localization's LocalizationManager: terms looked up in the plain table Localization.csv (Term,Language1,Language2,...); the term itself where there is no translation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        const string TableName = "Localization.csv";
        const string LanguageKey = "I2 Language";

        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string currentLanguage;

        public static string CurrentLanguage
        {
            get
            {
                Load();
                // With no saved choice, this stub takes the table's first language, while I2 first
                // tries the device's system language and only then falls back to the first
                // language.
                if (currentLanguage == null)
                {
                    var saved = PlayerPrefs.GetString(LanguageKey, string.Empty);
                    currentLanguage = HasLanguage(saved) ? saved : (languages.Count > 0 ? languages[0] : string.Empty);
                }
                return currentLanguage;
            }
            set
            {
                if (!HasLanguage(value) || value == currentLanguage) return;
                currentLanguage = value;
                PlayerPrefs.SetString(LanguageKey, value);
            }
        }

        public static bool HasLanguage(string language)
        {
            Load();
            return !string.IsNullOrEmpty(language) && languages.Contains(language);
        }

        public static string GetTermTranslation(string term)
        {
            Load();
            string[] row;
            var column = languages.IndexOf(CurrentLanguage);
            if (term != null && column >= 0 && terms.TryGetValue(term, out row) && column < row.Length && row[column].Length > 0)
                return row[column];
            return term;
        }

        static void Load()
        {
            if (terms != null) return;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            var rows = ParseCsv(ReadTable());
            if (rows.Count == 0) return;
            for (int i = 1; i < rows[0].Count; i++) languages.Add(rows[0][i].Trim());
            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                if (row.Count == 0 || row[0].Length == 0) continue;
                var translations = new string[languages.Count];
                for (int i = 0; i < translations.Length; i++) translations[i] = i + 1 < row.Count ? row[i + 1] : string.Empty;
                terms[row[0]] = translations;
            }
        }

        static string ReadTable()
        {
            var assembly = typeof(LocalizationManager).Assembly;
            foreach (var name in assembly.GetManifestResourceNames())
            {
                if (!name.EndsWith(TableName)) continue;
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            return null;
        }

        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r') cell.Append(c);
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
