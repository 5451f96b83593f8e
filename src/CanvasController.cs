using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
    /// <summary>
    /// Single scene-wide instance. Other scripts reach it through Get, which returns null before
    /// Awake has run and after this object is destroyed.
    /// </summary>
    private static CanvasController instance = null;
    public static CanvasController Get
    {
        get
        {
            return instance;
        }
    }

 
    
//==========================================

	public Sprite[] flatScreens;
	public Sprite[] flatIcons;
    public Image mainBackground; 
	public CanvasGroupController pickFlatGroup;
    public CanvasGroupController loadingScreenGroup; 
    public Image flatScreen;
    [SerializeField] private Image loadingBar;
    private bool updateLoadingBar = false;

    public CanvasGroupController programName;
    public CanvasGroupController controllsInfo;
    public CanvasGroupController buttons;

    private Image newFlatImage1; 
    private Button newFlatButton1;
    private Image newFlatImage2;
    private Button newFlatButton2;

    private Image fullScreenImage;
    private Button fullScreenButton;
    public Sprite fullScreenOnIcon;
    public Sprite fullScreenOffIcon;

    public GameObject editOptionsPanel;
	private ScrollRect scroll;
    private RectTransform scrollViewContent;
    private RectTransform editOptionsSetExample;
    
    private List<RectTransform> editOptionsSets;
    public int editOptionsHeaderHeight = 70;
    public int editOptionsSingleLineHeight = 300;
    public int editOptionsSingleLineCount = 6;
    public float fadeDuration = 1.0f;
    


    public GameObject linkedEditOptionsPanel;
    private ScrollRect mainOpts_scroll;
    private UnityEngine.UI.Text mainOpts_headerText;
    private RectTransform mainOpts_scrollViewContent;
    private RectTransform mainOpts_editOptionsSetExample;
    
    private List<RectTransform> mainOpts_editOptionsSets;

    private ScrollRect subOpts_scroll;
    private UnityEngine.UI.Text subOpts_headerText;
    private RectTransform subOpts_scrollViewContent;
    private RectTransform subOpts_editOptionsSetExample;
    
    private List<RectTransform> subOpts_editOptionsSets;

    private FlatElement lastFlatElement;


	#region MonoBehaviour
    private void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
        else
        {
            Debug.LogWarning("Component 'CanvasController' is duplicated!");
            // Destroy(this) removes only this component, not its GameObject. The rest of Awake
            // still runs on the duplicate.
            Destroy(this);
        }

        Transform temp = null;

        // These child paths must match the hierarchy under buttons exactly. If a name changes,
        // Find returns null and the GetComponent call after it throws.
        temp = buttons.transform.Find("NewFlatButton1");
        newFlatButton1 = temp.GetComponent<Button>();
        newFlatImage1 = temp.GetComponent<Image>();

        temp = buttons.transform.Find("NewFlatButton2");
        newFlatButton2 = temp.GetComponent<Button>();
        newFlatImage2 = temp.GetComponent<Image>();

        temp = buttons.transform.Find("FullScreen/FullScreenButton");
        fullScreenButton = temp.GetComponent<Button>();
        fullScreenImage = temp.GetComponent<Image>();

	    scroll = editOptionsPanel.GetComponentInChildren<ScrollRect>();
        scrollViewContent = editOptionsPanel.transform.Find("ScrollView/Viewport/Content").GetComponent<RectTransform>();
        editOptionsSetExample = scrollViewContent.transform.Find("EditOptionsSet").GetComponent<RectTransform>();
        editOptionsSets = new List<RectTransform>();


        mainOpts_scroll = linkedEditOptionsPanel.transform.Find("ScrollView1").GetComponentInChildren<ScrollRect>();
        subOpts_scroll = linkedEditOptionsPanel.transform.Find("ScrollView2").GetComponentInChildren<ScrollRect>();

        mainOpts_headerText = linkedEditOptionsPanel.transform.Find("Header1/Text").GetComponent<UnityEngine.UI.Text>();
        subOpts_headerText = linkedEditOptionsPanel.transform.Find("Header2/Text").GetComponent<UnityEngine.UI.Text>();

        mainOpts_scrollViewContent = linkedEditOptionsPanel.transform.Find("ScrollView1/Viewport/Content").GetComponent<RectTransform>();
        subOpts_scrollViewContent = linkedEditOptionsPanel.transform.Find("ScrollView2/Viewport/Content").GetComponent<RectTransform>();
        mainOpts_editOptionsSetExample = mainOpts_scrollViewContent.transform.Find("EditOptionsSet").GetComponent<RectTransform>();
        subOpts_editOptionsSetExample = subOpts_scrollViewContent.transform.Find("EditOptionsSet").GetComponent<RectTransform>();
        mainOpts_editOptionsSets = new List<RectTransform>();
        subOpts_editOptionsSets = new List<RectTransform>();
    }
    

    void Start()
    {
		mainBackground.gameObject.SetActive(true);

		loadingScreenGroup.gameObject.SetActive(true);
		loadingScreenGroup.Alpha = 0.0f;

		if(!pickFlatGroup.Hidden)
		{
			pickFlatGroup.gameObject.SetActive(true);
			pickFlatGroup.Alpha = 1.0f;
		}

        programName.gameObject.SetActive(true);
        programName.Alpha = 1.0f;
        controllsInfo.gameObject.SetActive(true);
        controllsInfo.Alpha = 0.0f;
        buttons.gameObject.SetActive(true);
        buttons.Alpha = 0.0f;

        // Sets the full-screen icon and click listeners from the current Screen.fullScreen value
        // so the button starts out matching the window state.
        OnFullScreen();

        editOptionsPanel.SetActive(false);           
        // The template set stays inactive so it never shows itself. Its clones are switched on one
        // by one when they are built.
        editOptionsSetExample.gameObject.SetActive(false);

        linkedEditOptionsPanel.SetActive(false);           
        mainOpts_editOptionsSetExample.gameObject.SetActive(false);
        subOpts_editOptionsSetExample.gameObject.SetActive(false);
    }


    void Update()
	{
		if(updateLoadingBar)
		{
			UpdateLoadingBar();
		}
    }
	
    void OnDestroy()
	{
		// Clears the static reference so Get does not hand out a destroyed object after a scene
		// change.
		if (instance == this)
		{
			instance = null;
		}
    }
	#endregion

	
	
	public void HideFlatSelection()
	{
		pickFlatGroup.Hide();
	}
	
    public void OnFlatPicked(int nr)
    {
        if (flatScreens != null && flatScreens.Length > nr)
        {
            flatScreen.sprite = flatScreens[nr];
            flatScreen.color = Color.white;
            // The bar fills by x scale, from 0 (empty) to 1 (full). It restarts at 0 each time a
            // flat is picked.
            loadingBar.rectTransform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
            updateLoadingBar = true;

            // Hidden is true once the pick screen has already been faded away. A later pick then
            // shows the loading screen at once without fading.
            if (!pickFlatGroup.Hidden) //has it not been unfolded jet?
			{
				Button[] temp = pickFlatGroup.transform.GetComponentsInChildren<Button>();
                
                for (int i = 0; i < temp.Length; ++i)
				{
					// Switching off raycasts on the pick buttons stops a second click while the
					// group fades out, since a fading group still takes input.
					temp[i].targetGraphic.raycastTarget = false;
				}

                pickFlatGroup.CrossFadeAlpha(0.0f, fadeDuration);
				loadingScreenGroup.CrossFadeAlpha(1.0f, fadeDuration);
			}
			else
			{
				loadingScreenGroup.Alpha = 1.0f;
			}
			
			// j counts how many of the two spare buttons are filled. Each loaded flat offers a
			// button for each of the other flats. Example: nr = 1 gives button 1 flat 0 and button
			// 2 flat 2. This assumes exactly three flats and at least three entries in flatIcons.
			int j = 0;
			for (int i = 0; i < 3; ++i)
			{
				// nr2 must be declared inside the loop body. Each lambda then captures its own
				// copy, not the shared loop variable, which would be 3 by the time the button is
				// clicked.
				int nr2 = -1; //the extra variable is needed write i didnt work //do not merge dec. statm, with loop!
				if (i != nr)
				{
					switch (j)
					{
						case 0:
                            nr2 = i;
                            newFlatButton1.onClick.RemoveAllListeners();
                            newFlatButton1.onClick.AddListener(() => MainControllerLite.Get.Restart(nr2));
                            newFlatImage1.sprite = flatIcons[nr2];
							++j;
							break;
						case 1:
                            nr2 = i;
                            newFlatButton2.onClick.RemoveAllListeners();
                            newFlatButton2.onClick.AddListener(() => MainControllerLite.Get.Restart(nr2));
                            newFlatImage2.sprite = flatIcons[nr2];
							break;
					}
				}
			}
		}
        else
        {
            Debug.LogWarning("Unknown flat nr picked!");
        }
    }
    

    void UpdateLoadingBar()
	{
		// Skips the update while the total is still 0, which avoids dividing by zero. Example: 12
		// of 48 options ready gives an x scale of 0.25.
		if(FlatDatabase.Get.TotalColorOptionsCount > 0)
		{
            loadingBar.rectTransform.localScale = new Vector3((float)FlatDatabase.Get.ReadyColorOptionsCount / (float)FlatDatabase.Get.TotalColorOptionsCount, 1.0f, 1.0f);
        }
	}
	
	public void OnFlatReady()
	{
        // The true argument makes the fade ignore Time.timeScale.
        mainBackground.CrossFadeAlpha(0.0f, fadeDuration, true);
		loadingScreenGroup.CrossFadeAlpha(0.0f, fadeDuration);
        updateLoadingBar = false;

        programName.CrossFadeAlpha(0.0f, fadeDuration);
        // Invoke looks up methods by name string. Renaming either method silently stops these
        // delayed calls. Both run once the fadeDuration fade has ended.
        Invoke("ShowHiddenHeaderContent", fadeDuration);
        Invoke("HideUnnecessaryUI", fadeDuration);
	}

	void ShowHiddenHeaderContent()
	{
        controllsInfo.CrossFadeAlpha(1.0f, fadeDuration);
        buttons.CrossFadeAlpha(1.0f, fadeDuration);
    }

    void HideUnnecessaryUI()
    {
        mainBackground.gameObject.SetActive(false);
        pickFlatGroup.gameObject.SetActive(false);
        loadingScreenGroup.gameObject.SetActive(false);
    }
    
    public void OnFullScreen()
    {
        // Each branch removes all listeners before adding its own, so repeated clicks never stack
        // calls. The second listener runs this method again after the switch so the icon and the
        // next action follow the new state.
        if (Screen.fullScreen)
        {
            fullScreenImage.sprite = fullScreenOffIcon;
            fullScreenButton.onClick.RemoveAllListeners();
            fullScreenButton.onClick.AddListener(() => ViewController.Get.ApplyFullScreen(false));
            fullScreenButton.onClick.AddListener(() => { this.OnFullScreen(); });
        }
        else
        {
            fullScreenImage.sprite = fullScreenOnIcon;
            fullScreenButton.onClick.RemoveAllListeners();
            fullScreenButton.onClick.AddListener(() => ViewController.Get.ApplyFullScreen(true));
            fullScreenButton.onClick.AddListener(() => { this.OnFullScreen(); });
        }
    }



    /// <summary>
    /// Rebuilds the single edit panel for the picked element, using either colour options or dye
    /// options. Colour options win if both flags are set. Only the scroll position depends on
    /// whether the element changed since the last call.
    /// </summary>
    public void SetEditOptionsPanel(FlatElement _pickedFlatElment, string _name)
    {
        int setInd = 0;
        float fullWidth = 0.0f;
        Text headerText;
        Button optionButton;
        RawImage icon;
        Text buttonText;
        Image textBackground;
        List<Button> optButtons;
        int pickedFlatElementPanel = 0;
        int dbSetNum = 0;


        #region Erease previously instatniated if exist
        // Destroy takes effect at the end of the frame, so the old sets stay visible until then.
        // The list is cleared at once so the new sets start at index 0.
        foreach (RectTransform setRect in editOptionsSets)
        {
            Destroy(setRect.gameObject);
        }
		editOptionsSets.Clear();
        #endregion



        if (_pickedFlatElment.useColorOptions)
        {
            dbSetNum = FlatDatabase.Get.GetColorOptionsDbSetsCount();
            for (int i = 0; i < dbSetNum; i++)    //for all available options sets
            {
				// A usable-sets array shorter than the database counts any missing set as
				// unusable.
				if (_pickedFlatElment.usableColorOptionsSets.Length > i && _pickedFlatElment.usableColorOptionsSets[i])
				{
					GameObject instance = Instantiate(editOptionsSetExample.gameObject) as GameObject; //new line instantiate
					// Passing false to SetParent keeps the template's local layout values instead
					// of world position.
					instance.transform.SetParent(editOptionsSetExample.transform.parent, false);
					instance.gameObject.SetActive(true);
					RectTransform setRect = instance.GetComponent<RectTransform>();
					float setCountLineNum = (float)FlatDatabase.Get.GetColorOptionsDbSetLength(i) / (float)editOptionsSingleLineCount;
					// Height is the number of rows times the row height, plus the header. Example:
					// 13 options at 6 per row need ceil(2.17) = 3 rows, so 3 * 300 + 70 = 970.
					setRect.sizeDelta = new Vector2(setRect.sizeDelta.x, Mathf.CeilToInt(setCountLineNum) * editOptionsSingleLineHeight + editOptionsHeaderHeight);
					editOptionsSets.Add(setRect);

                    // set header text
                    headerText = editOptionsSets[setInd].transform.Find("SetNameText").GetComponent<Text>();
					headerText.text = TextsController.Get.GetText("colorOptions_s" + i).ToUpper();

					// configure first button
					optionButton = editOptionsSets[setInd].transform.Find("Grid/Button0").GetComponent<Button>();
					optButtons = new List<Button>();
					optButtons.Add(optionButton);

					// diplicate it as needed
					for (int j = 0; j < FlatDatabase.Get.GetColorOptionsDbSetLength(i); j++)
					{
						// Index 0 reuses the template's own Button0. Every later button is a clone
						// placed next to it in the same grid.
						if (j > 0)
						{
							GameObject btnTemp = Instantiate(optionButton.gameObject) as GameObject; //new line instantiate
							btnTemp.transform.SetParent(optionButton.transform.parent, false);
							optButtons.Add(btnTemp.GetComponent<Button>());
						}

						// update button icon
						icon = optButtons[j].transform.Find("Icon").GetComponent<RawImage>();
						icon.texture = FlatDatabase.Get.GetColorOptionIcon(i, j);
						StartCoroutine(icon.Fill(false));

						// update button text
						buttonText = optButtons[j].transform.Find("Text").GetComponent<Text>();
						buttonText.text = TextsController.Get.GetText("colorOptions_s" + i + "o" + j).ToUpper();

                        
						// set whether a button is interactable or not and sets ButtonClicked function calls
						if (_pickedFlatElment.activeColorOptionSet == i && _pickedFlatElment.activeColorOption == j)
						{
							// The option already applied cannot be clicked. pickedFlatElementPanel
							// stores the index among the sets created here, not the database set
							// index.
							optButtons[j].interactable = false;
							pickedFlatElementPanel = setInd;
						}
						else
						{
							//there has to be this extra variable, beacouse if not every button will remember the last 'i' and/or 'j' value
							//in scene level variables so when you click any buttons it will apply the last loop value to all of the buttons
							int locI = i;
							int locJ = j;

							optButtons[j].interactable = true;
							optButtons[j].onClick.RemoveAllListeners();
							optButtons[j].onClick.AddListener(() => _pickedFlatElment.SetMaterial( locI, locJ )); //modify material  
							optButtons[j].onClick.AddListener(() => EnableEditOptionsPanel(false)); //hides edit panel
							optButtons[j].onClick.AddListener(MainControllerLite.Get.DismissFlatHitObject); //finnalize selection
						}
					}
                    //for (int j ... END
					
					++setInd;
				}
            }
            //for (int i ... END
			
			// resize and move content accordingly
            foreach (RectTransform setRect in editOptionsSets)
            {
                // Despite its name, fullWidth sums the heights of the sets. The content is sized
                // to fit them all so the scroll view can reach the last set.
                fullWidth += setRect.sizeDelta.y;
            }
			scrollViewContent.sizeDelta = new Vector2(scrollViewContent.sizeDelta.x, fullWidth);
			
        }
        else if (_pickedFlatElment.useDyeOptions)
        {
            dbSetNum = FlatDatabase.Get.GetDyeDbSetsCount();
            for (int i = 0; i < dbSetNum; i++)    //for all available options sets
            {
                if (_pickedFlatElment.usableDyeOptionsSets.Length > i && _pickedFlatElment.usableDyeOptionsSets[i])
                {
					GameObject instance = Instantiate(editOptionsSetExample.gameObject) as GameObject; //new line instantiate
					instance.transform.SetParent(editOptionsSetExample.transform.parent, false);
					instance.gameObject.SetActive(true);
					RectTransform setRect = instance.GetComponent<RectTransform>();
					float setCountLineNum = (float)FlatDatabase.Get.GetDyeDbSetLength(i) / (float)editOptionsSingleLineCount;
					setRect.sizeDelta = new Vector2(setRect.sizeDelta.x, Mathf.CeilToInt(setCountLineNum) * editOptionsSingleLineHeight + editOptionsHeaderHeight);
					editOptionsSets.Add(setRect);

                    // set header text
                    headerText = editOptionsSets[setInd].transform.Find("SetNameText").GetComponent<Text>();
					headerText.text = TextsController.Get.GetText("dyeOptions_s" + i).ToUpper();

					// configure first button
					optionButton = editOptionsSets[setInd].transform.Find("Grid/Button0").GetComponent<Button>();
					optButtons = new List<Button>();
					optButtons.Add(optionButton);

					// diplicate it as needed
					for (int j = 0; j < FlatDatabase.Get.GetDyeDbSetLength(i); j++)
					{
                        if (j > 0)
						{
							GameObject btnTemp = Instantiate(optionButton.gameObject) as GameObject; //new line instantiate
                            // Only dye buttons get numbered names.
                            btnTemp.name = "Button" + j;
							btnTemp.transform.SetParent(optionButton.transform.parent, false);
							optButtons.Add(btnTemp.GetComponent<Button>());
						}

						// update button icon
						icon = optButtons[j].transform.Find("Icon").GetComponent<RawImage>();
						icon.color = FlatDatabase.Get.GetDyeColor(i, j);

						// update button text
						buttonText = optButtons[j].transform.Find("Text").GetComponent<Text>();
                        // Dye buttons show just a colour swatch, so the label and its background
                        // are hidden.
                        buttonText.gameObject.SetActive(false);

						// disable text background on dye options
						textBackground = optButtons[j].transform.Find("TextBackground").GetComponent<Image>();
                        textBackground.gameObject.SetActive(false);


                        // set whether a button is intertive or not and sets ButtonCLicked functio calls
                        if (_pickedFlatElment.activeDyeOptionSet == i && _pickedFlatElment.activeDyeOption == j)
						{
							optButtons[j].interactable = false;
							pickedFlatElementPanel = setInd;
						}
						else
						{
							//there has to be this extra variable, beacouse if not every button will remember the last 'i' and/or 'j' value
							//in scene level variables so when you click any buttons it will apply the last loop value to all of the buttons
							int locI = i;
							int locJ = j;

							optButtons[j].interactable = true;
							optButtons[j].onClick.RemoveAllListeners();
							optButtons[j].onClick.AddListener(() => _pickedFlatElment.SetDyeColor( locI, locJ )); //modify material  
							optButtons[j].onClick.AddListener(() => EnableEditOptionsPanel(false)); //hides edit panel
							optButtons[j].onClick.AddListener(MainControllerLite.Get.DismissFlatHitObject); //finnalize selection
						}
					}
					//for (int j ... END
					
					++setInd;
				}
			}
            //for (int i ... END
			
			// resize and move content accordingly
            foreach (RectTransform setRect in editOptionsSets)
            {
                fullWidth += setRect.sizeDelta.y;
            }
			scrollViewContent.sizeDelta = new Vector2(scrollViewContent.sizeDelta.x, fullWidth);
			
        }
        else
        {
			editOptionsSetExample.gameObject.SetActive(false);
			scrollViewContent.sizeDelta = new Vector2(scrollViewContent.sizeDelta.x, 0.0f);
        }






        //the bellow statement is imortant because every 
        //calling of the SetEditOptionsPanel function
        //will occure in the Update function, resetting 
        //the view every frame and forbidding of moving
        //it any other way i tried it.
        if (Object.Equals(lastFlatElement, _pickedFlatElment))
        {
            return; //do not modif panel
        }
        else
        {
            lastFlatElement = _pickedFlatElment;
        }

        //sets scroll view pos
        if (pickedFlatElementPanel == 0 || setInd == 1 || setInd == 0) //setInd = 0 means, that there is no any visility option set that applies any option
        {
            scroll.normalizedPosition = new Vector2(1.0f, 1.0f); //go to the top
        }
        else
        {
            // A normalized y of 1 is the top. Example: active set index 1 of 4 sets gives 1 - 2/4
            // = 0.5.
            scroll.normalizedPosition = new Vector2(1.0f, 1.0f - ((float)(pickedFlatElementPanel + 1) / (float)setInd));
        }
    }
    
    public void EnableEditOptionsPanel(bool enable)
    {
        // The background shows and hides together with the panel, behind it.
        mainBackground.gameObject.SetActive(enable);
        editOptionsPanel.SetActive(enable);
    }

    public void HideMainScene()
    {
        mainBackground.gameObject.SetActive(true);
    }



    //==================================================

    //scr_FE - FlatElement that asked for changing texture, FE that was pressed on
    //mainName - Main Element Ownerr name (full name)
    //subNAme - Sub Element Ownerr name (full name)
    public void SetLinkedEditOptionsPanel(FlatElement scr_FE, string mainName, string subName, bool resetScrolls = true)
    {
        int setInd = 0;
        float fullWidth = 0.0f;
        Text headerText;
        Button optionButton;
        RawImage icon;
        Text buttonText;
        List<Button> optButtons;

        FlatElement mainFE = null;
        FlatElement subFE = null;
        // Whichever element was clicked, mainFE ends up as the main element of the pair and subFE
        // as its linked partner.
        if (scr_FE.IsMainElement)
        {
            mainFE = scr_FE;
            subFE = scr_FE.LinkedElement;
        }
        else
        {
            mainFE = scr_FE.LinkedElement;
            subFE = scr_FE;
        }
        
        //Attach names to both panels
        mainOpts_headerText.text = TextsController.Get.GetText("editOptionsHeader") + " '" + mainName + "':";
        mainOpts_headerText.text = mainOpts_headerText.text.ToUpper();
        subOpts_headerText.text = TextsController.Get.GetText("editOptionsHeader") + " '" + subName + "':";
        subOpts_headerText.text = subOpts_headerText.text.ToUpper();



        #region Erease previously instantiate if exist
        foreach (RectTransform setRect in mainOpts_editOptionsSets)
        {
            Destroy(setRect.gameObject);
        }
        foreach (RectTransform setRect in subOpts_editOptionsSets)
        {
            Destroy(setRect.gameObject);
        }
		mainOpts_editOptionsSets.Clear();
		subOpts_editOptionsSets.Clear();
        #endregion

        


        //MAIN ELEMENT PANEL========================
        if (mainFE.useColorOptions)
        {
            for (int i = 0; i < FlatDatabase.Get.GetColorOptionsDbSetsCount(); i++)    //for all available options sets
            {
                if (mainFE.usableColorOptionsSets.Length > i && mainFE.usableColorOptionsSets[i])
                {
					GameObject instance = Instantiate(mainOpts_editOptionsSetExample.gameObject) as GameObject; //new line instantiate
					instance.transform.SetParent(mainOpts_editOptionsSetExample.transform.parent, false);
					instance.gameObject.SetActive(true);
					RectTransform setRect = instance.GetComponent<RectTransform>();
					float setCountLineNum = (float)FlatDatabase.Get.GetColorOptionsDbSetLength(i) / (float)editOptionsSingleLineCount;
					setRect.sizeDelta = new Vector2(setRect.sizeDelta.x, Mathf.CeilToInt(setCountLineNum) * editOptionsSingleLineHeight + editOptionsHeaderHeight);
					mainOpts_editOptionsSets.Add(setRect);

					headerText = mainOpts_editOptionsSets[setInd].transform.Find("SetNameText").GetComponent<Text>();
					headerText.text = TextsController.Get.GetText("colorOptions_s" + i).ToUpper();

					// configure first button
					optionButton = mainOpts_editOptionsSets[setInd].transform.Find("Grid/Button0").GetComponent<Button>();
					optButtons = new List<Button>();
					optButtons.Add(optionButton);

					// diplicate it as needed
					for (int j = 0; j < FlatDatabase.Get.GetColorOptionsDbSetLength(i); j++)
					{
						if (j > 0)
						{
							GameObject btnTemp = Instantiate(optionButton.gameObject) as GameObject; //new line instantiate
							btnTemp.transform.SetParent(optionButton.transform.parent, false);
							optButtons.Add(btnTemp.GetComponent<Button>());
						}

						// update button icon
						icon = optButtons[j].transform.Find("Icon").GetComponent<RawImage>();
						icon.texture = FlatDatabase.Get.GetColorOptionIcon(i, j);
						// Icons here are fitted with Fit, whereas the single panel uses
						// Fill(false).
						StartCoroutine(icon.Fit());

						// update button text
						buttonText = optButtons[j].transform.Find("Text").GetComponent<Text>();
						buttonText.text = TextsController.Get.GetText("colorOptions_s" + i + "o" + j).ToUpper();

						
						// set whether a button is interactable or not and sets ButtonClicked function calls
						if (mainFE.activeColorOptionSet == i && mainFE.activeColorOption == j)
						{
							optButtons[j].interactable = false;
						}
						else
						{
							//there has to be this extra variable, beacouse if not every button will remember the last 'i' and/or 'j' value
							//in scene level variables so when you click any buttons it will apply the last loop value to all of the buttons
							int locI = i;
							int locJ = j;

							optButtons[j].interactable = true;
							optButtons[j].onClick.RemoveAllListeners();
							optButtons[j].onClick.AddListener(() => mainFE.SetMaterial(locI, locJ)); //modify material  
							// The refresh passes resetScrolls false, so rebuilding after a pick
							// keeps both scroll positions.
							optButtons[j].onClick.AddListener(() => SetLinkedEditOptionsPanel(scr_FE, mainName, subName, false)); //refreshes edit panel
						}
					}
					//for (int j ... END
					
					++setInd;
				}
            }
            //for (int i ... END
			
			// resize and move content accordingly
            foreach (RectTransform setRect in mainOpts_editOptionsSets)
            {
                fullWidth += setRect.sizeDelta.y;
            }
			mainOpts_scrollViewContent.sizeDelta = new Vector2(mainOpts_scrollViewContent.sizeDelta.x, fullWidth);
        }
        else
        {
            mainOpts_editOptionsSetExample.gameObject.SetActive(false);
			mainOpts_scrollViewContent.sizeDelta = new Vector2(mainOpts_scrollViewContent.sizeDelta.x, 0.0f);
            Debug.LogWarning("Linked edit options only works with color options!");
        }




        //SUB ELEMENT PANEL========================
        fullWidth = 0.0f;
        if (subFE.useColorOptions)
        {
            // The sub panel lists only the sets allowed for the main element's active set.
            // Changing the main option and refreshing can therefore change which sets appear here.
            int[] cOptSetDepenIDs = subFE.FindLinkedDependencies(mainFE.activeColorOptionSet); 
            for (int i = 0; i < cOptSetDepenIDs.Length; ++i)    //Go thoruht all color sets that are allowd on this sub Element
            {
				GameObject instance = Instantiate(subOpts_editOptionsSetExample.gameObject) as GameObject; //new line instantiate
				instance.transform.SetParent(subOpts_editOptionsSetExample.transform.parent, false);
				instance.gameObject.SetActive(true);
				RectTransform setRect = instance.GetComponent<RectTransform>();
				float setCountLineNum = (float)FlatDatabase.Get.GetColorOptionsDbSetLength(cOptSetDepenIDs[i]) / (float)editOptionsSingleLineCount;
				setRect.sizeDelta = new Vector2(setRect.sizeDelta.x, Mathf.CeilToInt(setCountLineNum) * editOptionsSingleLineHeight + editOptionsHeaderHeight);
				subOpts_editOptionsSets.Add(setRect);

				// set header text
				headerText = subOpts_editOptionsSets[i].transform.Find("SetNameText").GetComponent<Text>();
				headerText.text = TextsController.Get.GetText("colorOptions_s" + cOptSetDepenIDs[i]).ToUpper();

				// configure first button
				optionButton = subOpts_editOptionsSets[i].transform.Find("Grid/Button0").GetComponent<Button>();
				optButtons = new List<Button>();
				optButtons.Add(optionButton);

				for (int j = 0; j < FlatDatabase.Get.GetColorOptionsDbSetLength(cOptSetDepenIDs[i]); j++)
				{
					if (j > 0)
					{
						GameObject btnTemp = Instantiate(optionButton.gameObject) as GameObject; //new line instantiate
						btnTemp.transform.SetParent(optionButton.transform.parent, false);
						optButtons.Add(btnTemp.GetComponent<Button>());
					}

					// update button icon
					icon = optButtons[j].transform.Find("Icon").GetComponent<RawImage>();
					icon.texture = FlatDatabase.Get.GetColorOptionIcon(cOptSetDepenIDs[i], j);
					StartCoroutine(icon.Fit());

					// update button text
					buttonText = optButtons[j].transform.Find("Text").GetComponent<Text>();
					buttonText.text = TextsController.Get.GetText("colorOptions_s" + cOptSetDepenIDs[i] + "o" + j).ToUpper();
					
					
					// set whether a button is interactable or not and sets ButtonClicked function calls
					if (subFE.activeColorOptionSet == cOptSetDepenIDs[i] && subFE.activeColorOption == j)
					{
						optButtons[j].interactable = false;
					}
					else
					{
						//there has to be this extra variable, beacouse if not every button will remember the last 'i' and/or 'j' value
						//in scene level variables so when you click any buttons it will apply the last loop value to all of the buttons
						int locI = cOptSetDepenIDs[i];
						int locJ = j;

						optButtons[j].interactable = true;
						optButtons[j].onClick.RemoveAllListeners();
						optButtons[j].onClick.AddListener(() => subFE.SetMaterial(locI, locJ)); //modify material  
						optButtons[j].onClick.AddListener(() => SetLinkedEditOptionsPanel(scr_FE, mainName, subName, false)); //refreshes edit panel
					}
				}
            }
            //for (int i ... END
			
			// resize and move content accordingly
            foreach (RectTransform setRect in subOpts_editOptionsSets)
            {
                fullWidth += setRect.sizeDelta.y;
            }
			subOpts_scrollViewContent.sizeDelta = new Vector2(subOpts_scrollViewContent.sizeDelta.x, fullWidth);
        }
        else
        {
			subOpts_editOptionsSetExample.gameObject.SetActive(false);
			subOpts_scrollViewContent.sizeDelta = new Vector2(subOpts_scrollViewContent.sizeDelta.x, 0.0f);
            Debug.LogWarning("Linked edit options only works with color options!");
        }


        //sets scroll view pos
        if (resetScrolls)
        {
            mainOpts_scroll.normalizedPosition = new Vector2(1.0f, 1.0f); //all the way to the top
            subOpts_scroll.normalizedPosition = new Vector2(1.0f, 1.0f); //all the way to the top
        }
	}

    public void EnableLinkedEditOptionsPanel(bool enable)
	{
		mainBackground.gameObject.SetActive(enable);
        linkedEditOptionsPanel.SetActive(enable);
	}
}
