using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RawImage helpers run as coroutines by CanvasController. Both wait a frame for the layout.
/// Fill(false) crops uvRect so the texture covers the image at its own aspect; Fill(true)
/// stretches the whole texture over it. Fit() shows the whole texture and shrinks the image to
/// the texture's aspect.
/// </summary>
public static class RawImageExtensions
{
    public static IEnumerator Fill(this RawImage image, bool stretch)
    {
        yield return null;
        if (image == null || image.texture == null) yield break;
        Rect r = image.rectTransform.rect;
        float ta = Aspect(image.texture.width, image.texture.height), ra = Aspect(r.width, r.height);
        if (stretch || ta <= 0f || ra <= 0f) image.uvRect = new Rect(0f, 0f, 1f, 1f);
        else if (ta > ra) { float w = ra / ta; image.uvRect = new Rect((1f - w) * 0.5f, 0f, w, 1f); }
        else { float h = ta / ra; image.uvRect = new Rect(0f, (1f - h) * 0.5f, 1f, h); }
    }

    public static IEnumerator Fit(this RawImage image)
    {
        yield return null;
        if (image == null || image.texture == null) yield break;
        image.uvRect = new Rect(0f, 0f, 1f, 1f);
        RectTransform rt = image.rectTransform;
        Rect r = rt.rect;
        float ta = Aspect(image.texture.width, image.texture.height), ra = Aspect(r.width, r.height);
        if (ta <= 0f || ra <= 0f) yield break;
        float w = ta > ra ? r.width : r.height * ta;
        float h = ta > ra ? r.width / ta : r.height;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x + w - r.width, rt.sizeDelta.y + h - r.height);
    }

    static float Aspect(float w, float h)
    {
        return w > 0f && h > 0f ? w / h : 0f;
    }
}
