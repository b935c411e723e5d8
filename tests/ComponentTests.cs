using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's components run through the engine stand-in's frames.
/// </summary>
public class ComponentTests
{
	/// <summary>
	/// The clips go straight into the animations list rather than through AddAnimation, so a clip
	/// given twice would be kept twice.
	/// </summary>
	static GameObject EffectObject( string name, float rotation, params exSpriteAnimClip[] clips )
	{
		GameObject go = Play.Make( name, 0, 0, typeof( Effect ), typeof( exSprite ), typeof( exSpriteAnimation ) );
		go.transform.eulerAngles = new Vector3( 0, 0, rotation );
		go.GetComponent<exSpriteAnimation>().animations.AddRange( clips );
		return go;
	}

	/// <summary>
	/// An orthographicSize of 150 is half the view height. The linear curve from (0, 0) to (1, 1)
	/// goes into the private m_curve that the camera eases along.
	/// </summary>
	static CameraMain MakeCamera( float x, float y )
	{
		GameObject go = Play.Make( "CameraMain", x, y, typeof( Camera ), typeof( CameraMain ) );
		go.camera.orthographicSize = 150;
		Runner.SetField( go.GetComponent<CameraMain>(), "m_curve", AnimationCurve.Linear( 0, 0, 1, 1 ) );
		return go.GetComponent<CameraMain>();
	}

	/// <summary>
	/// The predicate never returns true, so Play.Until runs the full time while recording the
	/// largest horizontal distance from rest; vertical shake is not measured.
	/// </summary>
	static float LargestShake( Transform camera, Vector2 rest, float seconds )
	{
		float largest = 0;
		Play.Until( () => { largest = Mathf.Max( largest, Mathf.Abs( camera.position.x - rest.x ) ); return false; }, seconds );
		return largest;
	}

	/// <summary>
	/// Each playing source gives its clip name and either "loop" or its 2D position. They come in
	/// the order FindObjectsOfType returns them, which follows GameObject.s_all and skips inactive
	/// objects.
	/// </summary>
	static List<string> Sounds()
	{
		var sounds = new List<string>();
		foreach ( AudioSource source in Object.FindObjectsOfType( typeof( AudioSource ) ) )
		{
			if ( source.isPlaying )
				sounds.Add( source.clip.name + (source.loop ? " loop" : " at " + (Vector2)source.transform.position) );
		}
		return sounds;
	}

	[Fact]
	public void TheCameraEasesToItsTargetSnapsTellsWhatIsOnScreenAndShakes()
	{
		Play.Empty();
		CameraMain camera = MakeCamera( 0, 0 );
		Runner.Frame( Play.FRAME );
		camera.SetTargetPosition( new Vector2( 100, 0 ) );
		// Half a second after the target is set, the camera should be partway, between 20 and 80
		// of the 100 units. Two seconds in, it rests within 0.01 of 100.
		Play.Seconds( 0.5f );
		Assert.InRange( camera.transform.position.x, 20, 80 );
		Play.Seconds( 1.5f );
		float rest = camera.transform.position.x;
		Assert.Equal( 100, rest, 2 );
		// A target 6 units away on each axis leaves the camera still for a full second, so a move
		// this small is not followed.
		camera.SetTargetPosition( new Vector2( 106, 6 ) );
		Play.Seconds( 1 );
		Assert.Equal( rest, camera.transform.position.x, 3 );
		Assert.Equal( 0, camera.transform.position.y, 3 );

		camera.Snap( new Vector2( -40, 20 ) );
		Assert.Equal( -40, camera.transform.position.x );
		Runner.Frame( Play.FRAME );
		Assert.Equal( -40, camera.transform.position.x, 3 );
		Assert.Equal( 20, camera.transform.position.y, 3 );
		// From the camera at (-40, 20), (150, 160) is 190 right and 140 up, within the 150
		// half-height. (170, 20) is 210 right and counts only with a margin of 20.
		Assert.True( camera.GetOnScreen( new Vector2( 150, 160 ), 0 ) );
		Assert.False( camera.GetOnScreen( new Vector2( 170, 20 ), 0 ) );
		Assert.True( camera.GetOnScreen( new Vector2( 170, 20 ), 20 ) );

		// With a hard and a soft shake started together, the largest offset over 0.3 s is 2. The
		// Quake effect's AnimShake4 event, sent at time 0 with 1.0, raises it to 5, and a second
		// later the camera is back at -40.
		camera.Shake( 1, CameraMain.eShake.Hard );
		camera.Shake( 1, CameraMain.eShake.Soft );
		Assert.Equal( 2.0f, LargestShake( camera.transform, new Vector2( -40, 20 ), 0.3f ), 3 );
		EffectObject( "Quake", 0, Levels.Clip( "Quake", 0.5f, false, Levels.Event( 0, "AnimShake4", 1.0f ) ) );
		Assert.Equal( 5.0f, LargestShake( camera.transform, new Vector2( -40, 20 ), 0.5f ), 3 );
		Play.Seconds( 1 );
		Assert.Equal( -40, camera.transform.position.x, 3 );
	}

	[Fact]
	public void AnEffectOrientsPlaysSpawnsAndDestroysItself()
	{
		Play.Empty();
		// Every Effect gets the same four clips. Turned 90 degrees it should play Back. Turned 180
		// it should play Left, V-flip its sprite and mirror its x scale to -1. With m_canFlip off,
		// the sprite still flips but the scale stays 1.
		exSpriteAnimClip[] clips = { Levels.Clip( "Default", 1, true ), Levels.Clip( "Front", 1, true ), Levels.Clip( "Back", 1, true ), Levels.Clip( "Left", 1, true ) };
		string[] fields = { "m_animationDefault", "m_animationFront", "m_animationBack", "m_animationLeft" };
		GameObject up = EffectObject( "Up", 90 );
		GameObject reversed = EffectObject( "Reversed", 180 );
		GameObject rigid = EffectObject( "Rigid", 180 );
		Runner.SetField( rigid.GetComponent<Effect>(), "m_canFlip", false );
		foreach ( GameObject go in new GameObject[] { up, reversed, rigid } )
		{
			for ( int i = 0; i < clips.Length; ++i )
				Runner.SetField( go.GetComponent<Effect>(), fields[i], clips[i] );
		}

		GameObject spark = Runner.NewPrefab( "Spark" );
		GameObject smoke = Runner.NewPrefab( "Smoke" );
		// Spark(Clone) is expected on the first frame at the puff's x of 30. Smoke(Clone) is
		// expected at its y of 40 once the 0.5 s one-shot clip has ended and the puff is gone,
		// about 0.6 s in.
		GameObject puff = EffectObject( "Puff", 0, Levels.Clip( "Puff", 0.5f, false ) );
		puff.transform.position = new Vector3( 30, 40, 0 );
		Runner.SetField( puff.GetComponent<Effect>(), "m_alsoSpawn", spark );
		Runner.SetField( puff.GetComponent<Effect>(), "m_spawnOnDestroy", smoke );

		// With m_destroyOnAnimEnd off, the looping clips never end it. The 1 s m_destroyAfterTime
		// keeps it alive at 0.6 s and removes it by 1.1 s. The 0.1 s event on the first clip
		// should have Wobble playing by 0.2 s.
		GameObject timed = EffectObject( "Timed", 0, Levels.Clip( "Glow", 0.2f, true ), Levels.Clip( "Shine", 0.2f, true ) );
		Runner.SetField( timed.GetComponent<Effect>(), "m_destroyOnAnimEnd", false );
		Runner.SetField( timed.GetComponent<Effect>(), "m_destroyAfterTime", new MinMaxRange( 1.0f ) );
		timed.AddComponent<Animation>();
		var wobble = new AnimationClip { name = "Wobble" };
		timed.GetComponent<exSpriteAnimation>().animations[0].eventInfos.Add( Levels.Event( 0.1f, "AnimPlayAnim", wobble ) );

		Runner.Frame( Play.FRAME );
		Assert.True( up.GetComponent<exSpriteAnimation>().IsPlaying( "Back" ) );
		Assert.Equal( 90, up.transform.eulerAngles.z, 3 );
		Assert.True( reversed.GetComponent<exSpriteAnimation>().IsPlaying( "Left" ) );
		Assert.True( reversed.GetComponent<exSprite>().isVFlipped );
		Assert.Equal( -1, reversed.transform.localScale.x );
		Assert.True( rigid.GetComponent<exSprite>().isVFlipped );
		Assert.Equal( 1, rigid.transform.localScale.x );
		Assert.Equal( 30, GameObject.Find( "Spark(Clone)" ).transform.position.x );

		Play.Seconds( 0.2f );
		Assert.True( timed.GetComponent<Animation>().IsPlaying( "Wobble" ) );
		Play.Seconds( 0.4f );
		Assert.True( puff == null );
		Assert.Equal( 40, GameObject.Find( "Smoke(Clone)" ).transform.position.y );
		Assert.True( timed != null );
		Play.Seconds( 0.5f );
		Assert.True( timed == null );
	}

	[Fact]
	public void ParticlesMoveAccelerateDampAndDropTrails()
	{
		Play.Empty();
		// Turned 90 degrees, the particle moves along its own x axis, which points up, ending 170
		// up after 1.1 s with x unchanged.
		GameObject rising = Play.Make( "Rising", 0, 0, typeof( ParticleMotion ) );
		rising.transform.eulerAngles = new Vector3( 0, 0, 90 );
		GameObject damped = Play.Make( "Damped", 0, 0, typeof( ParticleMotion ) );
		Runner.SetField( damped.GetComponent<ParticleMotion>(), "m_speed", new MinMaxRange( 0 ) );
		Runner.SetField( damped.GetComponent<ParticleMotion>(), "m_accelleration", 100.0f );
		Runner.SetField( damped.GetComponent<ParticleMotion>(), "m_speedMax", new MinMaxRange( 200 ) );
		// These travel 170 units along x like Rising. Spaced uses the default drop distance and
		// should leave dots at 50, 100 and 150. Fine drops every 3.7 units, and 170 / 3.7 ≈ 45.9
		// gives 45 grains. Ticking, with distance 0 and a time of 0.5 s, drops 2 over 1.1 s.
		GameObject spaced = Play.Make( "Spaced", 0, -50, typeof( ParticleMotion ) );
		Runner.SetField( spaced.GetComponent<ParticleMotion>(), "m_trailObject", Runner.NewPrefab( "Dot" ) );
		GameObject fine = Play.Make( "Fine", 0, -150, typeof( ParticleMotion ) );
		Runner.SetField( fine.GetComponent<ParticleMotion>(), "m_trailObject", Runner.NewPrefab( "Grain" ) );
		Runner.SetField( fine.GetComponent<ParticleMotion>(), "m_trailDropDistance", new MinMaxRange( 3.7f ) );
		GameObject ticking = Play.Make( "Ticking", 0, -100, typeof( ParticleMotion ) );
		Runner.SetField( ticking.GetComponent<ParticleMotion>(), "m_trailObject", Runner.NewPrefab( "Tick" ) );
		Runner.SetField( ticking.GetComponent<ParticleMotion>(), "m_trailDropDistance", new MinMaxRange( 0 ) );
		Runner.SetField( ticking.GetComponent<ParticleMotion>(), "m_trailDropTime", new MinMaxRange( 0.5f ) );

		Runner.Frame( Play.FRAME );
		Play.Seconds( 1.1f );
		Assert.Equal( 170, rising.transform.position.y, 3 );
		Assert.Equal( 0, rising.transform.position.x, 3 );
		var dots = new List<float>();
		var ticks = 0;
		var grains = 0;
		foreach ( GameObject go in Object.FindObjectsOfType( typeof( GameObject ) ) )
		{
			if ( go.name == "Dot(Clone)" )
				dots.Add( go.transform.position.x );
			ticks += go.name == "Tick(Clone)" ? 1 : 0;
			grains += go.name == "Grain(Clone)" ? 1 : 0;
		}
		dots.Sort();
		Assert.Equal( new List<float> { 50, 100, 150 }, dots.ConvertAll( x => (float)System.Math.Round( x, 3 ) ) );
		Assert.Equal( 2, ticks );
		Assert.Equal( (int)(170 / 3.7f), grains );

		// speedEarly is a position: starting at speed 0, the x after 1.1 s must stay under 100.
		// Nine seconds later, one frame's displacement divided by Play.FRAME should sit just under
		// the 200 cap.
		float speedEarly = damped.transform.position.x;
		Play.Seconds( 9 );
		float before = damped.transform.position.x;
		Runner.Frame( Play.FRAME );
		float speed = (damped.transform.position.x - before) / Play.FRAME;
		Assert.True( speedEarly < 100 );
		Assert.InRange( speed, 190, 200 );
	}

	[Fact]
	public void ASpawnGroupSpawnsItsItemsByChanceWithTheirOffsetsAngleAndScale()
	{
		Play.Empty();
		GameObject group = Play.Make( "Group", 10, 20, typeof( SpawnGroup ) );
		SpawnGroup spawner = group.GetComponent<SpawnGroup>();
		// The 200 picks use chances 30, 0 and 70, so Rare expects about 60 and the 40 to 80 range
		// allows for chance. Each pick spawns one item, so Rare and Common sum to 200.
		spawner.m_numToSpawn = new MinMaxRange( 200 );
		spawner.m_items = new List<SpawnItem> {
			new SpawnItem { m_object = Runner.NewPrefab( "Rare" ), m_chance = 30, m_offsetX = new MinMaxRange( 5, 10 ), m_offsetY = new MinMaxRange( -3, 3 ), m_angle = new MinMaxRange( 45 ), m_scaleX = new MinMaxRange( 2 ), m_scaleY = new MinMaxRange( 3 ) },
			new SpawnItem { m_object = Runner.NewPrefab( "Never" ), m_chance = 0 },
			new SpawnItem { m_object = Runner.NewPrefab( "Common" ), m_chance = 70 },
		};
		GameObject blank = Play.Make( "Blank", 0, 0, typeof( SpawnGroup ) );
		blank.GetComponent<SpawnGroup>().m_items = new List<SpawnItem> { spawner.m_items[1] };
		Runner.Frame( Play.FRAME );
		Assert.Null( GameObject.Find( "Never(Clone)" ) );
		var counts = new Dictionary<string, int> { { "Rare(Clone)", 0 }, { "Never(Clone)", 0 }, { "Common(Clone)", 0 } };
		foreach ( GameObject spawned in Object.FindObjectsOfType( typeof( GameObject ) ) )
		{
			Transform child = spawned.transform;
			// Only direct children of Group are counted. Any other name would throw from the
			// counts dictionary, so every child must be one of the three clones.
			if ( child.parent != group.transform )
				continue;
			counts[child.name]++;
			if ( child.name != "Rare(Clone)" )
				continue;
			Assert.InRange( child.localPosition.x, 5, 10 );
			Assert.InRange( child.localPosition.y, -3, 3 );
			Assert.Equal( 45, child.eulerAngles.z, 3 );
			Assert.Equal( 2, child.localScale.x );
			Assert.Equal( 3, child.localScale.y );
		}
		Assert.Equal( 0, counts["Never(Clone)"] );
		Assert.InRange( counts["Rare(Clone)"], 40, 80 );
		Assert.Equal( 200, counts["Rare(Clone)"] + counts["Common(Clone)"] );
	}

	/// <summary>
	/// Private receivers work because message delivery includes non-public methods. Placed on the
	/// parent Owner, it hears the messages of the Health on its child Body.
	/// </summary>
	public class DamageLog : MonoBehaviour
	{
		public List<string> m_heard = new List<string>();
		void OnDamaged( DamageInfo damage ) { m_heard.Add( "OnDamaged " + damage.m_amount ); }
		void OnKilled( DamageInfo damage ) { m_heard.Add( "OnKilled " + damage.m_amount ); }
	}

	[Fact]
	public void HealthTakesDamageHealsTellsItsOwnerAndHonoursInvincibility()
	{
		Play.Empty();
		GameObject owner = Play.Make( "Owner", 0, 0, typeof( DamageLog ) );
		GameObject body = Play.Make( "Body", 0, 0, typeof( Health ) );
		body.transform.parent = owner.transform;
		Health health = body.GetComponent<Health>();
		Runner.SetField( health, "m_healthMax", 10.0f );
		System.Func<float, bool> hit = amount => health.Damage( new DamageInfo( amount, 1, 0, null, null, Vector2.zero ) );

		// A hit on the first frame is refused. Half a second later a hit of 3 lands and leaves 7
		// of 10.
		Runner.Frame( Play.FRAME );
		Assert.False( hit( 3 ) );
		Play.Seconds( 0.5f );
		Assert.True( hit( 3 ) );
		Assert.Equal( 7, health.GetHealthCurrent() );

		// The 1 s shield refuses at 0.9 s and accepts at 1.1 s, leaving 6. Ghost, started with no
		// duration, still refuses after 5 s until stopped.
		health.StartInvincibility( "shield", 1 );
		Play.Seconds( 0.9f );
		Assert.False( hit( 1 ) );
		Play.Seconds( 0.2f );
		Assert.True( hit( 1 ) );
		health.StartInvincibility( "ghost" );
		Play.Seconds( 5 );
		Assert.False( hit( 1 ) );
		health.StopInvincibility( "ghost" );
		// Healing 100 stops at the maximum of 10. A hit of 25 kills and clamps health to 0, and
		// later hits are refused. Refused hits send nothing, so the log holds two OnDamaged and
		// one OnKilled.
		health.Heal( 100 );
		Assert.Equal( 10, health.GetHealthCurrent() );
		Assert.True( hit( 25 ) );
		Assert.Equal( 0, health.GetHealthCurrent() );
		Assert.True( health.IsDead() );
		Assert.False( hit( 1 ) );
		Assert.Equal( new List<string> { "OnDamaged 3", "OnDamaged 1", "OnKilled 25" }, owner.GetComponent<DamageLog>().m_heard );
	}

	[Fact]
	public void CuesPlayOnSpawnAndOnAnimationEventsAndMusicReplacesMusic()
	{
		Play.Empty();
		AudioCue bang = Levels.Cue( "Bang", 1 ), ding = Levels.Cue( "Ding", 1 ), pop = Levels.Cue( "Pop", 1 ), ping = Levels.Cue( "Ping", 1 );
		GameObject speaker = Play.Make( "Speaker", 30, 40, typeof( AudioCueSource ), typeof( exSpriteAnimation ) );
		AudioCueSource source = speaker.GetComponent<AudioCueSource>();
		source.m_playOnSpawn = bang;
		source.m_cues = new List<AudioCue> { ding, pop };
		exSpriteAnimation anim = speaker.GetComponent<exSpriteAnimation>();
		// Each event is checked half a second after it fires. Ding is named, 1 gives Pop (the
		// second cue), and 5 matches neither cue and plays nothing. The cue's own GameObject
		// sounds at (0, 0), not at the speaker.
		anim.AddAnimation( Levels.Clip( "Talk", 4, false, Levels.Event( 0.5f, "AnimSound", "Ding" ), Levels.Event( 1.5f, "AnimSound", 1 ), Levels.Event( 2.5f, "AnimSound", 5 ), Levels.Event( 3.5f, "AnimSound", ping.gameObject ) ) );
		anim.Play( "Talk" );

		Runner.Frame( Play.FRAME );
		Assert.Equal( new List<string> { "Bang at (30.0, 40.0)" }, Sounds() );
		Play.Seconds( 1 );
		Assert.Equal( new List<string> { "Ding at (30.0, 40.0)" }, Sounds() );
		Play.Seconds( 1 );
		Assert.Equal( new List<string> { "Pop at (30.0, 40.0)" }, Sounds() );
		Play.Seconds( 1 );
		Assert.Empty( Sounds() );
		Play.Seconds( 1 );
		Assert.Equal( new List<string> { "Ping at (0.0, 0.0)" }, Sounds() );

		// Starting Pop right after Ding leaves only Pop playing, looped.
		SystemAudio.PlayMusic( ding );
		SystemAudio.PlayMusic( pop );
		Play.Seconds( 2 );
		Assert.Equal( new List<string> { "Pop loop" }, Sounds() );
	}

	[Fact]
	public void DepthFollowsHeightOnScreenAndTextGetsItsOwnColouredMaterial()
	{
		Play.Empty();
		MakeCamera( 0, 100 );
		float[] heights = { 100, 175, 400, -100 };
		var objects = new List<GameObject>();
		foreach ( float y in heights )
			objects.Add( Play.Make( "At" + y, 0, y, typeof( DepthHandler ) ) );
		objects[1].transform.position = new Vector3( 0, 175, 2 );

		GameObject label = Play.Make( "Label", 0, 0, typeof( TextMesh ), typeof( MeshRenderer ), typeof( FontColor ) );
		var font = new Font();
		label.GetComponent<TextMesh>().font = font;
		var red = new Color( 1, 0, 0, 1 );
		label.GetComponent<FontColor>().Colour = red;

		Runner.Frame( Play.FRAME );
		// The camera is at y 100 with half-height 150. Level with it expects 0, and 75 above with
		// starting z 2 expects 3.5. 300 above and 200 below expect 3 and -3.
		Assert.Equal( 0, objects[0].transform.position.z, 4 );
		Assert.Equal( 3.5f, objects[1].transform.position.z, 4 );
		Assert.Equal( 3, objects[2].transform.position.z, 4 );
		Assert.Equal( -3, objects[3].transform.position.z, 4 );
		// The label should hold its own red material, while the font's shared material stays
		// white.
		Material own = label.renderer.sharedMaterial;
		Assert.True( own != font.material );
		Assert.True( own.color == red );
		Assert.True( font.material.color == Color.white );
	}
}
