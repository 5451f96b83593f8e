/*
 * Shows a panorama texture loaded from an asset bundle on this object's renderer; the renderer's
 * enabled flag is what marks the panorama as shown. Callers fill an indexed list of bundle URLs
 * and texture names, and Try then starts a download coroutine that keeps the bundle and applies
 * the named texture. Hiding the panorama unloads the bundle and sets the black texture.
 */
using UnityEngine;
using System.Collections;

public class CameraPanorama : MonoBehaviour
{
	public Texture2D m_BlackTexture;

	private struct PanoramaData{public string url, name;};
	private bool m_bPanoramaDownloaded = false;
	private bool m_bPanoramaAvailable = false;
	private AssetBundle m_PanoramaAssetBundle = null;

	private PanoramaData[] pData;
	private int activePanoramaNr=-1;

	// Use this for initialization
	void Start ()
	{
		GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(IsPanorama())
		{
			// While shown, the rotation and local position are pinned every frame.
			transform.eulerAngles = new Vector3(-90, 0, 0);
			transform.localPosition = Vector3.zero;
		}
	}
	
	public void InitPanoramaData(int setsNb)
	{
		// pData stays null until this runs, so AddPanoramaData, GetPanoramaCount and Try(int) need
		// it first, and nr must be below setsNb.
		pData = new PanoramaData[setsNb];
	}
	
	public void AddPanoramaData(int nr, string url, string name)
	{
		pData[nr].url = url;
		pData[nr].name = name;
	}

	public int GetPanoramaCount()
	{
		return pData.Length;
	}

	public int GetActivePanoramaNr()
	{
		return activePanoramaNr;
	}
	
	public void NoPanoramaData()
	{
		Destroy (gameObject);
	}

	public bool IsPanorama()
	{
		return GetComponent<Renderer>().enabled;
	}

	public bool IsPanoramaDownloaded()
	{
		return m_bPanoramaDownloaded;
	}

	public bool IsPanoramaAvailable()
	{
		return m_bPanoramaAvailable;
	}

	public void ShowPanorama(bool s)
	{
		// Acts only on a real change, so hiding twice does not clear twice.
		if(GetComponent<Renderer>().enabled != s)
		{
			GetComponent<Renderer>().enabled = s;
			if(s)
			{
				transform.eulerAngles = new Vector3(-90, 0, 0);
				transform.localScale = Vector3.one;
			}
			else
			{
				Clear();
			}
		}
	}

	public void TogglePanorama()
	{
		ShowPanorama( !IsPanorama() );
	}
	
	public void SetPanoramaTexture(Texture2D tex)
	{
		GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
	}

	public void Clear()
	{
		if(m_PanoramaAssetBundle != null)
		{
			// Unload(true) also destroys assets loaded from the bundle, including the panorama
			// texture.
			m_PanoramaAssetBundle.Unload(true);
			m_PanoramaAssetBundle = null;
		}
		activePanoramaNr = -1;
		m_bPanoramaDownloaded = false;
		m_bPanoramaAvailable = false;
		SetPanoramaTexture(m_BlackTexture);
	}
	
	public void Try(int nr)
	{
		activePanoramaNr = nr;
		StartCoroutine (TryLoadingPanorama(pData[nr].url, pData[nr].name));
	}
	
	/// <summary>
	/// Unlike Try(int), this leaves activePanoramaNr unchanged.
	/// </summary>
	public void Try(string sPath, string sTexName)
	{
		StartCoroutine (TryLoadingPanorama(sPath, sTexName));
	}
		
	IEnumerator TryLoadingPanorama(string sPath, string sTexName)
	{
		WWW stream = null;
		AssetBundleRequest abr = null;
		m_bPanoramaDownloaded = false;
		
		stream = new WWW(sPath);
		yield return stream;
		
		if (stream.error != null)
		{
			Debug.Log("Panorama bundle ERROR: "+stream.error);
			m_bPanoramaAvailable = false;
		}
		else
		{
			m_bPanoramaAvailable = true;
			if(m_PanoramaAssetBundle != null)
			{
				m_PanoramaAssetBundle.Unload(true);
				m_PanoramaAssetBundle = null;
			}
			m_PanoramaAssetBundle = stream.assetBundle;

			// If the bundle holds no texture of that name, the asset is null and the renderer gets
			// no texture.
			abr = stream.assetBundle.LoadAssetAsync(sTexName, typeof(Texture2D));
			yield return abr;
			SetPanoramaTexture(abr.asset as Texture2D);

			m_bPanoramaDownloaded = true;
		}
	}
}
