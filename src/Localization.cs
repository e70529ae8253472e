using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The game's texts in the current language (GameModel.language), from the string table
/// Resources "Documents/Localization": tab-separated rows, the string id or key first, then one
/// column per Language value in the enum's order; the first row names the columns. An empty cell
/// falls back to English. "\n" in a cell is a line break.
/// A text is asked for by number, by key (most keys are the English text itself) or by Key.
/// A key that the table lacks is given back as it is, so English keys read right anyway.
/// </summary>
public class Localization
{
	/// <summary>
	/// Keys named in the code; each has a row under its name.
	/// </summary>
	public enum Key
	{
		INTERNET_NEEDED_TO_SHOP
	}

	private const string TABLE_FILE = "Documents/Localization";
	private const int ENGLISH_COLUMN = 1;

	private static Dictionary<string, string[]> table;

	#region Lookups
	public static string GetLocalizedString(int iID)
	{
		return GetLocalizedString(iID.ToString(CultureInfo.InvariantCulture));
	}

	public static string GetLocalizedString(Key iKey)
	{
		return GetLocalizedString(iKey.ToString());
	}

	/// <summary>
	/// The text of the row in the current language; the key itself when there is no row, never
	/// null.
	/// </summary>
	public static string GetLocalizedString(string iKey)
	{
		if (iKey == null)
		{
			return string.Empty;
		}

		string[] aRow;
		if (!GetTable().TryGetValue(iKey, out aRow))
		{
			if (GameModel.isTestMode)
			{
				Debug.LogWarning("Localization: no text for \"" + iKey + "\"");
			}
			return iKey;
		}

		int aColumn = (int)GameModel.language + ENGLISH_COLUMN;
		if (aColumn < aRow.Length && aRow[aColumn].Length > 0)
		{
			return aRow[aColumn];
		}
		return aRow.Length > ENGLISH_COLUMN ? aRow[ENGLISH_COLUMN] : iKey;
	}

	/// <summary>
	/// The word for coins that follows an amount ("1 coin", "50 coins").
	/// </summary>
	public static string GetCoinString(float iAmount)
	{
		return GetLocalizedString(iAmount == 1f ? "coin" : "coins");
	}

	/// <summary>
	/// The word for diamonds that follows an amount ("1 diamond", "5 diamonds").
	/// </summary>
	public static string GetDiamondString(float iAmount)
	{
		return GetLocalizedString(iAmount == 1f ? "diamond" : "diamonds");
	}
	#endregion

	#region Table
	/// <summary>
	/// The table, read on first use. A missing file gives an empty table for now and is looked for
	/// again on the next lookup.
	/// </summary>
	private static Dictionary<string, string[]> GetTable()
	{
		if (table != null)
		{
			return table;
		}

		TextAsset aText = Resources.Load(TABLE_FILE, typeof(TextAsset)) as TextAsset;
		if (aText == null)
		{
			Debug.LogError("Can't load " + TABLE_FILE);
			return new Dictionary<string, string[]>();
		}
		table = ReadTable(aText.text);
		return table;
	}

	private static Dictionary<string, string[]> ReadTable(string iText)
	{
		Dictionary<string, string[]> aTable = new Dictionary<string, string[]>();

		string[] lines = iText.Split('\n');
		// The first row names the columns.
		for (int i = 1; i < lines.Length; i++)
		{
			string aLine = lines[i].TrimEnd('\r');
			if (aLine.Trim().Length == 0)
			{
				continue;
			}

			string[] cells = aLine.Split('\t');
			for (int j = 1; j < cells.Length; j++)
			{
				cells[j] = cells[j].Replace("\\n", "\n");
			}

			// On a repeated key the first row wins.
			if (!aTable.ContainsKey(cells[0]))
			{
				aTable.Add(cells[0], cells);
			}
		}
		return aTable;
	}
	#endregion
}
