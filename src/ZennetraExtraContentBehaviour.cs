/*
 * Draws a small corner panel with two toggle buttons, one that pauses or plays an audio source and
 * one that shows or hides a set of arrow objects. Start finds the GUI, main controller and camera
 * objects by name, builds the panel and button styles from the GUI's textures and colours, and
 * registers external content with the GUI. OnGUI draws the panel only in the 3D view, under
 * conditions that depend on whether flat editor mode is available.
 */
using UnityEngine;

public class ZennetraExtraContentBehaviour : MonoBehaviour
{

	public Texture iconOn;
	public Texture iconOff;

	public GameObject[] arrows;

	private GuiBehaviour scrGUIB;
	private MainControllerBehaviour scrMConB;
	private MainCameraBehaviour scrMCamB;

	private GUIStyle background;
	private GUIStyle button;

	public AudioSource audioSource;

	// Use this for initialization
	void Start ()
	{
		GameObject goGUI = GameObject.Find("GUI");
		scrGUIB = goGUI.GetComponent<GuiBehaviour>();

		GameObject goMainC = GameObject.Find("Main Controller");
		scrMConB = goMainC.GetComponent<MainControllerBehaviour>();

		GameObject goMCam = GameObject.Find("Camera");
		scrMCamB = goMCam.GetComponent<MainCameraBehaviour>();

		background = new GUIStyle();
		// The double cast throws if the GUI's texture is not a Texture2D.
		background.normal.background = (Texture2D)(object)scrGUIB.mainBackground;
		background.stretchWidth = true;
		background.stretchHeight = true;

		button = new GUIStyle();
		button.normal.background = (Texture2D)(object)scrGUIB.mainButton;
		button.normal.textColor = scrGUIB.textNormalColor;
		button.hover.background = (Texture2D)(object)scrGUIB.mainButtonHover;
		button.hover.textColor = scrGUIB.textHoverColor;
		button.font = scrGUIB.textFont;
		button.fontSize = 14;
		button.imagePosition = ImagePosition.ImageLeft;
		button.alignment = TextAnchor.MiddleLeft;

		scrGUIB.DrawExternalContent(true);

	}
	
	void OnGUI ()
	{
		// A lower GUI depth draws this panel above GUI code using higher depths.
		GUI.depth = -1;

		if(scrGUIB.Drawing3dView()) {
			if (scrMConB.IsFlatEditorModeAvailable() == false) {
				// Without flat editor mode, only view modes below 3 show the panel. With it, the
				// flat editor menu has to be open and the product list hidden.
				if (scrMCamB.GetViewModeNr() < 3) {
					DrawGUI();
				}
			} else {
				if (scrGUIB.IsFlatEditorMenuVisible() == true && scrMConB.GetFlatEditorScript().IsProductList() == false) {
					DrawGUI();
				}
			}
		}
	}



	private void DrawGUI() {

		Rect position = Gui.RectPC(0.786f, 0.913f, 0.215f, 0.088f);
		if (position.Contains(Event.current.mousePosition)) {
			// Tells the main controller that the mouse is over GUI whenever the pointer is inside
			// the panel.
			scrMConB.MouseIsOnGui();
		}

		GUI.Label(position, string.Empty, background);
		Gui.DrawSimpleBorder(position, scrGUIB.mainBorder, 1);

		// Sizes the font from the "sound_off" text so both buttons share one font size whatever
		// their state.
		button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("sound_off"), 0.026f, button);

		GUIContent content;
		if (audioSource.isPlaying) {
			content = new GUIContent(Texts.Get("sound_on"), iconOn);
		} else {
			content = new GUIContent(Texts.Get("sound_off"), iconOff);
		}
		position = Gui.RectPC(0.791f, 0.920f, Gui.CalcContentWidthPC(content, button), 0.030f);
		if (GUI.Button (position, content, button)) {

			if (audioSource.isPlaying) {
				MuteSound(true);
			} else {
				MuteSound(false);
			}

		}

		// The label reflects only the first arrow, so the array must have at least one element.
		if (arrows[0].activeInHierarchy) {
			content = new GUIContent(Texts.Get("arrows_on"), iconOn);
		} else {
			content = new GUIContent(Texts.Get("arrows_off"), iconOff);
		}
		position = Gui.RectPC(0.791f, 0.962f, Gui.CalcContentWidthPC(content, button), 0.030f);
		if (GUI.Button (position, content, button)) {
			
			for (int i = 0; i < arrows.Length; i++) {
				// Each arrow flips from its own state, so arrows that start out of step stay out
				// of step.
				arrows[i].SetActive(!arrows[i].activeInHierarchy);
			}
			
		}
		
	}



	/// <summary>
	/// Pause is used for muting, and the button's state follows audioSource.isPlaying.
	/// </summary>
	private void MuteSound(bool mute) {

		if (mute) {
			audioSource.Pause();
		} else {
			audioSource.Play();
		}
		
	}

}
