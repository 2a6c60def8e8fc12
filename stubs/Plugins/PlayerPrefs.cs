// Stand-in for PreviewLabs.PlayerPrefs: keys kept in memory, written by Flush to PlayerPrefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
	// File format: one key a line, "key<TAB>type<TAB>value" (type i, f or s), with backslash,
	// tab and line breaks escaped. Loaded again whenever persistentDataPath has changed.
	public static class PlayerPrefs
	{
		/// <summary>
		/// Keeps every key in one in-memory dictionary, filled from the file on first access and
		/// refilled, dropping unsaved changes, whenever persistentDataPath points elsewhere; the
		/// Set calls and DeleteAll touch only memory until Flush rewrites the whole file. A Get on
		/// a key stored under another type returns the default.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		static string FileName { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string file = FileName;
				if (file == loadedFrom) return values;
				loadedFrom = file;
				values.Clear();
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3) continue;
						string v = Unescape(parts[2]);
						if (parts[1] == "i") values[Unescape(parts[0])] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (parts[1] == "f") values[Unescape(parts[0])] = float.Parse(v, CultureInfo.InvariantCulture);
						else values[Unescape(parts[0])] = v;
					}
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		public static void Flush()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(FileName);
			if (dir != "") Directory.CreateDirectory(dir);
			File.WriteAllText(FileName, b.ToString(), Encoding.UTF8);
		}
	}
}
