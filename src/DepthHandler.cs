using UnityEngine;

public class DepthHandler : MonoBehaviour
{
	// Constants
	static readonly float DEPTH_TOP			= 3.0f;
	static readonly float DEPTH_BOTTOM		=-3.0f;
	static readonly float SCREEN_HEIGHT		= 300.0f;
	static readonly float SCREEN_BOTTOM		= -SCREEN_HEIGHT * 0.5f;

	// Public
	public float m_heightOffset = 0.0f;

	// Private
	private float			m_initialZ;



	protected void Start()
	{
		// Get initial Z translate
		m_initialZ = transform.position.z;
	}
	
	/// <summary>
	/// Height relative to the camera is mapped over a 300-unit band. At 150 below the camera the
	/// depth is -3 and at 150 above it is +3, clamped outside the band. The result is added to the
	/// z the object started with.
	/// </summary>
	protected void Update()
	{
		// Calculate new Z translate based on current height relative to the camera
		float newZ = m_initialZ + Mathf.Lerp( DEPTH_BOTTOM, DEPTH_TOP, Mathf.Clamp01( (transform.position.y + m_heightOffset - SystemMain.GetCamera().transform.position.y - SCREEN_BOTTOM) / SCREEN_HEIGHT ) );

		// Set position
		transform.position = new Vector3( transform.position.x, transform.position.y, newZ );
	}
}
