/*
 * Drives a dimension arrow (start arrow, line, end arrow, label) while editing and at runtime.
 * Update scales the line's parent to lineLength and keeps the end arrow at the line's tip. It then
 * runs whichever one-shot actions have their inspector flag set: placing the label, measuring, or
 * re-reading the label. AutoSet raycasts to find the real length, rescales the line, builds the
 * label text through SetTextValue and places it with SetText. Each action clears its own flag when
 * it runs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SizeArrowBehaviour : MonoBehaviour {

	public GameObject startArrow;
	public GameObject endArrow;
	public GameObject line;
	public GameObject text;
	public Direction textLocation = Direction.PlusX;
	public Direction textLookAt = Direction.PlusX;
	public bool setText = false;
	public Separator separator = Separator.Dot;
	/// <summary>
	/// Y scale of the line's parent. AutoSet treats one unit of it as 0.02 in length.
	/// </summary>
	public float lineLength = 1;
	public string textValue = "6.66 m";
	public Round roundPrecision = Round.II;
	public bool autoSet = false;
	public bool doubleSize = false;
	public bool refresh = false;

	private GameObject mainCamera;
	private Vector3 newPosition;
	private Vector3 newScale;
	/// <summary>
	/// Label character size chosen by SetTextValue from the measured length. SetText doubles it
	/// when doubleSize is set.
	/// </summary>
	private float charSize = 0.02f;
	private string textFormat = "0.0";

	void OnDrawGizmos() {

		if (startArrow != null) {
			Gizmos.color = Color.green;
			newPosition = startArrow.transform.position;
			newPosition += startArrow.transform.forward * 0.04f;
			Gizmos.DrawSphere (newPosition, 0.024f);
		}

		if (endArrow != null) {
			Gizmos.color = Color.red;
			newPosition = endArrow.transform.position;
			newPosition += -startArrow.transform.forward * 0.04f;
			Gizmos.DrawSphere (newPosition, 0.024f);
		}

	}
	
	// Update is called once per frame
	void Update () {

		if (line != null) {
			if (line.transform.parent.localScale.y != lineLength) {
				newScale = line.transform.parent.localScale;
				newScale.y = lineLength;
				line.transform.parent.localScale = newScale;
	
				newPosition = endArrow.transform.localPosition;
				// Lines the end arrow up with the line's world length, written as a local offset
				// down the negative Y axis.
				newPosition.y = -line.transform.lossyScale.y;
				if (endArrow.transform.localPosition != newPosition) {
					endArrow.transform.localPosition = newPosition;
				}
			}
		}

		if (setText) {
			SetText();
		}

		if (autoSet) {
			AutoSet();
		}

		if (refresh) {
			RefreshText();
		}
	
	}



	private void SetText() {

		if (text != null && line != null) {

			TextMesh t = text.GetComponent<TextMesh> ();

			// Points the label's forward axis opposite to the chosen direction.
			if (textLookAt == Direction.PlusX) {
				text.transform.LookAt (text.transform.position - Vector3.right);
			} else if (textLookAt == Direction.MinusX) {
				text.transform.LookAt (text.transform.position + Vector3.right);
			} else if (textLookAt == Direction.PlusY) {
				text.transform.LookAt (text.transform.position - Vector3.up);
			} else if (textLookAt == Direction.MinusY) {
				text.transform.LookAt (text.transform.position + Vector3.up);
			} else if (textLookAt == Direction.PlusZ) {
				text.transform.LookAt (text.transform.position - Vector3.forward);
			} else if (textLookAt == Direction.MinusZ) {
				text.transform.LookAt (text.transform.position + Vector3.forward);
			}

			t.characterSize = charSize;
			if (doubleSize) {
				t.characterSize *= 2;
			}
			t.text = textValue;

			newPosition = line.transform.position;

			// Offsets the label from the line by half its own rendered size plus a margin, 0.04 on
			// X and Z and 0.01 on Y, so the label ends up beside the line.
			if (textLocation == Direction.PlusX) {
				newPosition += Vector3.right * (text.GetComponent<Renderer> ().bounds.extents.x + 0.04f);
			} else if (textLocation == Direction.MinusX) {
				newPosition -= Vector3.right * (text.GetComponent<Renderer> ().bounds.extents.x + 0.04f);
			} else if (textLocation == Direction.PlusY) {
				newPosition += Vector3.up * (text.GetComponent<Renderer> ().bounds.extents.y + 0.01f);
			} else if (textLocation == Direction.MinusY) {
				newPosition -= Vector3.up * (text.GetComponent<Renderer> ().bounds.extents.y + 0.01f);
			} else if (textLocation == Direction.PlusZ) {
				newPosition += Vector3.forward * (text.GetComponent<Renderer> ().bounds.extents.z + 0.04f);
			} else if (textLocation == Direction.MinusZ) {
				newPosition -= Vector3.forward * (text.GetComponent<Renderer> ().bounds.extents.z + 0.04f);
			}

			if (text.transform.position != newPosition) {
				text.transform.position = newPosition;
			}

			// The flag is cleared only when text and line are set, so it retries every frame until
			// they are.
			setText = false;

		}

	}



	private void AutoSet() {

		if (startArrow != null && endArrow != null) {

			Ray ray = new Ray (startArrow.transform.position, endArrow.transform.position - startArrow.transform.position);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit)) {

				// Uses the largest dimension of the end arrow's bounds as its size.
				float endArrowSize = endArrow.GetComponent<Renderer>().bounds.size.z;
				if (endArrowSize < endArrow.GetComponent<Renderer>().bounds.size.x) {
					endArrowSize = endArrow.GetComponent<Renderer>().bounds.size.x;
				}
				if (endArrowSize < endArrow.GetComponent<Renderer>().bounds.size.y) {
					endArrowSize = endArrow.GetComponent<Renderer>().bounds.size.y;
				}
				endArrow.transform.position = hit.point - endArrowSize * ray.direction.normalized;

				// With a hit at 1.5 and an arrow size of 0.1, the scale is 1.4 / 0.02 = 70, and
				// that value becomes lineLength.
				float scale = hit.distance - endArrowSize;
				line.transform.parent.localScale = new Vector3(1, scale / 0.02f, 1);
				lineLength = line.transform.parent.localScale.y;

				// The label shows the hit distance plus the start arrow's depth.
				float length = hit.distance + startArrow.GetComponent<Renderer>().bounds.size.z;
				SetTextValue(length);
				SetText();

			} else {

				Debug.LogWarning("No collider to calculate point where arrow ends!");

			}

		}

		autoSet = false;

	}

	private void SetTextValue(float length) {

		float round = 1f;

		if (roundPrecision == Round.I) {
			round = 10f;
			textFormat = "0.0";
		} else if (roundPrecision == Round.II) {
			round = 100f;
			textFormat = "0.00";
		} else if (roundPrecision == Round.III) {
			round = 1000f;
			textFormat = "0.000";
		} else if (roundPrecision == Round.IV) {
			round = 10000f;
			textFormat = "0.0000";
		}

		// With precision II, 1.2345 becomes Round(123.45) / 100 = 1.23, shown as "1.23 m", or
		// "1,23 m" with a comma separator.
		length = Mathf.Round (length * round) / round;
		textValue = length.ToString (textFormat) + " m";
		if (separator == Separator.Comma) {
			textValue = textValue.Replace (".", ",");
		}

		// Shorter lengths get smaller text: exactly 0.6 gives 0.0175, below that 0.015, anything
		// else 0.02.
		if (length == 0.6f) {
			charSize = 0.0175f;
		} else if (length < 0.6f) {
			charSize = 0.015f;
		} else {
			charSize = 0.02f;
		}

	}

	private void RefreshText() {

		TextMesh t = text.GetComponent<TextMesh> ();
		// Requires the label text to contain " m". The number before it is parsed again and
		// rounded with the current settings.
		SetTextValue( float.Parse(t.text.Substring(0, t.text.IndexOf(" m"))) );
		SetText ();
		refresh = false;

	}



	public enum Direction {
		PlusX, MinusX, PlusY, MinusY, PlusZ, MinusZ
	}

	public enum Round {
		I, II, III, IV
	}

	public enum Separator {
		Dot, Comma
	}

}
