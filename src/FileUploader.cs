/*
 * Sends a text string to a server as a form upload and shows a centred panel for its progress,
 * completion or failure. UploadTextFile clears the state and then does one of two things. In the
 * editor it writes the text to a local file; elsewhere it encodes the text as UTF-8 and starts the
 * UploadFile coroutine. The coroutine holds m_bUploading while the request runs, then sets either
 * m_bUploadComplete with a download link or m_bError. Update animates the dots, OnGUI picks a
 * panel from these flags, and its buttons call Reset to clear them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class FileUploader : MonoBehaviour
{
	/// <summary>
	/// Kept as a field so the coroutine can read the request's error after the yield.
	/// </summary>
	private WWW m_WWW;
	public GUIStyle m_GS_Bkg;
	public GUIStyle m_GS_Texts;
	public GUIStyle m_GS_Button;
	/// <summary>
	/// Base address: "upload.php" is appended for the post, and the file name is appended for the
	/// download link.
	/// </summary>
	public string m_sURL = "http://www.homeplanner.example/meble/upload/";
	private string m_sDownloadLink = string.Empty;
	private bool m_bUploading;
	private bool m_bUploadComplete;
	private bool m_bError;
	private string m_sProgressText = string.Empty;

	public static FileUploader GetInstance()
	{
		// Returns whichever instance ran Awake last, or null before any has.
		return FileUploader.ms_Instance;
	}

	private void Awake()
	{
		FileUploader.ms_Instance = this;
	}

	private void Start()
	{
		if (MainControllerBehaviour.Get.UseSecureConnection)
		{
			// Replace changes every "http" substring, which turns the scheme into https.
			this.m_sURL = this.m_sURL.Replace("http", "https");
		}
	}

	private void Update()
	{
		if (m_bUploading)
		{
			m_sProgressText += ".";
			// Adds one dot per frame and clears at nine characters, so the text cycles through
			// empty and one to eight dots.
			if (m_sProgressText.Length > 8)
			{
				m_sProgressText = string.Empty;
			}
		}
	}

	private void OnGUI()
	{
		// The uploading panel returns early, so no other panel or button draws while a request is
		// pending.
		if (m_bUploading)
		{
			GUI.Label(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 - 50), 300f, 100f), string.Empty, m_GS_Bkg);
			GUI.Label(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 - 50), 300f, 100f), Texts.Get("FU_Uploading") + "\n" + this.m_sProgressText, this.m_GS_Texts);
			return;
		}
		if (m_bUploadComplete)
		{
			GUI.Label(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 - 100), 300f, 200f), string.Empty, m_GS_Bkg);
			GUI.Label(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 - 100), 300f, 100f), Texts.Get("FU_UploadComplete"), this.m_GS_Texts);
			if (GUI.Button(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 + 5), 300f, 30f), Texts.Get("FU_DownloadNow"), this.m_GS_Button))
			{
				// The link is read here because Reset clears it on the next line.
				this.Download(this.m_sDownloadLink);
				this.Reset();
			}
			if (GUI.Button(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 + 50), 300f, 30f), Texts.Get("FU_Cancel"), this.m_GS_Button))
			{
				this.Reset();
			}
		}
		else if (m_bError)
		{
			GUI.Label(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 - 50), 300f, 160f), string.Empty, m_GS_Bkg);
			GUI.Label(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 - 50), 300f, 100f), Texts.Get("FU_Error"), this.m_GS_Texts);
			if (GUI.Button(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height / 2 + 50), 300f, 40f), Texts.Get("FU_Close"), this.m_GS_Button))
			{
				this.Reset();
			}
		}
	}

	public void UploadTextFile(string filename, string sTxt)
	{
		// Clears any completion or error panel left from an earlier upload.
		Reset();
		if (Application.isEditor)
		{
			// In the editor nothing is sent and no panel appears; FileMode.Create overwrites an
			// existing file at this path.
			using (FileStream fileStream = new FileStream(filename, FileMode.Create))
			{
				if (fileStream != null)
				{
					StreamWriter streamWriter = new StreamWriter(fileStream);
					streamWriter.Write(sTxt);
					streamWriter.Close();
					fileStream.Close();
				}
				return;
			}
		}
		byte[] array = FileUploader.GetBytes(sTxt);
		base.StartCoroutine(UploadFile(filename, array));
	}

	public void SetUIColors(Color cDefault, Color cHigh)
	{
		this.m_GS_Button.normal.textColor = cDefault;
		this.m_GS_Button.hover.textColor = cHigh;
	}

	private void Reset()
	{
		m_sProgressText = string.Empty;
		m_bUploading = false;
		m_bUploadComplete = false;
		m_bError = false;
		m_sDownloadLink = string.Empty;
	}

	private IEnumerator UploadFile(string name, byte[] bytes)
	{
		Debug.Log("Uploading file Start");
		WWWForm form = new WWWForm();
		// Both a text field and the binary file are posted under the same field name "file".
		form.AddField("file", "file");
		form.AddBinaryData("file", bytes, name, "text/plain");
		m_bUploading = true;
		this.m_WWW = new WWW(this.m_sURL + "upload.php", form);
		yield return this.m_WWW;
		if (this.m_WWW.error != null)
		{
			Debug.Log(this.m_WWW.error);
			m_bUploadComplete = false;
			m_bError = true;
		}
		else
		{
			Debug.Log("Finished Uploading file");
			m_bUploadComplete = true;
			// The link is the base URL followed by the given name, so "a.txt" gives m_sURL +
			// "a.txt".
			m_sDownloadLink = this.m_sURL + name;
		}
		m_bUploading = false;
		bytes = null;
		yield break;
	}

	private void Download(string sPath)
	{
		Debug.Log("Calling external DownloadScreenshot");
		// Application.ExternalCall invokes the named JavaScript function on the hosting web page,
		// passing the link; full screen is then left.
		Application.ExternalCall("DownloadScreenshot", new object[]
		{
			sPath
		});
		if (Screen.fullScreen)
		{
			Screen.fullScreen = false;
		}
	}

	private static byte[] GetBytes(string str)
	{
		return Encoding.UTF8.GetBytes(str);
	}

	/// <summary>
	/// Lets other code poll the upload state without reading the panel.
	/// </summary>
	public bool IsUploading()
	{
		return m_bUploading;
	}

	public bool IsUploadComplete()
	{
		return m_bUploadComplete;
	}

	public string GetDownloadLink()
	{
		return m_sDownloadLink;
	}

	private static FileUploader ms_Instance = null;
}
