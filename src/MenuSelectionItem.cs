using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>A menu entry the controller can select; hints name the items to go to per direction.</summary>
public class MenuSelectionItem : MonoBehaviour
{
    public MenuSelectionItem counterpart;
    public List<MenuSelectionItem> leftHints = new List<MenuSelectionItem>();
    public List<MenuSelectionItem> rightHints = new List<MenuSelectionItem>();
    public List<MenuSelectionItem> topHints = new List<MenuSelectionItem>();
    public List<MenuSelectionItem> bottomHints = new List<MenuSelectionItem>();
    public Color highlightColor = new Color(1f, 0.92f, 0.016f, 1f);
    public Color normalColor = new Color(1f, 1f, 1f, 1f);
    public bool highlighted;

    public void Highlight()
    {
        SetHighlight(true);
    }

    public void UnHighlight()
    {
        SetHighlight(false);
    }

    void SetHighlight(bool on)
    {
        highlighted = on;
        Graphic graphic = GetComponent<Graphic>();
        if (graphic != null)
            graphic.color = on ? highlightColor : normalColor;
    }

    /// <summary>Returns true when the item uses the input itself (then there is no navigation).</summary>
    public virtual bool ConsumeInput(Vector2 vec)
    {
        return false;
    }
}
