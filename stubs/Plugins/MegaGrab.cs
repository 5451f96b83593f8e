// Stand-in for the MegaGrab screenshot plug-in (outside code): takes a blank capture of
// Screen x ResUpscale (the renderer is not rebuilt) and uploads it as a PNG.
using System.Collections;
using UnityEngine;

public class MegaGrab : MonoBehaviour
{
    static MegaGrab ms_Instance;
    public static MegaGrab Get { get { return ms_Instance; } }

    // The folder the screenshots are uploaded to, as the GUI's upload path (set in the scene).
    public string uploadPath = "http://www.planner-host.example/upload/";
    public int ResUpscale = 1;
    public bool TakingScreenshot;
    public bool ScreenshotUploading;
    // "" none taken yet, "null" the last one failed, else the uploaded file's name.
    public string ScreenshotName = string.Empty;

    void Awake()
    {
        ms_Instance = this;
    }

    public IEnumerator TakeScreenshot()
    {
        TakingScreenshot = true;
        yield return new WaitForEndOfFrame();
        Texture2D shot = new Texture2D(Screen.width * ResUpscale, Screen.height * ResUpscale);
        byte[] png = shot.EncodeToPNG();
        TakingScreenshot = false;

        ScreenshotUploading = true;
        string name = "screenshot_" + Random.Range(0, 10000000) + ".png";
        WWWForm form = new WWWForm();
        form.AddBinaryData("file", png, name, "image/png");
        WWW www = new WWW(uploadPath + "upload.php", form);
        yield return www;
        ScreenshotName = www.error == null ? name : "null";
        ScreenshotUploading = false;
    }
}
