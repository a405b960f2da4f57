/*
 * Property attribute that only stores a tooltip string for editor display.
 */
using UnityEngine;

public class Tooltip : PropertyAttribute {
    public string EditorTooltip;
    public Tooltip(string EditorTooltip) {
        this.EditorTooltip = EditorTooltip;
    }
}
