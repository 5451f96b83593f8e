using UnityEngine;

public class AnimatedUV : MonoBehaviour
{
    // The name of the texture property on the material that we're changing offset over time.
    // Useful if we have multiple textures on our material and we want to animate a different one.
    public string m_sProperty = "_MainTex";
    // The speed that we're modifying the offset over time.
    public Vector2 m_vSpeed = Vector2.zero;
	// The last offset
	private Vector2 m_vTexOffset = Vector2.zero;

	// Use this for initialization.
	// We're grabbing the offset of the texture and storing it locally as m_vTexOffset.
	void Start () {
		// Reading .material already gives this renderer its own copy; the extra new Material makes
		// a second copy, and only that one is animated.
		m_vTexOffset = GetComponent<Renderer>().material.GetTextureOffset(m_sProperty);
        GetComponent<Renderer>().material = new Material(GetComponent<Renderer>().material);
	}

	// Update is called once per frame
	void Update () {
		// The offset grows without bound. Texture wrapping repeats it visually, but float
		// precision drops over very long runs.
		m_vTexOffset += Time.deltaTime * m_vSpeed;
		GetComponent<Renderer>().material.SetTextureOffset (m_sProperty, m_vTexOffset);
	}
}
