/*
 * Draws an in-game chat panel with IMGUI and passes logins and outgoing messages to the hosting
 * page through Application.ExternalCall. Incoming messages arrive through OnReceivedMessage and a
 * reset through OnRestart. Start builds the shared GUIStyles and places the panel, and DrawChat
 * must then run inside an OnGUI pass on every frame that the panel should appear. Three flags pick
 * the view: isUserLogged, isUserNameSet and isChatFinished, which only Start, LoginUser and
 * OnRestart change. The styles hText and nText are shared and are briefly resized or realigned for
 * single labels, so each such change is undone before the next label uses them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatBehaviour : MonoBehaviour
{ 
	/// <summary>
	/// One chat entry as split out by OnReceivedMessage; the date is kept as received text and
	/// never parsed.
	/// </summary>
	struct MessageData
	{ 
		public string text; 
		public string user; 
		public string date; 
	}
	private MainControllerBehaviour scrMCB;
	public float top = 10f;
	public GUISkin clearSkin; 
	/// <summary>
	/// Only RightSide is recomputed each frame; LeftSide pins the panel to x = 0.
	/// </summary>
	public enum Side : int { RightSide = 0, LeftSide = 1 } 
	public Side location; 
	
	private Vector2 positionOnScreen = Vector2.zero; 
	public float padding = 10f; 
	
	private bool showChatWindow = false; 
	private bool isUserLogged = false; 
	private bool isUserNameSet = false;
	private string userName = string.Empty; 
	private string userMessage = string.Empty;
	private Vector2 logScroll = Vector2.zero; 
	
	public Vector2 logBoxSize = new Vector2(100, 200); 
	private float logBoxFullHeight; 
	/// <summary>
	/// Capped at 50 entries by AddLog and replaced with a new empty list by OnRestart.
	/// </summary>
	List<MessageData> log; 
	
	private bool isHidden = false; 
	private bool isChatFinished = false; 
	
	public Font font; 
	public Color textColor; 
	public Color textColorHover; 
	public Color textColorDisabled; 
	public Color headerColor; 
	public Texture2D background; 
	public Texture2D msgBackground; 
	public Texture2D mainButton; 
	public Texture2D mainButtonHover; 
	
	public Texture2D verticalScrollbar; 
	public Texture2D verticalThumb;
	
	private GUIStyle mBackground; 
	private GUIStyle lBackground; 
	private GUIStyle hText;
	private GUIStyle nText; 
	private GUIStyle mButton; 
	private GUIStyle dButton; 

	/// <summary>
	/// Scratch values that DrawChat and CheckEnter assign before each use, so nothing in them
	/// carries over between frames.
	/// </summary>
	private Rect rect;
	private float yS;
	private float mH;
	private bool enter;
	private Event e;


	void Start ()
	{ 
		scrMCB = MainControllerBehaviour.Get;
		mBackground = new GUIStyle(); 
		
		mBackground = new GUIStyle(); 
		mBackground.normal.background = background; 
		mBackground.stretchWidth = true; 
		mBackground.stretchHeight = true; 
		
		lBackground = new GUIStyle(); 
		lBackground = new GUIStyle(); 
		lBackground.normal.background = msgBackground; 
		lBackground.stretchWidth = true; 
		lBackground.stretchHeight = true; 
		
		hText = new GUIStyle(); 
		hText.normal.textColor = headerColor; 
		hText.font = font;
		hText.fontSize = 18; 
		hText.imagePosition = ImagePosition.ImageAbove; 
		hText.alignment = TextAnchor.MiddleCenter; 
		hText.wordWrap = true; 
		
		nText = new GUIStyle(); 
		nText.normal.textColor = textColor; 
		nText.font = font; 
		nText.fontSize = 12; 
		nText.imagePosition = ImagePosition.ImageAbove; 
		nText.alignment = TextAnchor.UpperLeft; 
		nText.wordWrap = true; 
		nText.padding = new RectOffset(5, 5, 5, 5); 
		
		mButton = new GUIStyle(); 
		mButton.normal.background = mainButton; 
		mButton.normal.textColor = textColor; 
		mButton.hover.background = mainButtonHover; 
		mButton.hover.textColor = textColorHover; 
		mButton.font = font; 
		mButton.fontSize = 14;
		mButton.imagePosition = ImagePosition.ImageAbove; 
		mButton.alignment = TextAnchor.MiddleCenter; 
		dButton = new GUIStyle(); 
		dButton.normal.background = mainButton; 
		dButton.normal.textColor = textColorDisabled; 
		dButton.hover.textColor = textColorDisabled; 
		dButton.font = font; 
		dButton.fontSize = 14;
		dButton.imagePosition = ImagePosition.ImageAbove; 
		dButton.alignment = TextAnchor.MiddleCenter; 
		
		log = new List<MessageData>(); 
		
		// With the default logBoxSize.x of 100, padding 10 and an 800-pixel-wide screen, the panel
		// starts at x = 680, so its 120-pixel width ends at the right edge.
		if (location == Side.RightSide)
		{ 
			positionOnScreen.x = Screen.width - logBoxSize.x - 2*padding; 
		}
		else
		{ 
			positionOnScreen.x = 0;
		} 
		positionOnScreen.y = top;
		// Start opens a session with the current userName, which is still its initial empty string
		// unless SetUserName was already called.
		isUserLogged = true;
		Application.ExternalCall("StartPrivateUnityChat", userName);
	}
	
	public void DrawChat()
	{ 
		if (showChatWindow)
		{ 
			// The scrollbar changes below are made on the clearSkin asset itself, and the skin
			// stays active for every later GUI call in this pass.
			GUI.skin = clearSkin; 
			GUI.skin.settings.cursorColor = textColor; 
			
			GUI.skin.verticalScrollbar.normal.background = verticalScrollbar;
			GUI.skin.verticalScrollbar.fixedWidth = 8f;
			GUI.skin.verticalScrollbarThumb.normal.background = verticalThumb;
			GUI.skin.verticalScrollbarThumb.fixedWidth = 8f;
			
			if (location == Side.RightSide)
			{ 
				// Recomputed every frame so the panel follows a change in screen width.
				positionOnScreen.x = Screen.width - logBoxSize.x - 2 * padding;
			} 
			if (isHidden)
			{ 
				// Collapsed, only the header row shows; with padding 10 the height is 40.
				rect = new Rect(positionOnScreen.x, positionOnScreen.y, logBoxSize.x + 2 * padding, 2 * padding + 20);
			}
			else
			{ 
				// Height stacks the paddings, a 20-pixel header, the log box, a 54-pixel input and
				// a 20-pixel button; with the defaults that is 50 + 20 + 200 + 54 + 20 = 344.
				rect = new Rect(positionOnScreen.x, positionOnScreen.y, logBoxSize.x + 2 * padding, 
				                5 * padding + 20 + logBoxSize.y + 54 + 20);
			} 
			
			GUI.Label(rect, string.Empty, mBackground);
			
			if(rect.Contains(Event.current.mousePosition))
			{	
				scrMCB.MouseIsOnGui();
			}

			rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + padding, 30, 20); 
			// mButton is shared with the login and send buttons, so the larger arrow size is put
			// back to 14 right after.
			mButton.fontSize = 18; 
			
			if (isHidden)
			{ 
				if (GUI.Button(rect, "<<", mButton)) 
				{ 
					isHidden = false; 
				}
			} 
			else if (GUI.Button(rect, ">>", mButton)) 
			{ 
				isHidden = true; 
			} 
			mButton.fontSize = 14; 
			
			rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + padding, logBoxSize.x, 20); 
			GUI.Label(rect, Texts.Get("chat_header"), hText); 
			
			if ( ! isHidden)
			{ 
				// The login view appears only while isUserLogged is false, which after Start only
				// OnRestart causes.
				if ( ! isUserLogged)
				{ 
					rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + 2 * padding + 20, logBoxSize.x, logBoxSize.y); 
					GUI.Label(rect, string.Empty, lBackground); 
					if ( ! isChatFinished)
					{
						nText.fontSize = 14;
						nText.alignment = TextAnchor.MiddleCenter;
						
						GUI.Label(rect, Texts.Get("chat_info"), nText); 
						
						nText.fontSize = 12; 
						nText.alignment = TextAnchor.UpperLeft; 
					}
					else
					{ 
						// After a chat has ended, the box is split in halves, with the finished
						// notice in dark red on top and the info text below; hText colour and size
						// are restored afterwards.
						rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + 2 * padding + 20, logBoxSize.x, logBoxSize.y / 2);
						hText.normal.textColor = new Color(0.5f, 0, 0);
						hText.fontSize = 15; 
						GUI.Label(rect, Texts.Get("chat_finished"), hText); 
						hText.normal.textColor = headerColor; 
						hText.fontSize = 18; 
						
						rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + 2 * padding + 20 + logBoxSize.y / 2, logBoxSize.x, logBoxSize.y / 2); 
						nText.fontSize = 14; 
						nText.alignment = TextAnchor.MiddleCenter; 
						
						GUI.Label(rect, Texts.Get("chat_info"), nText); 
						
						nText.fontSize = 12; 
						nText.alignment = TextAnchor.UpperLeft; 
					} 
					
					// The check runs before the text field is drawn, so a Return press on the
					// focused "input" control is marked used before the field receives it; a lone
					// newline that still lands in the text is cleared.
					enter = CheckEnter("input"); 
					if (userMessage == "\n")
						userMessage = string.Empty;
					
					// Names the next TextField "input", the name CheckEnter compares against;
					// focus persists across frames, so the check above still sees it.
					GUI.SetNextControlName("input"); 
					rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + 3 * padding + 20 + logBoxSize.y, logBoxSize.x, 54); 
					GUI.Label(rect, string.Empty, lBackground); 
					// Here the typed text is the user name, capped at 20 characters; the chat view
					// allows 100.
					userMessage = GUI.TextField(rect, userMessage, 20, nText);
					
					rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + 4 * padding + 54 + 20 + logBoxSize.y, logBoxSize.x, 20); 
					// With empty text the button is drawn in the disabled style, its click is
					// ignored and Enter does nothing.
					if (userMessage != string.Empty)
					{ 
						if (GUI.Button(rect, Texts.Get("chat_login"), mButton) || enter)
						{ 
							LoginUser();
						}
					} 
					else
					{ 
						GUI.Button(rect, Texts.Get("chat_login"), dButton);
					} 
				}
				else
				{ 
					rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + 2 * padding + 20, logBoxSize.x, logBoxSize.y); 
					GUI.Label(rect, string.Empty, lBackground); 
					
					rect = new Rect(positionOnScreen.x + 2 * padding, positionOnScreen.y + 3 * padding + 20, 
					                logBoxSize.x - padding, logBoxSize.y - 2 * padding); 
					// The content height comes from CalcLogBoxHeight, which measures messages the
					// same way the loop below lays them out, so the scroll range matches what is
					// drawn.
					logScroll = GUI.BeginScrollView(rect, logScroll, new Rect(0, 0, logBoxSize.x - padding, CalcLogBoxHeight())); 
					
					if (log.Count == 0)
					{ 
						// With an empty log and a name already set, the box stays blank.
						if ( ! isUserNameSet)
						{ 
							if ( ! isChatFinished)
							{ 
								rect = new Rect(0, 0, logBoxSize.x - 2 * padding, logBoxSize.y - 2 * padding);
								
								nText.fontSize = 14;
								nText.alignment = TextAnchor.MiddleCenter;
								
								GUI.Label(rect, Texts.Get("chat_info"), nText); 
								
								nText.fontSize = 12; 
								nText.alignment = TextAnchor.UpperLeft; 
							}
							else
							{
								rect = new Rect(0, 0, logBoxSize.x - 2 * padding, (logBoxSize.y - 2 * padding) / 2);
								hText.normal.textColor = new Color(0.5f, 0, 0);
								hText.fontSize = 15;
								
								// The finished notice is laid out over the whole box height and
								// the info text over its lower half.
								rect = new Rect(0, 0, logBoxSize.x - 2 * padding, logBoxSize.y - 2 * padding);
								GUI.Label(rect, Texts.Get("chat_finished"), hText); 
								hText.normal.textColor = headerColor;
								hText.fontSize = 18;
								
								rect = new Rect(0, (logBoxSize.y - 2 * padding) / 2, logBoxSize.x - 2 * padding, (logBoxSize.y - 2 * padding) / 2);
								nText.fontSize = 14; 
								nText.alignment = TextAnchor.MiddleCenter;
								
								GUI.Label(rect, Texts.Get("chat_info"), nText); 
								
								nText.fontSize = 12;
								nText.alignment = TextAnchor.UpperLeft;
							}
						}
					} 
					else
					{ 
						// yS is the top of the next label inside the scroll content; each message
						// adds its user line, text and date heights, then one padding gap.
						yS = 0; 
						for (int i = 0; i < log.Count; i++)
						{ 
							rect = new Rect(0, yS, logBoxSize.x - 2 * padding, CalcMessageHeight(log[i])); 
							GUI.Label(rect, string.Empty, mBackground); 
							
							hText.fontSize = 12; 
							hText.alignment = TextAnchor.UpperLeft; 
							hText.padding.left = 5; 
							// Measured with a trailing colon, as in CalcMessageHeight, even though
							// the label shows only the name.
							mH = hText.CalcHeight(new GUIContent(log[i].user + ":"), logBoxSize.x - 2 * padding); 
							rect = new Rect(0, yS, logBoxSize.x - 2 * padding, mH); 
							GUI.Label(rect, log[i].user, hText); 
							hText.fontSize = 18; 
							hText.alignment = TextAnchor.MiddleCenter; 
							hText.padding.left = 0; 
							
							yS += mH; 
							mH = nText.CalcHeight(new GUIContent(log[i].text), logBoxSize.x - 2 * padding); 
							rect = new Rect(0, yS, logBoxSize.x - 2 * padding, mH); 
							GUI.Label(rect, log[i].text, nText); 

							yS += mH; 
							// The date is drawn at size 8, and nText goes back to 12 before the
							// next message.
							nText.fontSize = 8; 
							mH = nText.CalcHeight(new GUIContent(log[i].date), logBoxSize.x - 2 * padding); 
							rect = new Rect(0, yS, logBoxSize.x - 2 * padding, mH); 
							GUI.Label(rect, log[i].date, nText); 
							nText.fontSize = 12; 
							
							yS += mH + padding; 
						}
					} 
					GUI.EndScrollView(); 
					
					enter = CheckEnter("input"); 
					if (userMessage == "\n")
						userMessage = string.Empty;
					
					GUI.SetNextControlName("input"); 
					rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + 3 * padding + 20 + logBoxSize.y, logBoxSize.x, 54); 
					GUI.Label(rect, string.Empty, lBackground); 
					userMessage = GUI.TextField(rect, userMessage, 100, nText); 
					
					rect = new Rect(positionOnScreen.x + padding, positionOnScreen.y + 4 * padding + 54 + 20 + logBoxSize.y, logBoxSize.x, 20); 
					// With a name set the button sends; a click or Enter on empty text does
					// nothing.
					if (isUserNameSet)
					{ 
						if (GUI.Button(rect, Texts.Get("chat_send"), mButton) || enter)
						{ 
							if (userMessage != string.Empty)
							{ 
								SendMessage();
							} 
						} 
					}
					else if (userMessage != string.Empty)
					{ 
						if (GUI.Button(rect, Texts.Get("chat_login"), mButton) || enter)
						{ 
							LoginUser();
						}
					}
					else
					{ 
						GUI.Button(rect, Texts.Get("chat_login"), dButton);
					} 
				} 
			} 
		} 
	} 
	
	public void ShowChatWindow(bool show)
	{ 
		showChatWindow = show; 
	} 
	
	public void SetUserName(string name)
	{ 
		userName = name; 
	} 
	
	/// <summary>
	/// Takes the typed text as the user name and clears the field. If OnRestart ended the previous
	/// chat, it starts a new session; otherwise it only reports the new name.
	/// </summary>
	public void LoginUser()
	{ 
		isUserLogged = true; 
		isUserNameSet = true; 
		userName = userMessage; 
		userMessage = string.Empty; 
		
		if (isChatFinished)
		{ 
			isChatFinished = false; 
			Application.ExternalCall("StartPrivateUnityChat", userName); 
		}
		else
		{ 
			Application.ExternalCall("SetNewUserName", userName); 
		} 
	}
	
	private void SendMessage()
	{ 
		// Odeslat do chatu 
		Application.ExternalCall("SendUnityMessage", userMessage, userName); 
		
		userMessage = string.Empty; 
	} 	
	
	/// <summary>
	/// Appends a message and drops the oldest entries beyond 50. Setting the scroll offset to the
	/// full content height moves the view down to the newest message.
	/// </summary>
	private void AddLog(string text, string user, string date)
	{ 
		MessageData newLog; 
		newLog = new MessageData(); 
		newLog.text = text; 
		newLog.user = user; 
		newLog.date = date; 
		log.Add(newLog); 
		while (log.Count > 50)
		{ 
			log.RemoveAt(0); 
		} 
		logScroll = new Vector2(0, CalcLogBoxHeight()); 
	} 
	
	/// <summary>
	/// Sums the message heights plus one padding gap between neighbours; for example, three
	/// 40-pixel messages with padding 10 give 120 + 20 = 140, matching the DrawChat loop.
	/// </summary>
	private float CalcLogBoxHeight()
	{ 
		float calculatedHeight = 0; 
		
		for (int i = 0; i < log.Count; i++)
		{ 
			calculatedHeight += CalcMessageHeight(log[i]); 
		} 
		
		calculatedHeight += (log.Count - 1) * padding; 
		
		return calculatedHeight; 
	} 
	
	/// <summary>
	/// Measures at the drawing sizes (hText 12, nText 8 for the date), then leaves hText at 18 and
	/// nText at 12, the sizes the rest of DrawChat expects, since this is also called from inside
	/// its message loop.
	/// </summary>
	private float CalcMessageHeight(MessageData msg)
	{ 
		float calculatedHeight = 0; 
		
		hText.fontSize = 12; 
		calculatedHeight += hText.CalcHeight(new GUIContent(msg.user + ":"), logBoxSize.x - 2 * padding); 
		calculatedHeight += nText.CalcHeight(new GUIContent(msg.text), logBoxSize.x - 2 * padding); 
		nText.fontSize = 8; 
		calculatedHeight += nText.CalcHeight(new GUIContent(msg.date), logBoxSize.x - 2 * padding); 
		
		hText.fontSize = 18; 
		nText.fontSize = 12;
		
		return calculatedHeight; 
	} 
	
	/// <summary>
	/// True only for a KeyDown of Return while the named control has keyboard focus; the event is
	/// then marked used so no later control in this pass reacts to it.
	/// </summary>
	private bool CheckEnter(string controlName)
	{ 
		e = Event.current; 
		if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Return && GUI.GetNameOfFocusedControl() == controlName)
		{ 
			e.Use(); 
			return true; 
		} 
		return false; 
	} 
	
	
	// Javascript volá tuto funkci pro předání nové zprávy 
	private void OnReceivedMessage(string newMessage)
	{ 
		string newUser = string.Empty; 
		string newDate = string.Empty; 
		// Expected layout is six leading characters, the user, ":</span>", four more characters,
		// the date, "</h8><br>", then the text; the +8 and +9 are those marker lengths. If a
		// marker is missing, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException
		// before any entry is added.
		newMessage = newMessage.Remove(0, 6); 
		newUser = newMessage.Substring(0, newMessage.IndexOf(":</span>")); 
		newMessage = newMessage.Remove(0, newMessage.IndexOf(":</span>") + 8); 
		newMessage = newMessage.Remove(0, 4); 
		newDate = newMessage.Substring(0, newMessage.IndexOf("</h8><br>")); 
		newMessage = newMessage.Remove(0, newMessage.IndexOf("</h8><br>") + 9); 
		
		AddLog(newMessage, newUser, newDate); 
		
		// A new message expands a collapsed panel.
		if (isHidden)
		{ 
			isHidden = false; 
		} 
	} 
	
	// Javascript volá tuto funkci při odhlášení od služby 
	private void OnRestart()
	{ 
		// Returns to the login view with an empty log; isChatFinished makes that view show the
		// finished notice and makes the next LoginUser start a fresh session.
		isUserLogged = false; 
		isUserNameSet = false; 
		userName = string.Empty; 
		userMessage = string.Empty; 
		
		log = new List<MessageData>(); 
		
		isChatFinished = true; 
	} 
} 
