/*
 * Holds one catalog item received from the server and runs its own downloads. The constructor
 * escapes links and parses a physical size for tile categories and FOTOTAPETY. After that, the
 * manager calls Update every frame, and Update polls the WWW requests started by StartDownloading
 * and StartDownloadingThumbnail. A 3D item goes from WWW to an asset bundle load request to a
 * prefab. An image-only item takes the WWW texture directly. A color-only item is finished as soon
 * as its thumbnail arrives. Thumbnail requests can be queued through the DatabaseManager
 * singleton, which later calls back with bNow set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DatabaseEntry
{
	public DatabaseEntry(string sID, string sElementID, string sName, string sDescription, float fPrice, string sPicLink, string sObjectLink, DatabaseObject.Category category, string sManufacturerName, string sCollectionID, string sProductLink)
	{
        m_sID = sID;
        m_sElementID = sElementID;
        m_sName = sName;
        m_sDescription = sDescription;

        m_iCategory = category;

        m_sManufacturer = sManufacturerName;

        m_fPrice = fPrice;

        m_sPicLink = sPicLink;
        m_sObjectLink = sObjectLink;
        m_sCollectionID = sCollectionID;

        m_sProductLink = sProductLink;

        // The display name comes from Texts when it has a key for the manufacturer string;
        // otherwise the raw string is shown.
        if (Texts.Has(m_sManufacturer))
        {
            m_sManufacturerDisplayName = Texts.Get(m_sManufacturer);
        }
        else
        {
            m_sManufacturerDisplayName = m_sManufacturer;
        }

        m_WWW = null;
        m_ABR = null;

		// Spaces become %20 so the strings can be used as request URLs. The object link is escaped
		// only in the final else branch below, so tile and FOTOTAPETY object links keep their
		// spaces.
		m_sPicLink = m_sPicLink.Replace(" ", "%20");
        m_sProductLink = m_sProductLink.Replace(" ", "%20");

        if (category == DatabaseObject.Category.PODLOGI_FLIZY ||
           category == DatabaseObject.Category.PODLOGI_GRES ||
           category == DatabaseObject.Category.SCIANY_FLIZY)
        {
            // For these categories the object link holds a size such as "60x30" rather than a URL.
            // Only the first two parts of the split on 'x' are read. A link without 'x' leaves the
            // size at Vector2.one and m_bTile false.
            if (m_sObjectLink.Contains("x"))
            {
                string[] sSplit = m_sObjectLink.Split('x');

                // A bare integer gets ".0" appended before it is parsed with the invariant
                // culture. For example, "60x30" gives 60.0 and 30.0, which the 0.01 scale below
                // turns into (0.6, 0.3).
                if (!sSplit[0].Contains("."))
                {
                    sSplit[0] += ".0";
                }

                if (!sSplit[1].Contains("."))
                {
                    sSplit[1] += ".0";
                }

                m_vSize2d.x = float.Parse(sSplit[0], System.Globalization.CultureInfo.InvariantCulture);
                m_vSize2d.y = float.Parse(sSplit[1], System.Globalization.CultureInfo.InvariantCulture);

                m_vSize2d *= 0.01f;

                m_bTile = true;
            }
        }
        else if (category == DatabaseObject.Category.FOTOTAPETY)
        {
            m_bImageOnly = true;

            // The size is read from the description text after the first ": ". For example, "Size:
            // 300 x 250 cm" splits into "300", "x", "250", "cm" and gives (3.0, 2.5). Without the
            // trailing "cm" token, "300 x 250" stores (300, 250) unscaled.
            if(m_sDescription.Contains(" x ") && m_sDescription.Contains(": "))
            {
                string sSizes = m_sDescription.Substring(m_sDescription.IndexOf(": ") + 2);
                string[] sSplit = sSizes.Split(' ');

                if(sSplit.Length > 3 && sSplit[3] == "cm")
                {
                    m_vSize2d.x = int.Parse(sSplit[0]) * 0.01f;
                    m_vSize2d.y = int.Parse(sSplit[2]) * 0.01f;
                }
                else
                {
                    m_vSize2d.x = int.Parse(sSplit[0]);
                    m_vSize2d.y = int.Parse(sSplit[2]);
                }
            }
        }
        else
        {
            m_sObjectLink = m_sObjectLink.Replace(" ", "%20");
        }
    }
    //----------------------------------------------------------------
    public string GetID()
    {
        return m_sID;
    }
    public string GetElementID()
    {
        return m_sElementID;
    }
    public string GetName()
    {
        return m_sName;
    }
    public string GetDescription()
    {
        return m_sDescription;
    }
    public DatabaseObject.Category GetCategory()
    {
        return m_iCategory;
    }
    public string GetManufacturer()
    {
        return m_sManufacturer;
    }
    public string GetManufacturerDisplayName()
    {
        return m_sManufacturerDisplayName;
    }
    public string GetCollectionID()
    {
        return m_sCollectionID;
    }
    //----------------------------------------------------------------
    public float GetPrice()
    {
        return m_fPrice;
    }
    public string GetObjectLink()
    {
        return m_sObjectLink;
    }
    public string GetProductLink()
    {
        return m_sProductLink;
    }
    public GameObject GetPrefab()
    {
        return m_Prefab;
    }
    public Texture2D GetThumbnail()
    {
        return m_Thumbnail;
    }
    public Texture2D GetImage()
    {
        return m_Image;
    }
    //----------------------
    public float GetThumbnailAspect()
    {
        return m_fThumbnailAspect;
    }
    //----------------------
    public Color GetColor()
    {
        return m_Color;
    }
    public Vector2 GetSize2d()
    {
        return m_vSize2d;
    }
    //----------------------------------------------------------------
    public void SetColorOnly(bool s)
    {
        m_bColorOnly = s;
    }
    //----------------------------------------------------------------
    public bool IsDownloaded()
    {
        return m_bDownloaded;
    }
    public bool IsThumbnailDownloaded()
    {
        return m_bThumbnailDownloaded;
    }
    public bool IsColorOnly()
    {
        return m_bColorOnly;
    }
    public bool IsImagerOnly()
    {
        return m_bImageOnly;
    }
    //----------------
    public bool IsTile()
    {
        return m_bTile;
    }
    //-----------------
    public bool HasProductLink()
    {
        // An empty product link counts as none.
        return m_sProductLink.Length > 0;
    }
    //----------------------------------------------------------------
    public float GetProgress()
    {
        // The bundle download and the asset load each count for half. A finished download with no
        // load request yet gives 0.5, and both finished give 1.0.
        float fProgressW = 0.0f;
        float fProgressA = 0.0f;

        if (m_WWW != null)
        {
            fProgressW = m_WWW.progress;
        }

        if (m_ABR != null)
        {
            fProgressA = m_ABR.progress;
        }

        return 0.5f * ( fProgressW + fProgressA );
    }
    //----------------
    public string GetProgressString()
    {
        // Rounds to a whole percent, so 0.734 becomes "73%".
        return (string.Empty + Mathf.RoundToInt(GetProgress() * 100.0f) + '%');
    }
    //----------------------------------------------------------------
    public float GetThumbnailProgress()
    {
        float v = 0.0f;

        if (m_ThumbnailWWW != null)
        {
            v = m_ThumbnailWWW.progress;
        }

        return v;
    }
    //----------------------------------------------------------------
    public void StartDownloading()
    {
        if (IsDownloaded())
        {
            return;
        }

        // Color-only entries never fetch a bundle; their color and downloaded flag are set from
        // the thumbnail in Update.
        if (IsColorOnly())
        {
            return;
        }

        if (MainControllerBehaviour.Get.UseSecureConnection)
        {
            // The stored link itself is rewritten, so later calls and retries also use https.
            m_sObjectLink = m_sObjectLink.Replace("http://", "https://");
        }

        // m_ABR is inited after download
        m_WWW = new WWW(m_sObjectLink);
    }
    //----------------
    public void StartDownloadingThumbnail(bool bNow = false)
    {
        // bNow is the manager's call from its queue; clearing the flag here lets the queued-entry
        // guard below pass.
        if (bNow)
        {
            m_bQueued = false;
        }

        if (IsThumbnailDownloaded())
        {
            return;
        }

        if (m_ThumbnailWWW != null)
        {
            return;
        }

        if (m_bQueued)
        {
            return;
        }

        if (MainControllerBehaviour.Get.UseSecureConnection)
        {
            m_sPicLink = m_sPicLink.Replace("http://", "https://");
        }

        // Without bNow the entry joins the manager's queue and is flagged, so repeat calls add no
        // duplicates; the manager starts the real request when the entry reaches the head of the
        // queue.
        if (bNow)
        {
            m_ThumbnailWWW = new WWW(m_sPicLink);
        }
        else
        {
            DatabaseManager.GetInstance().QueueThumbnailDownload(this);
            m_bQueued = true;
        }
    }
    //----------------
    public void Unqueue()
    {
        // Called when the manager clears its queue, so a later StartDownloadingThumbnail call can
        // queue this entry again.
        m_bQueued = false;
    }
    //----------------------------------------------------------------
    public bool IsSearchResult(string search)
    {
        // Case-insensitive substring match on the name, then on the description. An empty search
        // string matches every entry, because IndexOf returns 0 for it.
        if (m_sName.IndexOf(search, System.StringComparison.CurrentCultureIgnoreCase) != -1)
        {
            return true;
        }

        if (m_sDescription.IndexOf(search, System.StringComparison.CurrentCultureIgnoreCase) != -1)
        {
            return true;
        }

        return false;
    }
    //----------------------------------------------------------------
    public void Update()
    {
        if (IsDownloaded() == false)
        {
            // The load request is checked before the WWW, so a request created further down in
            // this frame is first polled on the next frame.
            if (m_ABR != null)
            {
                if (m_bDownloaded == false && m_ABR.isDone == true)
				{
					m_Prefab = (GameObject) m_ABR.asset;
                    m_bDownloaded = true;

                    // Unload(false) releases the bundle but keeps the prefab already loaded from
                    // it. Clearing m_WWW keeps the WWW branch below from running again.
                    m_WWW.assetBundle.Unload(false);
                    m_WWW = null;
				}
            }

            if (m_WWW != null && m_WWW.isDone == true)
            {
                // On error the request is dropped and nothing is marked downloaded, so a later
                // StartDownloading call starts a fresh request.
                if (!string.IsNullOrEmpty(m_WWW.error))
                {
                    m_WWW = null;
                }
                else if (IsImagerOnly())
                {
                    m_Image = m_WWW.texture;
                    m_bDownloaded = true;
                }
                else if (m_ABR == null)
                {
                    // Loads the asset named by the element ID, as a GameObject, from the
                    // downloaded bundle.
                    m_ABR = m_WWW.assetBundle.LoadAssetAsync(m_sElementID, typeof(GameObject));
                }
            }
        }

        // The m_Thumbnail null check together with the flag makes this block run once per entry.
        if (IsThumbnailDownloaded() == false && m_ThumbnailWWW != null && m_ThumbnailWWW.isDone == true && m_Thumbnail == null)
        {
            m_Thumbnail = m_ThumbnailWWW.texture;

            m_Thumbnail.name = GetID();

            // A 200×100 thumbnail gives an aspect of 2.0.
            m_fThumbnailAspect = ((float) m_Thumbnail.width) / ((float) m_Thumbnail.height);

            m_bThumbnailDownloaded = true;

            // it's a color?
            if (IsColorOnly() == true)
            {
                // Color-only entries take the pixel at (2, 2) as their color. Marking them
                // downloaded makes StartDownloading return early for them.
                m_Color = m_Thumbnail.GetPixel(2, 2);
                m_bDownloaded = true;
            }
        }
    }
    //----------------------------------------------------------------
    //----------------------------------------------------------------
    //----------------------------------------------------------------
    private string m_sID = "NONE";
    private string m_sElementID = "NONE";
    //------------------------------
	private string m_sName = "UNNAMED";
    private string m_sDescription = string.Empty;
    //------------------------------
    private float m_fPrice = 0.0f;

    DatabaseObject.Category m_iCategory;
    private string m_sManufacturer = "NONE";
    private string m_sManufacturerDisplayName = "NONE";
    //-------------------------------
    private string m_sPicLink = string.Empty;
    private string m_sObjectLink = string.Empty;
    private string m_sCollectionID = "0";
    //---------------------------------
    private string m_sProductLink = string.Empty;
    //-------------------------------
    //-------------------------------
    private WWW m_WWW;
    private AssetBundleRequest m_ABR;

    private bool m_bDownloaded = false;
    private bool m_bThumbnailDownloaded = false;

    private GameObject m_Prefab = null;
    private Texture2D m_Image = null;

    private WWW m_ThumbnailWWW = null;
    private Texture2D m_Thumbnail = null;

    /// <summary>
    /// Set while the entry waits in the manager's queue; it blocks duplicate queueing until Unqueue
    /// or a bNow call clears it.
    /// </summary>
    private bool m_bQueued = false;

    //----------------------
    // color variant
    private Color m_Color = Color.white;
    private bool m_bColorOnly = false;

    //---------------
    // z fotek fototapet
    private Vector2 m_vSize2d = Vector2.one;
    private bool m_bImageOnly = false;

    private float m_fThumbnailAspect = 1.0f;

    private bool m_bTile = false;
}
