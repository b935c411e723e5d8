/*
 * Runs a speech bubble that hides itself. ShowText shows the text for 0.2 seconds per character,
 * and Update hides it when that time runs out. Every frame the border is fitted to the text's
 * bounds with 10 units of width padding, and the arrow is moved to the border's bottom edge.
 */
using UnityEngine;

public class Speechbubble : MonoBehaviour {
	TextMesh m_text;
	exSpriteBorder m_border;
	Transform m_arrowPosition;

	float m_lifetime;

	void Start() {
		m_text = GetComponentInChildren<TextMesh>();
		m_border = GetComponent<exSpriteBorder>();
		m_arrowPosition = transform.FindChild("Arrow");
		transform.gameObject.SetActive(false);
	}

	void Update() {
		//auto hide
		if (m_lifetime > 0) {
			m_lifetime -= Time.deltaTime;
			if (m_lifetime <= 0) {
				transform.gameObject.SetActive(false);
			}
		}

		//scale the sprite around the text
		m_border.width = m_text.gameObject.renderer.bounds.extents.x * 2.0f + 10.0f;
		m_border.height = m_text.gameObject.renderer.bounds.extents.y * 2.0f;

		if (m_arrowPosition) {
			Vector3 localPos = m_arrowPosition.localPosition;
			localPos.y = -m_border.height * 0.5f;
			m_arrowPosition.localPosition = localPos;
		}
	}

	public void ShowText(string text) {
		m_text.text = text;
		m_lifetime = text.Length * 0.2f;
		transform.gameObject.SetActive(true);
	}

	public void Hide() {
		m_lifetime = 0;
		transform.gameObject.SetActive(false);
	}
}
