/*
 * Draws the bottom menu bar with Unity's immediate-mode GUI, on every call that runs it. One
 * layout cursor (u, v, w, h) moves from left to right. It first draws the controls for the current
 * camera view mode, chosen by a switch on scrMCamB.GetViewModeNr(). It then draws a right-aligned
 * row of toggle buttons, and the start of that row is worked out in advance from which optional
 * buttons will appear. Clicks go to scrMCamB, scrMConB, scrFI and AmbientSounds, or change the
 * showMap field and the menu content. The shared styles mmButton and hText and the global
 * GUI.color are changed while drawing and restored before the method returns.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class GuiBehaviour : MonoBehaviour
{
    /// <summary>
    /// All rectangles use the units that Gui.RectPC takes, and the code reads Event.current and
    /// calls GUI.Button. Unity supplies both only while it is processing GUI events.
    /// </summary>
    private void DrawPelsavikBottomMenu()
    {
        // r holds the rectangle of the current widget. iSize holds the size of the icon that sets
        // the width of the next button.
        Rect r;
        Vector2 iSize;
        float u = 0.0f;
        float v = 0.0f;
        float w = 0.0f;
        float h = 0.0f;

        // The bar runs from -0.004 to 1.004 across and ends at 1.007 at the bottom. With h = 0.071
        // its top is v = 1.007 - 0.071 = 0.936, so it reaches a little past the left, right and
        // bottom edges.
        w = 1.008f;
        h = 0.071f;
        u = -0.004f;
        v = 1.007f - h;

        // The hover is reported to scrMConB before any widget is drawn. This happens on every call
        // where the mouse is anywhere inside the whole bar, not only over a button.
        r = Gui.RectPC(u, v, w, h);          
        if (r.Contains(Event.current.mousePosition))
            scrMConB.MouseIsOnGui();

        // main background
        GUI.Label(r, string.Empty, mmBackground);
        DrawSimpleBorder(r, mainBorder, 1.0f);
                            
        // Each mode case moves the cursor 0.008 in and 0.007 down and sets h to 0.05. The
        // right-hand button row below reuses this v, so a mode number outside 0 to 6 leaves those
        // buttons at v = 0.936 instead of 0.943.
        switch (scrMCamB.GetViewModeNr())
        {
            // Orbit Camera
            case 0:
                // nText is fitted so that this label is 0.032 high. The same nText is then reused
                // for every label in the case, so all of them match.
                nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("orbitCamera_angle"), 0.032f, nText);
                u = u + 0.008f;
                v = v + 0.007f;
                // The label is exactly as wide as its measured text, so the next widget starts
                // 0.004 after the end of the text.
                w = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_angle"), nText);
                h = 0.05f;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("orbitCamera_angle"), nText);

                // The button width keeps the icon's aspect ratio at h = 0.05. For example, an icon
                // 64 px wide and 32 px high gives w = 0.05 * 64 / 32 = 0.1. The second button of
                // the pair reuses this w, so its icon is drawn at the first icon's proportions.
                iSize = Gui.GetImageSizePC(ocIcons[0], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // minus button
                // GUI.color tints whatever is drawn next, so the hover or normal tint must be set
                // before the button. The hover border is drawn after the button so that it lies on
                // top of it.
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                // RepeatButton returns true on each GUI pass while the mouse is held down. The
                // value therefore keeps changing in steps of 1.0 per pass for as long as the
                // button is pressed.
                if (GUI.RepeatButton(r, ocIcons[0], bcButton)) scrMCamB.ChangeOrbitAngle(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                // The two buttons of a pair touch each other with no gap. Only label groups are
                // separated by the larger 0.012 gap.
                u = u + w;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[1], bcButton)) scrMCamB.ChangeOrbitAngle(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_height"), nText);
                // The colour is reset to white before the label so that its text is not tinted by
                // the last button's hover or normal colour.
                GUI.color = Color.white;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("orbitCamera_height"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[2], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[2], bcButton)) scrMCamB.ChnageHeight(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h); // minus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[3], bcButton)) scrMCamB.ChnageHeight(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("orbitCamera_zoom"), nText);
                GUI.color = Color.white;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("orbitCamera_zoom"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[4], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // minus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[4], bcButton)) scrMCamB.ChangeOrbitRadius(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[5], bcButton)) scrMCamB.ChangeOrbitRadius(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                // White is restored so that the right-hand row starts from an untinted state.
                GUI.color = Color.white;
            break;
            // Free Camera
            case 1:
                // Free camera mode has no clickable controls. Its three icons are drawn with
                // GUI.Label and mcImage, so clicking them does nothing.
                nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("fpsCamera_move"), 0.032f, nText);
                u = u + 0.008f;
                v = v + 0.007f;
                w = Gui.CalcTextWidthPC(Texts.Get("fpsCamera_move"), nText);
                h = 0.05f;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("fpsCamera_move"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[6], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h);
                GUI.Label(r, ocIcons[6], mcImage);

                u = u + w + 0.004f;
                w = Gui.CalcTextWidthPC(Texts.Get("fpsCamera_or"), nText);
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("fpsCamera_or"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[7], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h);
                GUI.Label(r, ocIcons[7], mcImage);

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("fpsCamera_look"), nText);
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("fpsCamera_look"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[8], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h);
                GUI.Label(r, ocIcons[8], mcImage);
            break;
            // Animation Camera
            case 2:
                nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("animationCamera_play"), 0.032f, nText);
                u = u + 0.008f;
                v = v + 0.007f;                
                // The width is measured on the combined "play / pause" string, and the same
                // combined text is drawn, so the label fits both words.
                w = Gui.CalcTextWidthPC(Texts.Get("animationCamera_play") + " / " + Texts.Get("animationCamera_pause"), nText);
                h = 0.05f;
                r = Gui.RectPC(u, v, w, h);
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("animationCamera_play") + " / " + Texts.Get("animationCamera_pause"), nText);

                u = u + w + 0.004f;                
                iSize = Gui.GetImageSizePC(ocIcons[9], bcButton);
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h);
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                // A single button serves as both play and pause. While the animation is paused it
                // shows icon 9 and calls PlayAnimationCamera; otherwise it shows icon 10 and calls
                // PauseAnimationCamera. The icon therefore shows what a click will do. GUI.Button
                // fires once per click, unlike RepeatButton.
                if (scrMCamB.IsAnimationPaused())
                { if (GUI.Button(r, ocIcons[9], bcButton)) scrMCamB.PlayAnimationCamera(); }
                else
                { if (GUI.Button(r, ocIcons[10], bcButton)) scrMCamB.PauseAnimationCamera(); }
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                GUI.color = Color.white;

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("animationCamera_speedUp"), nText);
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("animationCamera_speedUp"), nText);

                u = u + w + 0.004f;
                // The speed-up button uses icon 12, while the speed-down button further on uses
                // icon 11.
                iSize = Gui.GetImageSizePC(ocIcons[12], bcButton);
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h);
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.Button(r, ocIcons[12], bcButton)) scrMCamB.FastForwardAnimationCamera();
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                GUI.color = Color.white;

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("animationCamera_speedDown"), nText);
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("animationCamera_speedDown"), nText);

                u = u + w + 0.004f;
                iSize = Gui.GetImageSizePC(ocIcons[11], bcButton);
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h);
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;              
                if (GUI.Button(r, ocIcons[11], bcButton)) scrMCamB.RewindAnimationCamera();
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);                

                GUI.color = Color.white;

                u = u + w + 0.0012f;
                // The speed text is read from scrMCamB again on each pass, and the width is
                // measured from that same text. After a speed button is clicked, the label shows
                // the new value on the next pass.
                w = Gui.CalcTextWidthPC(scrMCamB.AnimationSpeedToString(), nText);
                GUI.Label(Gui.RectPC(u, v, w, h), scrMCamB.AnimationSpeedToString(), nText);
            break;
            // Surround Camera
            case 3:
                // Modes 3 and 5 show only a fixed "NOT AVAILABLE" text that does not go through
                // Texts.Get. It is fitted to 0.036 high, slightly taller than the 0.032 used by
                // the other cases.
                nText = Gui.CalcFontSizeBasedOnHeight("NOT AVAILABLE", 0.036f, nText);
                u = u + 0.008f;
                v = v + 0.007f;
                w = Gui.CalcTextWidthPC("NOT AVAILABLE", nText);
                h = 0.05f;
                GUI.Label(Gui.RectPC(u, v, w, h), "NOT AVAILABLE", nText);
            break;
            // Area Gizmo
            case 4:
                // Area gizmo mode repeats the orbit controls. It uses the same icons and the same
                // scrMCamB angle, height and radius calls, and only the text keys differ.
                nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("areaGizmo_angle"), 0.032f, nText);
                u = u + 0.008f;
                v = v + 0.007f;
                w = Gui.CalcTextWidthPC(Texts.Get("areaGizmo_angle"), nText);
                h = 0.05f;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("areaGizmo_angle"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[0], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // minus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[0], bcButton)) scrMCamB.ChangeOrbitAngle(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[1], bcButton)) scrMCamB.ChangeOrbitAngle(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("areaGizmo_height"), nText);
                GUI.color = Color.white;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("areaGizmo_height"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[2], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[2], bcButton)) scrMCamB.ChnageHeight(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h); // minus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[3], bcButton)) scrMCamB.ChnageHeight(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("areaGizmo_zoom"), nText);
                GUI.color = Color.white;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("areaGizmo_zoom"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[4], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // minus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[4], bcButton)) scrMCamB.ChangeOrbitRadius(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[5], bcButton)) scrMCamB.ChangeOrbitRadius(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                GUI.color = Color.white;
            break;
            // Gizmo Editor
            case 5:
                nText = Gui.CalcFontSizeBasedOnHeight("NOT AVAILABLE", 0.036f, nText);
                u = u + 0.008f;
                v = v + 0.007f;
                w = Gui.CalcTextWidthPC("NOT AVAILABLE", nText);
                h = 0.05f;
                GUI.Label(Gui.RectPC(u, v, w, h), "NOT AVAILABLE", nText);
                break;
            // Elevation Camera
            case 6:
                // In elevation mode the view pair uses GUI.Button, so one click changes the
                // elevation by a single step. The movement, height and zoom pairs further on use
                // RepeatButton and keep changing while held.
                nText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("elevationCamera_view"), 0.032f, nText);
                u = u + 0.008f;
                v = v + 0.007f;
                w = Gui.CalcTextWidthPC(Texts.Get("elevationCamera_view"), nText);
                h = 0.05f;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("elevationCamera_view"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[0], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.Button(r, ocIcons[0], bcButton)) scrMCamB.ChangeElevation(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h); // minus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.Button(r, ocIcons[1], bcButton)) scrMCamB.ChangeElevation(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("elevationCamera_movement"), nText);
                GUI.color = Color.white;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("elevationCamera_movement"), nText);

                // The movement pair uses icons 13 and 14, which no other mode uses.
                iSize = Gui.GetImageSizePC(ocIcons[13], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h);
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[13], bcButton)) scrMCamB.ChangeElevationCameraMovement(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h);
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[14], bcButton)) scrMCamB.ChangeElevationCameraMovement(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("elevationCamera_height"), nText);
                GUI.color = Color.white;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("elevationCamera_height"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[2], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[2], bcButton)) scrMCamB.ChangeElevationCameraHeight(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h); // minus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[3], bcButton)) scrMCamB.ChangeElevationCameraHeight(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w + 0.012f;
                w = Gui.CalcTextWidthPC(Texts.Get("elevationCamera_zoom"), nText);
                GUI.color = Color.white;
                GUI.Label(Gui.RectPC(u, v, w, h), Texts.Get("elevationCamera_zoom"), nText);

                iSize = Gui.GetImageSizePC(ocIcons[4], bcButton);
                u = u + w + 0.004f;
                w = h * iSize.x / iSize.y;
                r = Gui.RectPC(u, v, w, h); // minus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[4], bcButton)) scrMCamB.ChangeElevationCameraRadius(-1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                u = u + w;
                r = Gui.RectPC(u, v, w, h); // plus button
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else
                    GUI.color = pelsavikIconNormalColor;
                if (GUI.RepeatButton(r, ocIcons[5], bcButton)) scrMCamB.ChangeElevationCameraRadius(1.0f);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);

                GUI.color = Color.white;
                break;
        }

        // button right
        mmButton.padding = new RectOffset(2, 2, 2, 2);
        // mmButton is a shared style. Its padding was narrowed to 2 px on every side just above
        // and is put back to mainButtonPadding at the end, so other widgets drawn with mmButton
        // keep their own padding. Every right-hand button takes its width from pelsavikIcons[0] at
        // h = 0.05, so they all share one size whatever their own icons are.
        iSize = Gui.GetImageSizePC(pelsavikIcons[0], mmButton);
        h = 0.05f;
        w = h * iSize.x / iSize.y;
        // The row is placed so that it ends 0.008 short of the right edge. With n slots of w +
        // 0.008, u = 1 - n * (w + 0.008), and the right edge of the last button is 1 - 0.008. The
        // mega grab, fullscreen, quality and exit buttons are always drawn, which accounts for the
        // 4. For a square icon, w = 0.05 gives slots of 0.058 and u = 1 - 0.232 = 0.768.
        u = 1.0f - 4.0f * (w + 0.008f);

        // Each check here reserves one more slot and matches the condition that draws that button
        // below. With sound and mirror also present, u = 0.768 - 2 * 0.058 = 0.652. If a check
        // here and its drawing condition differ, the row either spills past the right edge or
        // leaves a gap.
        if (AmbientSounds.Get != null) u = u - (w + 0.008f);
        if (scrMConB.isMirrorReflectionAvailable) u = u - (w + 0.008f);
        if (scrMConB.FlatEditMode)
        {
            if (scrMConB.AreMapsAvailable)
            {
                // The map slot is reserved only in view modes 1 and 2, the same test used when the
                // maps button is drawn.
                if (scrMCamB.GetViewModeNr() == 1 || scrMCamB.GetViewModeNr() == 2) u = u - (w + 0.008f);
            }
            if (scrFI.AreSurroundingsAvailable && scrFI.AreSurroundingsEnabled) u = u - (w + 0.008f);
        }

        // flat infos text
        if (pelsavikMenuVersion == MenuVersion.III && scrMConB.FlatEditMode)
        {
            hText.font = headerFontBold;
            // The font size is fitted so that the active flat's full-name text is 0.032 high,
            // while the label itself shows the view mode's full name.
            hText = Gui.CalcFontSizeBasedOnHeight(Texts.Get("flatTypes_s" + activeFlatSetNr + "f" + activeFlatNr + "-fullName"), 0.032f, hText);
            hText.alignment = TextAnchor.MiddleCenter;
            
            GUIContent gc = new GUIContent(Texts.Get("ViewMode_" + scrMCamB.GetViewModeNr() + "_FullName"));

            float localWidth = Gui.CalcContentWidthPC(gc, hText);
            r = Gui.RectPC((u - localWidth - 0.016f), v, localWidth, h); 
            GUI.Label(r, gc, hText);

            // Font and alignment are set back because hText is shared, but the fitted font size is
            // left as computed.
            hText.font = headerFont;
            hText.alignment = TextAnchor.MiddleLeft;
        }

        // mega grab button
        r = Gui.RectPC(u, v, w, h);
        // The tooltip travels inside the GUIContent. Unlike the buttons after it, this one draws
        // no hover border.
        GUIContent c = new GUIContent(megaGrabIcon, Texts.Get("MegaGrab-Tooltip"));
        // Tint priority is hover first, then active, then normal. The button counts as active
        // while its MegaGrab panel is the current menu content.
        if (r.Contains(Event.current.mousePosition))
            GUI.color = pelsavikIconHoverColor;
        else if (pelsavikMenuContent == MenuContent.MegaGrab)
            GUI.color = pelsavikIconActiveColor;
        else
            GUI.color = pelsavikIconNormalColor;
        if (GUI.Button(r, c, mmButton))
        {
            // A second click closes the panel, so the button toggles the menu content between
            // MegaGrab and None.
            if (pelsavikMenuContent == MenuContent.MegaGrab)
                ChangePelsavikMenuContent(MenuContent.None);
            else
                ChangePelsavikMenuContent(MenuContent.MegaGrab);
        }
        // Each button that is drawn must move the cursor exactly one slot, so that the row fills
        // the space reserved above.
        u = u + w + 0.008f;

        // fullscreen button
        r = Gui.RectPC(u, v, w, h);
        if (r.Contains(Event.current.mousePosition))
            GUI.color = pelsavikIconHoverColor;
        else if (Screen.fullScreen == true)
            GUI.color = pelsavikIconActiveColor;
        else
            GUI.color = pelsavikIconNormalColor;
        
        // The tooltip key follows the current fullscreen state.
        if(Screen.fullScreen == true)
            c = new GUIContent(pelsavikIcons[0], Texts.Get("FullscreenOn-Tooltip"));
        else
            c = new GUIContent(pelsavikIcons[0], Texts.Get("FullscreenOff-Tooltip"));
        if (GUI.Button(r, c, mmButton))
        {
            // The click asks scrMConB for the opposite of the current Screen.fullScreen value.
            if (Screen.fullScreen == true)
                scrMConB.ApplyFullScreen(false);
            else
                scrMConB.ApplyFullScreen(true);
        }
        if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);
        u = u + w + 0.008f;

        // high quality button
        r = Gui.RectPC(u, v, w, h);
        if (r.Contains(Event.current.mousePosition))
            GUI.color = pelsavikIconHoverColor;
        else if (scrMConB.GetQualityLevel() == 2)
            GUI.color = pelsavikIconActiveColor;
        else
            GUI.color = pelsavikIconNormalColor;

        if (scrMConB.GetQualityLevel() == 2)
            c = new GUIContent(pelsavikIcons[1], Texts.Get("QualityOn-Tooltip"));
        else
            c = new GUIContent(pelsavikIcons[1], Texts.Get("QualityOff-Tooltip"));
        if (GUI.Button(r, c, mmButton))
        {
            if (scrMConB.GetQualityLevel() == 2)
                scrMConB.ApplyQualityLevel(1);
            else
                scrMConB.ApplyQualityLevel(2);
        }
        if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);
        u = u + w + 0.008f;

        // sound button
        if (AmbientSounds.Get != null)
        {
            r = Gui.RectPC(u, v, w, h);
            if (r.Contains(Event.current.mousePosition))
                GUI.color = pelsavikIconHoverColor;
            else if(AmbientSounds.Get.IsPlaying)
                GUI.color = pelsavikIconActiveColor;
            else
                GUI.color = pelsavikIconNormalColor;

            if(AmbientSounds.Get.IsPlaying)
                c = new GUIContent(pelsavikIcons[2], Texts.Get("SoundOn-Tooltip"));
            else
                c = new GUIContent(pelsavikIcons[2], Texts.Get("SoundOff-Tooltip"));
            if (GUI.Button(r, c, mmButton))
            {
                // The click toggles playback based on IsPlaying as read at the moment of the
                // click, calling Play(false) or Stop(false).
                if(!AmbientSounds.Get.IsPlaying)
                    AmbientSounds.Get.Play(false);
                else
                    AmbientSounds.Get.Stop(false);
            }
            if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);
            u = u + w + 0.008f;
        }
        
        // mirror button
        if (scrMConB.isMirrorReflectionAvailable)
        {
            r = Gui.RectPC(u, v, w, h);
            // Outside flat edit mode, the mirror button is drawn as a Label, so it cannot be
            // clicked. It still shows the active tint and the hover border, with the disabled
            // tooltip, but it has no hover tint.
            if (scrMConB.FlatEditMode)
            {
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else if (scrMConB.IsMirrorReflectionActive())
                    GUI.color = pelsavikIconActiveColor;
                else
                    GUI.color = pelsavikIconNormalColor;

                if (scrMConB.IsMirrorReflectionActive())
                    c = new GUIContent(pelsavikIcons[3], Texts.Get("MirrorOn-Tooltip"));
                else
                    c = new GUIContent(pelsavikIcons[3], Texts.Get("MirrorOff-Tooltip"));
                if (GUI.Button(r, c, mmButton))
                {
                    // Any open panel is closed before the mirror reflection is triggered.
                    ChangePelsavikMenuContent(MenuContent.None);
                    scrMConB.DoMirrorReflection();
                }
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, mainButtonBorderHover, 1.0f);
            }
            else
            {
                if (scrMConB.IsMirrorReflectionActive())
                    GUI.color = pelsavikIconActiveColor;
                else
                    GUI.color = pelsavikIconNormalColor;

                c = new GUIContent(pelsavikIcons[3], Texts.Get("MirrorDisabled-Tooltip"));
                GUI.Label(r, c, mmButton);
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, mainButtonBorderHover, 1.0f);
            }
            u = u + w + 0.008f;
        }

        // flat buttons
        if (scrMConB.FlatEditMode)
        {
            // maps button
            if (scrMConB.AreMapsAvailable)
            {
                // The maps button appears only in view modes 1 and 2, and only when maps are
                // available.
                if (scrMCamB.GetViewModeNr() == 1 || scrMCamB.GetViewModeNr() == 2)
                {
                    r = Gui.RectPC(u, v, w, h);
                    if (r.Contains(Event.current.mousePosition))
                        GUI.color = pelsavikIconHoverColor;
                    else if (showMap)
                        GUI.color = pelsavikIconActiveColor;
                    else
                        GUI.color = pelsavikIconNormalColor;

                    if (showMap)
                        c = new GUIContent(pelsavikIcons[4], Texts.Get("MapsOn-Tooltip"));
                    else
                        c = new GUIContent(pelsavikIcons[4], Texts.Get("MapsOff-Tooltip"));
                    if (GUI.Button(r, c, mmButton))
                    {
                        // Clicking flips the showMap field, and its current value also drives the
                        // tint and the tooltip.
                        if (showMap) showMap = false;
                        else showMap = true;
                    }
                    if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, mainButtonBorderHover, 1.0f);
                    u = u + w + 0.008f;
                }
            }

            // surroundings button
            if (scrFI.AreSurroundingsAvailable && scrFI.AreSurroundingsEnabled)
            {
                r = Gui.RectPC(u, v, w, h);
                if (r.Contains(Event.current.mousePosition))
                    GUI.color = pelsavikIconHoverColor;
                else if(scrFI.AreSurroundingsVisible)
                    GUI.color = pelsavikIconActiveColor;
                else
                    GUI.color = pelsavikIconNormalColor;

                c = new GUIContent(pelsavikIcons[5], Texts.Get("Surroundings-Tooltip"));
                if (GUI.Button(r, c, mmButton))
                {
                    // When the surroundings are visible a click hides them with
                    // HideSurroundings(true); otherwise HideSurroundings(false) shows them. The
                    // active tint follows AreSurroundingsVisible.
                    if(scrFI.AreSurroundingsVisible)
                        scrFI.HideSurroundings(true);
                    else
                        scrFI.HideSurroundings(false);                    
                }
                if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, mainButtonBorderHover, 1.0f);
                u = u + w + 0.008f;
            }
        }

        // exit
        r = Gui.RectPC(u, v, w, h);
        if (r.Contains(Event.current.mousePosition))
            GUI.color = pelsavikIconHoverColor;
        else if (pelsavikMenuContent == MenuContent.ExitMenu)
            GUI.color = pelsavikIconActiveColor;
        else
            GUI.color = pelsavikIconNormalColor;
        if (GUI.Button(r, new GUIContent(pelsavikIcons[7], Texts.Get("Exit-Tooltip")), mmButton))
        {
            // The exit button toggles the ExitMenu panel the same way the mega grab button toggles
            // its own panel.
            if(pelsavikMenuContent == MenuContent.ExitMenu)
                ChangePelsavikMenuContent(MenuContent.None);
            else
                ChangePelsavikMenuContent(MenuContent.ExitMenu);
        }
        if (r.Contains(Event.current.mousePosition)) DrawSimpleBorder(r, controlsButtonBorderHover, 1.0f);
        u = u + w + 0.008f;

        // The padding is restored and the tint reset to white, so GUI drawn after this method in
        // the same pass is not affected.
        mmButton.padding = mainButtonPadding;
        GUI.color = Color.white;
    }
}
