/*
 * Drawing helpers for the immediate-mode GUI of GuiBehaviour, plus the enums that name its menus,
 * editor modes and quality levels. The helpers are meant to be called during a GUI pass. The
 * button helpers return true on the frame their button is clicked. The colour helpers tint
 * GUI.color only for their own control and then set it back to white.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public partial class GuiBehaviour : MonoBehaviour {
    public enum MenuVersion { I, II, III, IV, V, VI, VII, VIII, IX, X };
    public enum MenuContent {
        None, ViewModes, MegaGrab, Network, Help, EditList, EditOptions, HideList, HomeFurnishings, Design,
        Vegetation, GardenFurnishings, AreaGizmo, Daytimes, GardenSelection, GardenReplace, HomeSelection, FlatInfo,
        ElevationBackground, HomeFurnishings2, HomeSelection2, HomeReplace, GardenPaths, GardenEditors, ExitMenu,
        NotCustomizable
    };
    public enum ExtraMenu { None, Page, ContactForm, ContactPage }
    public enum FlatEditorMode { None, Furnishing, Selected };
    /// <summary>
    /// SD and HD have explicit values 1 and 2 instead of the default 0 and 1, so casts to and from
    /// int use those numbers.
    /// </summary>
    public enum QualityLevels { SD = 1, HD = 2 };


    // DRAW FUNCTIONS START
    //...Draw double vertical interspace...//
    private void DrawDoubleVerticalInterspace(Rect rectPx, Texture leftTexture, Texture rightTexture, float interspaceWidthPx) {
        // The two halves meet at the horizontal centre of rectPx. For example, x 100, width 200
        // and interspace 20 give a left label at x 190 and a right one at x 200, each 10 wide and
        // as tall as rectPx.
        Vector2 centerPosition = Vector2.zero;
        centerPosition.x = rectPx.x + (rectPx.width / 2);
        centerPosition.y = rectPx.y;
        simpleBorder.normal.background = (Texture2D)leftTexture;
        GUI.Label(new Rect(centerPosition.x - interspaceWidthPx / 2, centerPosition.y, interspaceWidthPx / 2, rectPx.height), string.Empty, simpleBorder);
        simpleBorder.normal.background = (Texture2D)rightTexture;
        GUI.Label(new Rect(centerPosition.x, centerPosition.y, interspaceWidthPx / 2, rectPx.height), string.Empty, simpleBorder);
    }

    //...Draw buttons...//
    private bool DrawSbButton(Rect rect, GUIContent content, bool active) {
        if (active) {
            sbButtonActive.normal.textColor = textActiveColor;
            sTemp = sbButtonActive;
        }
        else {
            sTemp = sbButton;
            // Text colours are written into the shared styles, so the hover colour holds only
            // because it is set again on every call.
            if (rect.Contains(Event.current.mousePosition)) {
                sbButton.normal.textColor = textHoverColor;
            }
            else {
                sbButton.normal.textColor = textNormalColor;
            }
        }
        if (GUI.Button(rect, content, sTemp)) {
            return true;
        }
        return false;
    }

    private bool DrawColorButton(Rect rect, int setNr, int colorNr) {
        GUI.color = FlatDB.GetDyeColor(setNr, colorNr);
        bTemp = false;
        if (GUI.Button(rect, colorIconBackground, icButton)) {
            bTemp = true;
        }
        GUI.color = Color.white;
        return bTemp;
    }

    private void DrawColorLabel(Rect rect, int setNr, int colorNr) {
        GUI.color = FlatDB.GetDyeColor(setNr, colorNr);
        GUI.Label(rect, colorIconBackground, icButton);
        GUI.color = Color.white;
    }
    // DRAW FUNCTIONS END
}
