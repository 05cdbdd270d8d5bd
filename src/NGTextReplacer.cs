using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one of its entries on the Text it sits on. Each entry is a text with sheet ids, such as
/// "{lbl_x}", resolved through the "locsheet" sheet; the insert values then replace the
/// placeholders {0}, {1}, ... of the resolved text. The values stay when the entry is switched.
/// </summary>
[RequireComponent(typeof(Text))]
public class NGTextReplacer : MonoBehaviour
{
    public List<string> entries = new List<string>();

    private int currentEntry;
    private string[] insertValues = new string[0];
    private Text text;

    public void SwitchEntry(int index)
    {
        currentEntry = index;
        UpdateText();
    }

    public void SetInsertValues(string[] values)
    {
        insertValues = values;
        UpdateText();
    }

    /// <summary>
    /// Renders at once, so it also works on an inactive object and before Awake.
    /// </summary>
    private void UpdateText()
    {
        if (text == null)
            text = GetComponent<Text>();

        string value = SheetManager.ReplaceText(entries[currentEntry], "locsheet");
        for (int i = 0; i < insertValues.Length; i++)
        {
            value = value.Replace("{" + i + "}", insertValues[i]);
        }
        text.text = value;
    }
}
