// Stand-in for NGUI's Localization and UILocalize: a CSV of keys by language, the current language, labels that follow it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages = new string[0];
	// key -> one value per known language (null where the CSV had no cell)
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string mLanguage;

	/// <summary>Languages named in the CSV header, in column order. Before any LoadCSV they come from the bundled table Resources/Localization.csv.</summary>
	public static string[] knownLanguages { get { LoadBundled(); return mLanguages; } }

	static bool mBundledTried;

	// NGUI reads its bundled localization asset when nothing was loaded yet.
	static void LoadBundled()
	{
		if (mLanguages.Length > 0 || mBundledTried) return;
		mBundledTried = true;
		string file = System.IO.Path.Combine(Resources.Root, "Localization.csv");
		if (Resources.Root.Length > 0 && System.IO.File.Exists(file)) LoadCSV(System.IO.File.ReadAllBytes(file));
	}

	/// <summary>The current language ("English" until set or loaded); setting it re-localizes every active UILocalize.
	/// Kept across starts in the file "Language" under Application.persistentDataPath, as NGUI keeps it in its player settings.</summary>
	public static string language
	{
		get
		{
			if (mLanguage == null) mLanguage = System.IO.File.Exists(LanguageFile) ? System.IO.File.ReadAllText(LanguageFile) : string.Empty;
			return string.IsNullOrEmpty(mLanguage) ? "English" : mLanguage;
		}
		set
		{
			mLanguage = value;
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(LanguageFile, value);
			UILocalize.LocalizeAll();
		}
	}

	static string LanguageFile { get { return System.IO.Path.Combine(Application.persistentDataPath, "Language"); } }

	/// <summary>
	/// Reads a CSV whose first row is KEY,&lt;language&gt;,&lt;language&gt;...; merge keeps the keys and languages loaded before.
	/// If the current language is not among the loaded ones, the first loaded language becomes current.
	/// </summary>
	public static bool LoadCSV(byte[] bytes, bool merge = false)
	{
		List<List<string>> rows = ReadCSV(bytes);
		if (rows.Count == 0 || rows[0].Count < 2) return false;

		List<string> header = rows[0];
		if (!merge)
		{
			mLanguages = new string[0];
			mDictionary = new Dictionary<string, string[]>();
		}

		// Column of the CSV -> index in mLanguages, adding the languages not known yet.
		int[] column = new int[header.Count];
		for (int c = 1; c < header.Count; c++)
		{
			int index = System.Array.IndexOf(mLanguages, header[c]);
			if (index < 0)
			{
				index = mLanguages.Length;
				System.Array.Resize(ref mLanguages, index + 1);
				mLanguages[index] = header[c];
				foreach (string key in new List<string>(mDictionary.Keys))
				{
					string[] values = mDictionary[key];
					System.Array.Resize(ref values, mLanguages.Length);
					mDictionary[key] = values;
				}
			}
			column[c] = index;
		}

		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] values;
			if (!mDictionary.TryGetValue(row[0], out values))
				mDictionary[row[0]] = values = new string[mLanguages.Length];
			for (int c = 1; c < row.Count && c < header.Count; c++)
				values[column[c]] = row[c];
		}

		if (System.Array.IndexOf(mLanguages, language) < 0) mLanguage = mLanguages[0];
		UILocalize.LocalizeAll();
		return true;
	}

	/// <summary>The text of the key in the current language, or the key itself when there is none.</summary>
	public static string Get(string key)
	{
		string[] values;
		int index = System.Array.IndexOf(mLanguages, language);
		if (key != null && index >= 0 && mDictionary.TryGetValue(key, out values) && values[index] != null)
			return values[index];
		return key;
	}

	#region CSV
	// Rows of fields: commas separate fields, double quotes enclose fields that hold commas, quotes ("" inside) or line breaks.
	static List<List<string>> ReadCSV(byte[] bytes)
	{
		string text = Encoding.UTF8.GetString(bytes);
		if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);

		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, rowHasData = false;

		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"') field.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (ch == '"') { quoted = true; rowHasData = true; }
			else if (ch == ',') { row.Add(Unescape(field)); rowHasData = true; }
			else if (ch == '\n' || ch == '\r')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				if (rowHasData || field.Length > 0) { row.Add(Unescape(field)); rows.Add(row); }
				row = new List<string>();
				rowHasData = false;
			}
			else field.Append(ch);
		}
		if (rowHasData || field.Length > 0) { row.Add(Unescape(field)); rows.Add(row); }
		return rows;
	}

	// A written "\n" in a cell stands for a line break.
	static string Unescape(StringBuilder field)
	{
		string value = field.ToString().Replace("\\n", "\n");
		field.Length = 0;
		return value;
	}
	#endregion
}

/// <summary>Sets the text of the UILabel on the same object from its key, on start and whenever the language changes.</summary>
[RequireComponent(typeof(UILabel))]
public class UILocalize : MonoBehaviour
{
	static readonly List<UILocalize> mActive = new List<UILocalize>();

	public string key;

	bool mStarted = false;

	protected virtual void OnEnable()
	{
		mActive.Add(this);
		if (mStarted) OnLocalize();
	}

	protected virtual void OnDisable()
	{
		mActive.Remove(this);
	}

	protected virtual void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	// Sets the label's text (empty texts are ignored).
	public void OnLocalize()
	{
		if (string.IsNullOrEmpty(key)) return;
		string text = Localization.Get(key);
		UILabel label = GetComponent<UILabel>();
		if (!string.IsNullOrEmpty(text) && label != null) label.text = text;
	}

	internal static void LocalizeAll()
	{
		foreach (UILocalize loc in mActive.ToArray())
			if (loc != null) loc.OnLocalize();
	}
}
