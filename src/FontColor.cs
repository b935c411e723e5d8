using UnityEngine;

[ExecuteInEditMode]
public class FontColor : MonoBehaviour
{
	public Color Colour
	{
		get { return m_colour; }
		set
		{
			m_colour = value;
			// Before Start there is no material yet; Update applies the colour once there is.
			if ( m_mat != null )
				m_mat.color = value;
		}
	}

	Material	m_mat;
	[SerializeField] Color	m_colour = Color.white;



	protected void Start()
	{
		// Takes a copy of the font material so that changing this colour does not recolour other
		// text sharing the font.
		m_mat = new Material( GetComponent<TextMesh>().font.material );
	}

	protected void Update()
	{
		// Runs in edit mode too, where Start may not have run, so the material is rebuilt whenever
		// it is missing.
		if ( (renderer.sharedMaterial == null) || (m_mat == null) )
		{
			m_mat = new Material( GetComponent<TextMesh>().font.material );
		}
		if ( (m_mat.color != m_colour) )
		{
			m_mat.color = m_colour;
		}

		// (To enable alpha)
		if ( renderer.sharedMaterial != m_mat )
		{
			renderer.sharedMaterial = m_mat;
		}
	}
}
