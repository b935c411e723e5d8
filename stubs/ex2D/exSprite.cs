// Stand-in for the ex2D sprite plugin's sprite and border sprite: the size, colour and flips that
// the game's scripts set and read. Nothing is drawn.
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public Vector2 scale = new Vector2( 1, 1 );
	public Color color = Color.white;
	[SerializeField] bool m_hFlipped;
	[SerializeField] bool m_vFlipped;

	public bool isHFlipped { get { return m_hFlipped; } }
	public bool isVFlipped { get { return m_vFlipped; } }

	public void HFlip() { m_hFlipped = !m_hFlipped; }
	public void VFlip() { m_vFlipped = !m_vFlipped; }
}

public class exSpriteBorder : MonoBehaviour
{
	public float width;
	public float height;
}
