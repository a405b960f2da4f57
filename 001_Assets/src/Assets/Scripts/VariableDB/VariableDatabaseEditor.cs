/*
 * Draws a read-only debug list of every VariableDatabase key with its type and value in a scroll
 * view across the lower part of the screen. It is shown only while the console variable vardbedit
 * reads 1. A text field above the list filters keys by substring, and values come from
 * GetStringValue, so numbers appear as text.
 */
using System;
using UnityEngine;

/// <summary>
/// VariableDatabaseEditor... there is no actual editing of variables
/// but you can tell what they are
/// 
/// This contributes to Development Debugging
/// </summary>
public class VariableDatabaseEditor : GameSystem
{
    ConsoleVariable m_enabled = new ConsoleVariable("vardbedit");
    Vector2 m_scrollPos = Vector2.zero;

    string m_searchTerm = string.Empty;

    public VariableDatabaseEditor()
    {}


    override public void OnDrawDebugGUI()
    {
        if (m_enabled.Integer != 1)
            return;

        string[] keys;
        VariableDatabase vardb = Game.Acquire<VariableDatabase>();
        if (vardb == null)
            return;

        vardb.GetKeys(out keys);

        float h = 25;
        float w = Screen.width * 0.5f;

        Rect outrect = new Rect(5, Screen.height * 0.65f, w, Screen.height * 0.35f);
        GUI.Box(outrect, string.Empty);
        GUI.Box(outrect, string.Empty);

        m_searchTerm = GUI.TextField(new Rect(outrect.x+5, outrect.y+2, outrect.width-10,20), m_searchTerm);

        // Content height counts every key at 20 per row, not just those matching the filter.
        float scrollviewHeight = 20 * keys.Length;

        Rect scrollrect = new Rect(0, 0, w, scrollviewHeight);
        // Shifts the scroll area down by h so it sits under the search field.
        outrect.y += h;
        outrect.height -= h; 
        m_scrollPos = GUI.BeginScrollView(outrect, m_scrollPos, scrollrect);

        int index = 0;
        foreach (string key in keys)
        {
            if (m_searchTerm.Length > 0)
            {
                // string.Contains is case-sensitive, so "hp" does not match "HP".
                if ( ! key.Contains( m_searchTerm ))
                    continue;
            }

            // The index advances only for matches, so filtered rows pack together without gaps.
            float y = index* 20;
            GUI.Label(new Rect(5, y, w * 0.5f - 5, 25), key);

            string valtypename = vardb. GetType(key).ToString();
            GUI.Label(new Rect(w * 0.5f, y, w * 0.5f - 5, 25), valtypename);

            string valval = vardb.GetStringValue(key);
            GUI.Label(new Rect(w * 0.75f, y, w * 0.25f - 5, 25), valval);

            index++;

        }

        GUI.EndScrollView();
    }
}
