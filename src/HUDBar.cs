using UnityEngine;

/// <summary>
/// Drives a bar by scaling its "BarFill" child sprite along x; the width at Start counts as full.
/// </summary>
public class HUDBar : MonoBehaviour {

	exSprite m_BarFill = null;

	float m_DefaultMaxBarScale;

	[SerializeField] bool m_flashOnFull;
	float m_flashBarFillTimer;

	void Start() {
		// Needs a child named "BarFill" with an exSprite, and SetRatio depends on this having run
		// first.
		m_BarFill = transform.FindChild("BarFill").gameObject.GetComponent<exSprite>();
		
		//store the current scale as the full health scale
		m_DefaultMaxBarScale = m_BarFill.scale.x;
	}

	void Update() {
		// The check below is an exact float match, so only a ratio of exactly 1 (or no SetRatio
		// yet) counts as full.
		if (m_flashOnFull) {
			//Fade the bar in and out if its at full values
			if (m_BarFill.scale.x == m_DefaultMaxBarScale) {
				m_flashBarFillTimer += Time.deltaTime;
				// Sin is in -1..1; adding 1 and halving maps it to 0..1, so sin -1 gives alpha 0
				// and sin 1 gives alpha 1.
				float alpha = Mathf.Sin(m_flashBarFillTimer * 20);
				alpha++;
				alpha /= 2f;
				m_BarFill.color = new Color(m_BarFill.color.r, m_BarFill.color.g, m_BarFill.color.b, alpha);
			}
			else {
				// Restores full opacity so a bar that stops being full does not stay faded
				// mid-flash.
				m_BarFill.color = new Color(m_BarFill.color.r, m_BarFill.color.g, m_BarFill.color.b, 1);
			}
		}
	}

	/// <summary>
	/// Ratio 1 gives the width stored in Start and 0.5 gives half of it; y is left unchanged.
	/// </summary>
	public void SetRatio(float ratio) {
		//exSprite.scale is an exposure to exSpriteBase.width and exSpriteBase.height without invokeing OnUpdateGeometry
		//this would create a overhead, example this will cause 4 times OnUpdateGeometry:
		//
		// mSprite.width = mSprite.width / 2;
		// mSprite.height = mSprite.height / 2;
		// mSprite.width = mSprite.width * 2;
		// mSprite.height = mSprite.height * 2;
		//
		//compared to
		//
		// mSprite.scale = mSprite.scale * 0.5f;
		// mSprite.scale = mSprite.scale * 2f;
		//
		//this formula, however does:
		// - avoid OnUpdateGeomotry from self-invokeing
		// - OnUpdateGeometry gets called by Unity OnWillRenderObject every update where the mesh is visible
		// - exSprite.scale is a vector of width and height
		m_BarFill.scale = new Vector2(ratio * m_DefaultMaxBarScale, m_BarFill.scale.y);
	}
}
