using UnityEngine;

public class Effect : MonoBehaviour
{
	// Spawning
	[SerializeField] private GameObject			m_alsoSpawn = null;			// Another effect that can be spawned at the same time
	[SerializeField] private GameObject			m_spawnOnDestroy = null;	// Another effect, spawned on destruction

	// Animation
	[SerializeField] private bool				m_destroyOnAnimEnd = true;		// I.e. it's a one-shot effect, like a smoke puff
	[SerializeField] private MinMaxRange		m_destroyAfterTime = new MinMaxRange( 0.0f );// No destroy if value zero
	[SerializeField] private bool				m_randomAnimation = false;
	[SerializeField] private bool				m_freeRotate = true;
	[SerializeField] private bool				m_canFlip = true;
	[SerializeField] private exSpriteAnimClip	m_animationDefault = null;
	[SerializeField] private exSpriteAnimClip	m_animationFront = null;
	[SerializeField] private exSpriteAnimClip	m_animationBack = null;
	[SerializeField] private exSpriteAnimClip	m_animationLeft = null;

	// Misc
	[SerializeField] private MinMaxRange		m_offsetX = new MinMaxRange( 0.0f );	// Offset Spawn X Position
	[SerializeField] private MinMaxRange		m_offsetY = new MinMaxRange( 0.0f );	// Offset Spawn Y Position
	[SerializeField] private MinMaxRange		m_startAngle = new MinMaxRange( 0.0f );	// Added to the starting rotation
	[SerializeField] private MinMaxRange		m_startFrame = new MinMaxRange( 0.0f );	// Starting animation frame
#if (UNITY_EDITOR)
	[SerializeField] private string				HELP_M_FreeRotate	 = "The effect will instantly rotate to the nearest perpendicular and play relevant animation if set!";
	[SerializeField] private string				HELP_M_CanFlip		 = "The effect will be horizontally or vertically flipped based on the nearest perpendicular if it cannot rotate!";
#endif

	// Private Members
	private exSpriteAnimation	m_animComponent;
	private exSprite			m_spriteComponent;
	private float				m_timeSinceSpawn = 0.0f;
	private Quaternion			m_originalRotation = new Quaternion();



	public Quaternion GetOriginalRotation()
	{
		return m_originalRotation;
	}



	protected void Start()
	{
		// Indirect external access
		m_animComponent = GetComponent<exSpriteAnimation>();
		m_spriteComponent = GetComponent<exSprite>();

		// Translate position if necessary
		if ( (m_offsetX != 0.0f) || (m_offsetY != 0.0f) )
		{
			transform.Translate( new Vector3( m_offsetX, m_offsetY ) );
		}

		// Also spawn?
		if ( m_alsoSpawn != null )
		{
			GameObject effect = Instantiate( m_alsoSpawn, transform.position, transform.rotation ) as GameObject;
			effect.transform.localScale = transform.localScale;
			SendMessage( "MsgOnObjectSpawn", effect, SendMessageOptions.DontRequireReceiver );
		}

		// Initialise Animation
		InitialiseOrientation();

		// Random animation?
		if ( m_randomAnimation )
		{
			m_animComponent.Play( m_animComponent.animations[Random.Range( 0, m_animComponent.animations.Count )].name, (int)m_startFrame );
		}
	}
	
	protected void Update()
	{
		// Should we spawn another effect and destroy this one?
		bool destroy = false;
		if ( m_destroyOnAnimEnd && (!m_animComponent.IsPlaying()) )
		{
			destroy = true;
		}

		// Destroy after time?
		m_timeSinceSpawn += Time.deltaTime;
		if ( (m_destroyAfterTime > 0.0f) && (m_timeSinceSpawn >= m_destroyAfterTime) )
		{
			destroy = true;
		}

		// Do the deed
		if ( destroy )
		{
			if ( m_spawnOnDestroy != null )
			{
				GameObject effect = Instantiate( m_spawnOnDestroy, (Vector2)transform.position, transform.rotation ) as GameObject;
				effect.transform.localScale = transform.localScale;
				SendMessage( "MsgOnObjectSpawn", effect, SendMessageOptions.DontRequireReceiver );
			}
			Destroy( gameObject );
		}
	}

	private void InitialiseOrientation()
	{
		// Set correct animation?
		bool oriented = false;
		if ( m_animationDefault != null )
		{
			m_animComponent.AddAnimation( m_animationDefault );
			oriented = true;
		}
		if ( m_animationFront != null )
		{
			m_animComponent.AddAnimation( m_animationFront );
			oriented = true;
		}
		if ( m_animationBack != null )
		{
			m_animComponent.AddAnimation( m_animationBack );
			oriented = true;
		}
		if ( m_animationLeft != null )
		{
			m_animComponent.AddAnimation( m_animationLeft );
			oriented = true;
		}

		// If not set yet, select first animation
		if ( (!oriented) && (m_animComponent.animations.Count > 0) )
		{
			m_animationDefault = m_animComponent.animations[0];
			oriented = true;
		}

		// Pre-calculate initial scale and rotation z
		float rotZ = transform.eulerAngles.z;
		Vector3 scale = transform.localScale;
		if ( scale.x < 0.0f )
		{
			rotZ += 180.0f;
			scale.x = Mathf.Abs( scale.x );
		}

		// Ensure within -180:180
		while ( rotZ > 180.0f )
			rotZ -= 360.0f;
		while ( rotZ <= -180.0f )
			rotZ += 360.0f;
		
		// Set initial orientation
		m_originalRotation.eulerAngles = new Vector3( 0.0f, 0.0f, rotZ + m_startAngle + (((m_canFlip) && (scale.x < 0.0f)) ? 180.0f :  0.0f) );

		// Determine what we want to do
		exSpriteAnimClip animSelect = null;
		bool upDown = ((rotZ >= -91.0f) && (rotZ <= 91.0f));
		bool flipH = false;
		bool flipV = false;
		bool isFacingLeft = false;
		bool shouldFaceLeft = false;

		if ( ((rotZ > -45.0f) && (rotZ <=  45.0f)) )
		{
			if ( (m_animationDefault != null) || (!oriented) )
				animSelect = m_animationDefault;
			else
			{
				animSelect = m_animationLeft;
				flipV = true;
			}
			rotZ = (m_freeRotate ? rotZ : 0.0f);
		}
		else if ( (rotZ >  135.0f) || (rotZ <= -135.0f) )
		{
			if ( m_animationLeft != null )
			{
				animSelect = m_animationLeft;
				shouldFaceLeft = true;
			}
			else
				animSelect = m_animationDefault;
			flipV = true;
			rotZ = (m_freeRotate ? rotZ + 180.0f : 0.0f);
		}
		else if ( ((rotZ >   45.0f) && (rotZ <=  135.0f)) )
		{
			if ( m_animationBack != null )
			{
				animSelect = m_animationBack;
				if ( !upDown )
					flipH = true;
				rotZ = (m_freeRotate ? rotZ : 90.0f);
			}
			else
			{
				if ( upDown )
				{
					if ( (m_animationDefault != null) || (!oriented) )
						animSelect = m_animationDefault;
					else if ( m_animationLeft != null )
					{
						animSelect = m_animationLeft;
						flipV = true;
					}
					else
					{
						animSelect = m_animationFront;
						flipH = true;
					}
				}
				else if ( m_animationLeft != null )
					animSelect = m_animationLeft;
				else if ( (m_animationDefault != null) || (!oriented) )
				{
					animSelect = m_animationDefault;
					flipV = true;
				}
				else
				{
					animSelect = m_animationFront;
					flipV = true;
				}
				rotZ = (m_freeRotate ? rotZ : 0.0f);
				if ( flipV && m_freeRotate )
					rotZ += 180.0f;
			}
		}
		else if ( ((rotZ > -135.0f) && (rotZ <= -45.0f)) )
		{
			if ( m_animationFront != null )
			{
				animSelect = m_animationFront;
				if ( !upDown )
					flipH = true;
				rotZ = (m_freeRotate ? rotZ : -90.0f);
			}
			else
			{
				if ( upDown )
				{
					if ( (m_animationDefault != null) || (!oriented) )
						animSelect = m_animationDefault;
					else if ( m_animationLeft != null )
					{
						animSelect = m_animationLeft;
						flipH = true;
					}
					else
					{
						animSelect = m_animationBack;
						flipV = true;
					}
				}
				else if ( m_animationLeft != null )
					animSelect = m_animationLeft;
				else if ( (m_animationDefault != null) || (!oriented) )
				{
					animSelect = m_animationDefault;
					flipV = true;
				}
				else
				{
					animSelect = m_animationBack;
					flipV = true;
				}
				rotZ = (m_freeRotate ? rotZ : 0.0f);
				if ( flipV && m_freeRotate )
					rotZ += 180.0f;
			}
		}

		// Play correct animation
		if ( (animSelect != null) && (!m_randomAnimation) )
			m_animComponent.Play( animSelect.name, (int)m_startFrame );

		// Can we flip?
		if ( !m_canFlip )
		{
			flipV = false;
			flipH = false;
		}

		// Mirror the scale if necessary
		if ( (scale.x < 0.0f) != flipV )
		{
			scale.x = -scale.x;
		}
		if ( (scale.y < 0.0f) != flipH )
		{
			scale.y = -scale.y;
		}

		// Check sprite can be mirrored
		if ( m_spriteComponent.isHFlipped != isFacingLeft )
		{
			m_spriteComponent.HFlip();
		}
		if ( m_spriteComponent.isVFlipped != shouldFaceLeft )
		{
			m_spriteComponent.VFlip();
		}

		// Rotate to nearest perpendicular
		rotZ += m_startAngle;
		transform.eulerAngles = new Vector3( 0.0f, 0.0f, rotZ );

		// Apply scale
		transform.localScale = scale;
	}

	public void AnimShake1( float time )
	{
		SystemMain.GetCamera().Shake( time, CameraMain.eShake.Soft );
	}

	public void AnimShake2( float time )
	{
		SystemMain.GetCamera().Shake( time, CameraMain.eShake.Medium );
	}

	public void AnimShake3( float time )
	{
		SystemMain.GetCamera().Shake( time, CameraMain.eShake.Hard );
	}

	public void AnimShake4( float time )
	{
		SystemMain.GetCamera().Shake( time, CameraMain.eShake.Mega );
	}

	// Play an internal animation
	private void AnimPlayAnim( Object animation )
	{
		Animation animComp = GetComponent<Animation>();
		if ( (animComp != null) && (animation != null) )
		{
			AnimationClip animClip = animation as AnimationClip;
			if ( animClip != null )
			{
				if ( !animComp.Play( animClip.name ) )
				{
					animComp.AddClip( animClip, animClip.name );
					animComp.Play( animClip.name );
				}
			}
		}
	}
}
