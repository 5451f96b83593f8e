/// <summary>
/// Holds one entry's raw text, a display text, a count, a manufacturer id, a collection id, a
/// category and a final flag. The constructor sets them, the getters read them back, and Clear
/// returns the fields to their empty defaults.
/// </summary>
public class TreeEntry {
  private int m_iCount;
  private DatabaseObject.Category m_iCategory;
  private bool m_bFinal;
  private string m_sText = string.Empty;
  private string m_sDisplayText = string.Empty;
  private int m_iManufacturerID = -1;
  private string m_sCollectionID = "-1";

  public TreeEntry (string sText, int iCount, int iManufacturerID, string sCollectionID, DatabaseObject.Category category, bool bFinal) {
    m_sText = sText;
    // The display text is what Texts gives for sText when it has an entry for it; otherwise the
    // display text is the raw text itself.
    if (Texts.Has (sText))
      m_sDisplayText = Texts.Get (sText);
    else
      m_sDisplayText = sText;
    m_iCount = iCount;
    m_iManufacturerID = iManufacturerID;
    m_sCollectionID = sCollectionID;
    m_iCategory = category;
    m_bFinal = bFinal;
  }
  public void Clear () {
    m_sText = string.Empty;
    m_iCount = 0;
    m_iManufacturerID = -1;
    m_sCollectionID = "-1";
    m_iCategory = DatabaseObject.Category.UNKNOWN;
    m_bFinal = false;
  }

  // Get
  public string GetText () { return m_sText; }
  public string GetDisplayText () { return m_sDisplayText; }
  public int GetCount () { return m_iCount; }
  public int GetManufacturerID () { return m_iManufacturerID; }
  public string GetCollectionID () { return m_sCollectionID; }
  public DatabaseObject.Category GetCategory () { return m_iCategory; }
  public bool IsFinal () { return m_bFinal; }
}
