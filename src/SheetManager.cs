using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The game's data sheets, loaded on first use from the text assets in Resources.
/// Sheet format: plain CSV, one row a line. The first line is a header and is skipped. The first
/// column is the row key, unique within the sheet; the other cells, in file order and with empty
/// ones kept, are the row's value. A cell holding a comma or a quote is wrapped in double quotes,
/// with a quote inside written twice. Blank lines are skipped.
/// </summary>
public static class SheetManager
{
    static readonly string[] SheetNames =
    {
        "LevelData", "CheckpointData", "AchievementsData", "EnemiesData", "GeneralSettings",
        "TankRidersData", "StreaksData", "PowerUpsData", "TankTiersData", "locsheet"
    };

    const string LocalizationSheet = "locsheet";

    static Dictionary<string, Dictionary<string, string[]>> dictionaries;

    /// <summary>
    /// Sheet name, then row key, then the cells after the key. Rows keep file order.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string[]>> Dictionaries
    {
        get
        {
            // Loaded on first access, so any Awake can read the sheets.
            if (dictionaries == null)
            {
                LoadSheets();
            }
            return dictionaries;
        }
    }

    static void LoadSheets()
    {
        dictionaries = new Dictionary<string, Dictionary<string, string[]>>();
        foreach (string sheetName in SheetNames)
        {
            dictionaries.Add(sheetName, ParseSheet(Resources.Load<TextAsset>(sheetName).text));
        }
    }

    static Dictionary<string, string[]> ParseSheet(string text)
    {
        var rows = new Dictionary<string, string[]>();
        string[] lines = text.Replace("\r", "").Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }

            List<string> cells = ParseLine(lines[i]);
            // Add throws on a duplicate key.
            rows.Add(cells[0], cells.GetRange(1, cells.Count - 1).ToArray());
        }
        return rows;
    }

    static List<string> ParseLine(string line)
    {
        var cells = new List<string>();
        var cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                cells.Add(cell.ToString());
                cell.Length = 0;
            }
            else
            {
                cell.Append(c);
            }
        }
        cells.Add(cell.ToString());
        return cells;
    }

    /// <summary>
    /// The text of a label from the localization sheet, for a reference such as "lbl_enemy_tank_name"
    /// held in another sheet. An unknown reference comes back unchanged.
    /// </summary>
    public static string GetTextFromReference(string reference)
    {
        string[] row;
        if (Dictionaries[LocalizationSheet].TryGetValue(reference, out row))
        {
            return row[0];
        }
        return reference;
    }

    public static string ReplaceText(string text, string sheetName)
    {
        bool valid;
        return ReplaceText(text, sheetName, out valid);
    }

    /// <summary>
    /// Replaces every {key} in the text with that row's first cell in the sheet, so
    /// "{lbl_ingame_new_highscore}" becomes its label. A key missing from the sheet stays as it is
    /// and makes valid false.
    /// </summary>
    public static string ReplaceText(string text, string sheetName, out bool valid)
    {
        var sheet = Dictionaries[sheetName];
        bool allFound = true;
        string result = Regex.Replace(text, @"\{([^{}]+)\}", match =>
        {
            string[] row;
            if (sheet.TryGetValue(match.Groups[1].Value, out row))
            {
                return row[0];
            }
            allFound = false;
            return match.Value;
        });
        valid = allFound;
        return result;
    }
}
