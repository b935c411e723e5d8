using UnityEngine;

/// <summary>
/// Moves toward a target along an eased path, trails it at the 'responsiveness' rate, and adds a
/// shake offset on top.
/// </summary>
public class CameraMain : MonoBehaviour
{
	// Exposed
	[SerializeField] private float			m_time = 1.0f;
	[SerializeField] private float			m_speed = 0.0f;
	[SerializeField] private float			m_responsiveness = 10.0f;
	[SerializeField] private AnimationCurve	m_curve = null;

	[SerializeField] private float[]		m_shakeIntensities = { 0.25f, 1.0f, 2.0f, 5.0f };
	[SerializeField] private float[]		m_shakeSpeeds = { 60.0f, 60.0f, 60.0f, 60.0f };

	// Private Members
	private Vector3	m_actual;
	private Vector2	m_target;
	private Vector2	m_prevTarget;
	private Vector3	m_targetSmooth;
	private float	m_transitionTimer;
	private float	m_transitionTime = 1.0f;
	private float	m_shakeTimer;
	private float	m_shakeIntensity = 0.2f;
	private float	m_shakeSpeed = 60.0f;

	// Shake Types
	public enum eShake { Soft = 0, Medium, Hard, Mega };



	/// <summary>
	/// Targets within 10 units of the current one (squared distance 100) are ignored, so small
	/// jitter does not restart the transition. A new transition starts from where the camera
	/// actually is. When m_speed is above 1 the duration is distance / speed, so 200 units at speed
	/// 400 takes 0.5 s. Otherwise it takes m_time.
	/// </summary>
	public void SetTargetPosition( Vector2 pos )
	{
		// Check that we need to set a new position
		if ( (pos - m_target).sqrMagnitude > 100.0f )
		{
			// Set Members
			m_prevTarget = m_actual;
			m_target = pos;

			// Calculate Timing
			if ( m_speed > 1.0f )
				m_transitionTime = ((m_target - m_prevTarget).magnitude / m_speed);
			else
				m_transitionTime = m_time;

			// Reset Timer
			m_transitionTimer = m_transitionTime;
		}
	}

	/// <summary>
	/// Teleports the camera and keeps its z. With the timer at zero, Update has no transition and
	/// nothing to ease back from.
	/// </summary>
	public void Snap( Vector2 pos )
	{
		// Set actual
		transform.position = new Vector3( pos.x, pos.y, transform.position.z );
		m_actual = transform.position;

		// Set target
		m_prevTarget = pos;
		m_target = pos;
		m_targetSmooth = transform.position;
		m_transitionTimer = 0.0f;
		m_transitionTime = 1.0f;
	}

	/// <summary>
	/// Viewport (0,0) is the bottom-left corner and (1,1) the top-right. The radius widens the
	/// bounds, so a shape that only partly overlaps still counts as on screen.
	/// </summary>
	public bool GetOnScreen( Vector2 pos, float radius )
	{
		// Get position of camera bounds in world space
		Vector2 BL = camera.ViewportToWorldPoint( Vector3.zero );
		Vector2 TR = camera.ViewportToWorldPoint( Vector3.one );

		return ( (pos.x > BL.x - radius) && (pos.y > BL.y - radius) && (pos.x < TR.x + radius) && (pos.y < TR.y + radius) );
	}

	/// <summary>
	/// A shake of the same strength only extends the time. A different strength takes over only
	/// when no shake is running or when it is stronger, so a weaker shake during a stronger one is
	/// dropped. The enum indexes both arrays, so each array needs at least four entries.
	/// </summary>
	public void Shake( float time, eShake type )
	{
		// Check to see if we should override current shake
		if ( m_shakeIntensities[(int)type] == m_shakeIntensity )
		{
			// Increase time
			m_shakeTimer = Mathf.Max( m_shakeTimer, time );
		}
		else if ( (m_shakeTimer <= 0.0f) || (m_shakeIntensities[(int)type] > m_shakeIntensity) )
		{
			// Override
			m_shakeIntensity = m_shakeIntensities[(int)type];
			m_shakeSpeed = m_shakeSpeeds[(int)type];
			m_shakeTimer = time;
		}
	}



	protected void Start()
	{
		// Initialise
		m_actual = transform.position;
		m_target = transform.position;
		m_prevTarget = transform.position;
		m_targetSmooth = transform.position;
		m_transitionTimer = 0.0f;
		m_transitionTime = 0.1f;

		// Hide Hardware Cursor
		Screen.showCursor = false;
	}

	protected void Update()
	{
		// The ratio runs from 0 to 1 as the timer counts down, and m_curve shapes the easing.
		if ( m_transitionTimer > 0.0f )
		{
			// Determine interpolation amount
			m_transitionTimer -= Time.smoothDeltaTime;
			float ratio = m_curve.Evaluate( 1.0f - Mathf.Clamp01( (m_transitionTimer / m_transitionTime) ) );

			// Set target position
			m_targetSmooth.Set( m_prevTarget.x + ((m_target.x - m_prevTarget.x) * ratio),
								m_prevTarget.y + ((m_target.y - m_prevTarget.y) * ratio),
								transform.position.z );
		}

		// Update to desired position at 'responsiveness'
		m_actual += (m_targetSmooth - m_actual) * Mathf.Min( 0.999f, m_responsiveness * Time.smoothDeltaTime );

		// Update Camera Shake
		Vector2 shake = Vector2.zero;
		// The sine is scaled to four times the intensity and then clamped, so the offset flattens
		// into a near-square wave. The y axis shakes at twice the x frequency.
		if ( m_shakeTimer > 0.0f )
		{
			// Decrement Timer
			m_shakeTimer -= Time.deltaTime;

			// Set new shaked position
			shake = new Vector2(	Mathf.Clamp( 4.0f * m_shakeIntensity * Mathf.Sin( m_shakeSpeed * m_shakeTimer ), -m_shakeIntensity, m_shakeIntensity ),
									Mathf.Clamp( 4.0f * m_shakeIntensity * Mathf.Sin( 2.0f * m_shakeSpeed * m_shakeTimer ), -m_shakeIntensity, m_shakeIntensity ) );
		}

		// Update position
		transform.position = m_actual + (Vector3)shake;
	}
}
