using System;
using UnityEngine;

/// <summary>
/// Reacts to the camera's animation mode: while the tour plays it hides the grass, disables the
/// schemes script and pushes the character controller out of the way, restoring them when the mode
/// changes or the tour ends.
/// </summary>
public class WeldaRaExtraContentBehaviour : MonoBehaviour 
{
	public Transform fpsStartView;			//punkt startowy widoku FPS
	public GameObject[] grass;				//trawa

	public Texture logoHover;				//tekstura dla logo sysatrana w przypadku najechania myszką

	private MainCameraBehaviour scrMCamB;		//skrypt trybu kamery w scenie
	private CharacterController scrCC;			//skrypt kontrolera CC w scenie
	private SysatraSchemesBehaviour scrVSB;	//skrypt schematów sysatrana w scenie
	private GuiBehaviour scrGUIB;				//skrypt gui sceny
	private MainControllerBehaviour scrMConB;	//główny kontroler sceny
	private bool isActive = false;			//jest aktywne

	private GUIStyle transparentButton;
	private GUIStyle mcImage;
	private Texture defaultLogo;			//tekstura logo domyślna

	void Start() 
	{
		//MC ixtevona i widok 3D
		GameObject cameraGO = GameObject.Find("Camera");
		scrMCamB = cameraGO.GetComponent<MainCameraBehaviour>();
		// Subscribed once in Start and never removed, so OnAnimationEnd runs for every finished
		// tour loop.
		scrMCamB.PlayLoopEndEvent += OnAnimationEnd;
		//kontroler
		scrCC = cameraGO.transform.parent.GetComponent<CharacterController>();
		//schematy ixtevoa
		GameObject schemesGO = GameObject.Find("oczyszczalnia_scheme");
		scrVSB = schemesGO.GetComponent<SysatraSchemesBehaviour>();
		scrVSB.LogoButtonEvent += OnLogoButton;

		//logo ixtevona
		GameObject guiGO = GameObject.Find("GUI");
		scrGUIB = guiGO.GetComponent<GuiBehaviour>();
		defaultLogo = scrGUIB.logo;
		//Glowny kontroler
		GameObject controllerGO = GameObject.Find("Main Controller");
		scrMConB = controllerGO.GetComponent<MainControllerBehaviour>();

		//hover na logo
		transparentButton = new GUIStyle();
		transparentButton.normal.background = null;
		transparentButton.stretchWidth = true;
		transparentButton.stretchHeight = true;
		mcImage = new GUIStyle();
		mcImage.imagePosition = ImagePosition.ImageOnly;
		mcImage.alignment = TextAnchor.MiddleCenter;
		mcImage.stretchWidth = true;
		mcImage.stretchHeight = true;
	}

	void Update () 
	{
		//jesli mc ustawiona na animacja
		if(scrMCamB.GetViewModeNr() == 2) 	
		{
			//jesli nie aktywne
			if(!isActive) 										
			{
				// The schemes script is switched off during the tour so its own logo handling does
				// not compete with this one.
				scrVSB.enabled = false;							
				// Moving the controller's center 100 units down keeps its capsule away from the
				// scene while the animated camera flies through it; zero restores it.
				scrCC.center = new Vector3(0f, -100f, 0f);		
				scrGUIB.DrawExternalContent(false);				

				//wl pierwszy schemat ixtevona
				if(!scrVSB.schemes[0].activeInHierarchy) 		
				{
					// The first scheme is forced visible for the tour and hidden again on leaving
					// animation mode, even if it was already active before.
					scrVSB.schemes[0].SetActive(true);			
				}

				for(int i = 0; i < grass.Length; i++) 			
				{
					grass[i].SetActive(false);					
				}

				// isActive makes each branch run once per mode change instead of every frame.
				isActive = true;	//aktywne
			}
		} 
		//tryb kamery inny niz animacja
		else							
		{
			//jesli aktywne
			if(isActive) 										
			{
				scrVSB.schemes[0].SetActive(false);						
				scrVSB.enabled = true;							
				scrCC.center = new Vector3(0f, 0f, 0f);			
				scrGUIB.DrawExternalContent(true);				

				for(int i = 0; i < grass.Length; i++) 			
				{
					grass[i].SetActive(true);					
				}

				isActive = false;	//nie aktywne
			}	
		}
	}

	//guzik loga sysatrana
	void OnGUI() 
	{
		// The logo button exists only in the plain 3D view; flat editor and info menus suppress
		// it.
		if(scrGUIB.Drawing3dView() && !scrGUIB.IsFlatEditorMenuVisible() && !scrGUIB.IsInfoMenuVisible())
		{
			// Negative depth draws this GUI above windows with depth 0.
			GUI.depth = -1;

			//rozmiar logo
			Vector2 logoSize = Gui.GetImageSizePC(scrGUIB.logo, mcImage);
			//prostokat logo
			Rect buttonLogo = Gui.RectPC(0f, logoSize.y/2, logoSize.x, logoSize.y/2);
			
			//jesli hover tekstura na 3d
			if(logoHover != null && buttonLogo.Contains(Event.current.mousePosition))
			{
				//jesli nie hover
				if(scrGUIB.logo != logoHover)
				{
					//to zmien
					scrGUIB.logo = logoHover;
				}
			}
			//jesli nie
			else
			{
				//jesli hover
				if(scrGUIB.logo == logoHover)
				{
					//to przywroc domyslne
					scrGUIB.logo = defaultLogo;
				}
			}

			//guzik logo ixtevona
			if(GUI.Button(buttonLogo, string.Empty, transparentButton)) 
			{
				// Clicking while a tour already plays skips the mode switch and restarts the
				// animation.
				OnLogoButton();
			}
		}

	}

	//guzik logo sysatran
	void OnLogoButton() {

		//jesli tryb kamery inny niz animacja
		if(scrMCamB.GetViewModeNr() != 2)
		{
			//ustaw mode kamery na animacje
			scrMConB.SetCameraAnimationViewMode(false);
		}
		//odpal animacje
		scrMCamB.PlayAnimationCamera();

	}

	//koniec animacji
	void OnAnimationEnd()
	{
		// Walking mode is set before positioning the camera at fpsStartView, so the tour always
		// ends at that fixed start point.
		scrMConB.SetCameraWalkingViewMode();			//chodzenie
		scrMCamB.SetWalkingMode(fpsStartView.position, fpsStartView.rotation);
		scrVSB.schemes[0].SetActive(false);
		scrVSB.enabled = true;							//wlacz skrypt schematow Ixtevona
		scrCC.center = new Vector3(0f, 0f, 0f);			//wysrodkuj kontroler
		scrGUIB.DrawExternalContent(true);

		//przywroc trawe
		for(int i = 0; i < grass.Length; i++)
		{
			grass[i].SetActive(true);
		}

		// Cleared here so that Update does not run its restore branch a second time when it sees
		// the non-animation mode.
		isActive = false;	//nie aktywne
	}
}
