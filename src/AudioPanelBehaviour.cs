/*
 * Draws a small sound toggle panel with immediate-mode GUI, using textures, colors and font from
 * the GuiBehaviour on the "GUI" object. Each OnGUI pass checks controller, camera and GUI state to
 * decide whether the panel shows. DrawGUI then paints a background and a button whose label
 * follows whether this object's AudioSource is playing, and clicking the button pauses or plays
 * it.
 */
using UnityEngine;

public class AudioPanelBehaviour : MonoBehaviour 
{
		
	public Texture iconOn;
	public Texture iconOff;
	
	GuiBehaviour scrGUIB; //GUI script
	MainControllerBehaviour scrMConB;
	MainCameraBehaviour scrMCamB;
	
	GUIStyle background;
	GUIStyle button;
	
	AudioSource audioSource;
	
	void Start()
	{
		GameObject objGUI = GameObject.Find("GUI");
		scrGUIB = objGUI.GetComponent<GuiBehaviour>();
		GameObject objMCon = GameObject.Find("Main Controller");
		scrMConB = objMCon.GetComponent<MainControllerBehaviour>();
		GameObject objMCamB = GameObject.Find("Camera");
		scrMCamB = objMCamB.GetComponent<MainCameraBehaviour>();
		
		audioSource = GetComponent<AudioSource>();  //Reference to audio source in audio panel object
		
		background = new GUIStyle();
		background.normal.background = (Texture2D)scrGUIB.mainBackground;
		background.stretchWidth = true;
		background.stretchHeight = true;
		
		button = new GUIStyle();
		button.normal.background = (Texture2D)scrGUIB.mainButton;
		button.normal.textColor = scrGUIB.textNormalColor;
		button.hover.background = (Texture2D)scrGUIB.mainButtonHover;
		button.hover.textColor = scrGUIB.textHoverColor;
		button.font = scrGUIB.textFont;
		button.fontSize = 14;
		button.imagePosition = ImagePosition.ImageLeft;
		button.alignment = TextAnchor.MiddleLeft ;
		
		scrGUIB.DrawExternalContent(true);
	}
	
	void OnGUI()
	{
		// A lower depth puts this GUI above GUI drawn with higher depth values.
		GUI.depth = -1;
		if(scrGUIB.Drawing3dView())
		{
			// Without flat editor mode the panel shows only for view mode numbers below 3; with
			// it, only while the flat editor menu is visible and the flat editor is not on its
			// product list.
			if(!scrMConB.IsFlatEditorModeAvailable())
			{
				if(scrMCamB.GetViewModeNr()<3)
				{
					DrawGUI();
				}
			}
			else if(scrGUIB.IsFlatEditorMenuVisible()&&!scrMConB.GetFlatEditorScript().IsProductList())
			{
				DrawGUI();
			}
		}
	}
	
	void DrawGUI()
	{
		Rect tmpRect;
		
		tmpRect = Gui.RectPC(0.786f, 0.957f, 0.215f, 0.044f);
		if(tmpRect.Contains(Event.current.mousePosition))
		{
			// Tells the controller the pointer is over the panel whenever it lies inside the
			// background rect during this GUI pass.
			scrMConB.MouseIsOnGui();
		}
		GUI.Label(tmpRect, string.Empty, background);
		Gui.DrawSimpleBorder(tmpRect, scrGUIB.mainBorder, 1.0f);

		
		// The font size is computed from the sound_off text in both states, so it does not depend
		// on which label is showing.
		button = Gui.CalcFontSizeBasedOnHeight(Texts.Get("sound_off"), 0.026f, button);


		
		GUIContent label;
		if(audioSource.isPlaying)
		{
			label = new GUIContent(Texts.Get("sound_on"), iconOn);
		}
		else
		{
			label = new GUIContent(Texts.Get("sound_off"), iconOff);
		}

		tmpRect = Gui.RectPC(0.791f, 0.963f, 0.12f, 0.03f);
		if (GUI.Button(tmpRect, label, button))
		{
			if(audioSource.isPlaying)
			{
				MuteSound(true);
			}
			else
			{
				MuteSound(false);
			}
		}
	}
	
	void MuteSound(bool mute)
	{
		if(mute)
		{
			audioSource.Pause();
		}
		else
		{
			audioSource.Play();
		}
	}
}
