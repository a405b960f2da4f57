using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Labels and user data are parallel lists; entry i of each belongs together.
/// </summary>
public class UIListBox
{
    private int m_index = 0;
    private List<string> m_labels = new List<string>();
    private List<object> m_userdata = new List<object>();

    private Rect m_rect = new Rect();
    GUIStyle m_style = new GUIStyle();
    GUIStyle m_labelStyle = new GUIStyle();

    public UIListBox (Rect rect)
    {
        // Insets the area by one pixel per side: x 10, width 100 becomes x 11, width 98.
        m_rect = rect;
        m_rect.x++;
        m_rect.width -= 2;
    }

    public UIListBox (Rect rect, GUIStyle style, GUIStyle labelStyle)
    {
        m_rect = rect;
        m_rect.x++;
        m_rect.width -= 2;
        m_style = style;
        m_labelStyle = labelStyle;
    }

    public int Count { get { return m_labels.Count; } }
    public int Selection { get { return m_index; } }

    /// <summary>
    /// Adds a String to the ListBox and ties it with an object used for user data
    /// </summary>
    /// <param name="label"></param>
    /// <param name="userdata"></param>
    public void AddString (string label, object userdata = null)
    {
        m_labels.Add(label);
        if (userdata == null)
        {
            // A placeholder keeps both lists the same length and the selected user data non-null.
            m_userdata.Add(new object());
        } else
        {
            m_userdata.Add(userdata);
        }
    }

    /// <summary>
    /// Clear all entries from the ListBox
    /// </summary>
    public void Reset ()
    {
        // The index goes back to zero with the clear so Selection never points past the end.
        m_index = 0;
        m_labels.Clear();
        m_userdata.Clear();
    }

    /// <summary>
    /// Get the currently selected label string
    /// </summary>
    /// <returns></returns>
    public string GetSelectionString ()
    {
        if (m_labels.Count < 1)
        {
            return "No Entries";
        }

        return m_labels[Selection];
    }


    /// <summary>
    /// Get the user data attached to the currently selected label
    /// </summary>
    /// <returns></returns>
    public object GetSelectionUserData ()
    {
        if (m_userdata.Count < 1)
        {
            return new object();
        }

        return m_userdata[Selection];
    }

    /// <summary>
    /// Increment the current selection index
    /// </summary>
    /// <returns></returns>
    public int IncrementSelection ()
    {
        if (m_labels.Count < 1)
        {
            return 0;
        }
            

        // Wraps to the first entry after the last: with three entries, 2 goes to 0.
        if ((m_index) < (m_labels.Count - 1))
        {
            return ++m_index;
        } else
        {
            m_index = 0;
            return m_index;
        }
    }

    /// <summary>
    /// Decrement the current selection index
    /// </summary>
    /// <returns></returns>
    public int DecrementSelection ()
    {
        if (m_labels.Count < 1)
        {
            return 0;
        }

        if ((m_index) > 0)
        {
            return --m_index;
        } else
        {
            // Wraps from the first entry to the last.
            m_index = m_labels.Count - 1;
            return m_index;
        }
    }



    /// <summary>
    /// Draw the list box
    /// </summary>
    public void Draw ()
    {
        int index = 0;
        int height = 20;
        foreach (string l in m_labels)
        {
            Rect rect = new Rect(m_rect);
            // Rows are a fixed 20 high, stacked down from the top; the third row starts at y + 40.
            rect.y = m_rect.y + (index * height);
            rect.height = height;

            if (index == Selection)
            {
                GUI.Box(rect, new GUIContent(l), m_style);
            } else
            {
                GUI.Label(rect, new GUIContent(l), m_labelStyle);
            }

            ++index;
        }
    }
}
