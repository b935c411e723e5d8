// The host's part of the game: lays out the three levels (Title, Game, PostGame) with the objects,
// names, tags and serialized fields that the scripts look up, as the Unity scenes would, with
// blank art and silent clips; and runs frames, clicks and looks for Program and the tests.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Register has to run before Runner.LoadFirstLevel. The Build methods read the prefabs and clips
/// that it stores in the static fields below, and Runner.Reset inside it clears whatever an earlier
/// run left.
/// </summary>
public static class Levels
{
	/// <summary>
	/// One thirtieth of a second, so Wait and Click move time in steps of this size.
	/// </summary>
	public const float FRAME = 1.0f / 30.0f;

	static AudioCue s_musicTitle;
	static AudioCue s_musicGame;
	static AudioCue s_musicPostGame;
	/// <summary>
	/// The order must match the effects names in BuildGame, because index i goes to effects[i]:
	/// HealthUp to m_HealthUpEffect, and so on, down to ItemSpawn to m_SpawnItemEffect.
	/// </summary>
	static GameObject[] s_effects;
	static GameObject s_poo;
	static GameObject s_vomit;
	/// <summary>
	/// The order must match the lists names in BuildGame: Apple to m_foodsHealthy, Candy to
	/// m_foodsUnhealthy, Rubbish to m_dirtyStuff and Ball to m_toys.
	/// </summary>
	static GameObject[] s_items;
	/// <summary>
	/// In the walk and idle arrays, index 0 holds the sad clip and index 1 the happy one; BuildGame
	/// starts the Idle and Walk states on index 0.
	/// </summary>
	static exSpriteAnimClip[] s_walkAnims;
	static exSpriteAnimClip[] s_idleAnims;
	static exSpriteAnimClip[] s_actionAnims;

	/// <summary>
	/// Resets the engine, makes the prefabs and clips, and registers the levels in build order.
	/// </summary>
	public static void Register()
	{
		// Reset also forgets the levels, so the AddLevel calls must come after it. It lets tests
		// call Register again and start from an empty engine.
		Runner.Reset();
		s_musicTitle = Cue( "MusicTitle", 60 );
		s_musicGame = Cue( "MusicGame", 90 );
		s_musicPostGame = Cue( "MusicPostGame", 30 );
		s_effects = new GameObject[] { Effect( "HealthUp" ), Effect( "HealthDown" ), Effect( "HappyUp" ), Effect( "HappyDown" ), Effect( "ItemSpawn" ) };
		s_poo = Item( "Poo" );
		s_vomit = Item( "Vomit" );
		s_items = new GameObject[] { Item( "Apple" ), Item( "Candy" ), Item( "Rubbish" ), Item( "Ball" ) };
		s_walkAnims = new exSpriteAnimClip[] { Clip( "WalkSad", 1, true ), Clip( "WalkHappy", 1, true ) };
		s_idleAnims = new exSpriteAnimClip[] { Clip( "IdleSad", 2, true ), Clip( "IdleHappy", 2, true ) };
		// s_poo and s_vomit are made above because their prefabs are passed as event parameters
		// here. Each event time lies within its clip's length, for example 1 and 1.5 in the
		// 2-second Poo clip.
		s_actionAnims = new exSpriteAnimClip[] {
			Clip( "Eat", 2, false, Event( 1, "AnimOnEat", null ) ),
			Clip( "Sleep", 4, false, Event( 2, "AnimOnSleep", null ) ),
			Clip( "Pee", 2, false, Event( 1, "AnimOnWee", null ) ),
			Clip( "Poo", 2, false, Event( 1, "AnimOnPoo", null ), Event( 1.5f, "AnimSpawn", s_poo ) ),
			Clip( "Scold", 1, false ),
			Clip( "Play", 2, false, Event( 1, "AnimOnPlay", null ) ),
			Clip( "Vomit", 2, false, Event( 1, "AnimOnVomit", null ), Event( 1, "AnimSpawnAligned", s_vomit ) ),
		};
		// The order of these calls gives the build numbers 0, 1 and 2, and LoadFirstLevel loads
		// number 0, Title.
		Runner.AddLevel( "Title", BuildTitle );
		Runner.AddLevel( "Game", BuildGame );
		Runner.AddLevel( "PostGame", BuildPostGame );
	}

	public static void Wait( float seconds )
	{
		// The loop runs seconds / FRAME frames, rounded. For example, 1 second gives 30 frames and
		// 0.05 seconds gives 1.5, which Math.Round takes to 2. Anything under about 0.017 seconds
		// rounds to 0 and runs no frame.
		for ( int frame = Mathf.RoundToInt( seconds / FRAME ); frame > 0; --frame )
			Runner.Frame( FRAME );
	}

	/// <summary>
	/// Presses the left button at screen pixel (x, y) for one frame and releases it the next.
	/// </summary>
	public static void Click( float x, float y )
	{
		// Runner.Frame finds button edges by comparing with the previous frame's held state. So
		// OnMouseDown is sent during the first Frame and OnMouseUp during the second.
		Runner.SetMouse( x, y, true );
		Runner.Frame( FRAME );
		Runner.SetMouse( x, y, false );
		Runner.Frame( FRAME );
	}

	/// <summary>
	/// The level's name, each active object with an enabled renderer, and each playing sound.
	/// </summary>
	public static string Look()
	{
		var text = new StringBuilder( "Level " + Application.loadedLevelName + "\n" );
		foreach ( Renderer r in Object.FindObjectsOfType( typeof( Renderer ) ) )
		{
			if ( !r.enabled )
				continue;
			// The cast to Vector2 drops z and prints one decimal, for example "(0.0, -20.0)".
			text.Append( "  " + r.name + " " + (Vector2)r.transform.position );
			TextMesh mesh = r.GetComponent<TextMesh>();
			// Line breaks become spaces so that each object stays on one output line.
			if ( mesh != null && mesh.text.Length > 0 )
				text.Append( " \"" + mesh.text.Replace( "\n", " " ) + "\"" );
			exSpriteAnimation anim = r.GetComponent<exSpriteAnimation>();
			// This takes the first clip in the animation list whose name IsPlaying reports, and
			// gives null when the object has no exSpriteAnimation.
			exSpriteAnimClip clip = anim != null ? anim.animations.Find( c => anim.IsPlaying( c.name ) ) : null;
			if ( clip != null )
				text.Append( " [" + clip.name + "]" );
			text.Append( "\n" );
		}
		foreach ( AudioSource source in Object.FindObjectsOfType( typeof( AudioSource ) ) )
		{
			// Play only sets isPlaying when a clip is set, so clip is not null here.
			if ( source.isPlaying )
				text.Append( "  sound " + source.clip.name + "\n" );
		}
		return text.ToString();
	}

	static void BuildTitle()
	{
		MakeCamera( "Camera" );
		// m_music is public, so it is assigned directly instead of through Runner.SetField.
		Make( "MenuTitle", null, 0, 0, typeof( MenuTitle ) ).GetComponent<MenuTitle>().m_music = s_musicTitle;
		foreach ( string screen in new string[] { "SplashScreen", "QuoteScreen", "TitleScreen" } )
			Make( screen, null, 0, 0, typeof( MeshRenderer ) ).tag = screen;
		Make( "MolyQuote", null, 0, 0, typeof( AudioSource ) ).audio.clip = new AudioClip( "MolyQuote", 12 );
	}

	static void BuildGame()
	{
		Runner.SetField( MakeCamera( "CameraMain" ).AddComponent<CameraMain>(), "m_curve", AnimationCurve.Linear( 0, 0, 1, 1 ) );
		Make( "Mouse", null, 0, 0, typeof( Mouse ), typeof( MeshRenderer ) );

		var points = new List<Boy.ActionPoint>();
		// Point reads transform.position after Make has set localPosition. With no parent the two
		// are equal, so Bed is at (-60, 30).
		points.Add( Point( Make( "Bed", null, -60, 30, typeof( MeshRenderer ) ), Boy.eObjectType.Bed, false ) );
		points.Add( Point( Make( "Apple", null, 60, -40, typeof( MeshRenderer ) ), Boy.eObjectType.FoodHealthy, true ) );
		points.Add( Point( Make( "Ball", null, 40, 20, typeof( MeshRenderer ) ), Boy.eObjectType.Toy, false ) );

		GameObject boy = Make( "Boy", null, 0, -20, typeof( Boy ), typeof( AnimStateMachine ), typeof( exSprite ), typeof( exSpriteAnimation ), typeof( MeshRenderer ), typeof( BoxCollider ), typeof( DepthHandler ) );
		// With the Boy at (0, -20), the local centre (0, 25) and size 30 by 50 give a box from x
		// -15 to 15 and y -20 to 30. Through the camera's world = pixel - (200, 150), that is
		// pixels x 185 to 215 and y 130 to 180.
		boy.GetComponent<BoxCollider>().center = new Vector3( 0, 25, 0 );
		boy.GetComponent<BoxCollider>().size = new Vector3( 30, 50, 1 );
		SpeechBubble( "Boyspeechbubble", boy.transform, 0, 70 );
		var states = new List<AnimState>();
		states.Add( State( "Idle", s_idleAnims[0] ) );
		states.Add( State( "Walk", s_walkAnims[0] ) );
		// Action states take their clip's name, such as "Eat" or "Poo".
		foreach ( exSpriteAnimClip clip in s_actionAnims )
			states.Add( State( clip.name, clip ) );
		Runner.SetField( boy.GetComponent<AnimStateMachine>(), "m_states", states );
		Boy script = boy.GetComponent<Boy>();
		Runner.SetField( script, "m_walkAnims", new List<exSpriteAnimClip>( s_walkAnims ) );
		Runner.SetField( script, "m_idleAnims", new List<exSpriteAnimClip>( s_idleAnims ) );
		Runner.SetField( script, "m_actionPoints", points );
		string[] lists = { "m_foodsHealthy", "m_foodsUnhealthy", "m_dirtyStuff", "m_toys" };
		// Each field gets a one-item list holding s_items[i].
		for ( int i = 0; i < lists.Length; ++i )
			Runner.SetField( script, lists[i], new List<GameObject> { s_items[i] } );
		string[] effects = { "m_HealthUpEffect", "m_HealthDownEffect", "m_HappyUpEffect", "m_HappyDownEffect", "m_SpawnItemEffect" };
		for ( int i = 0; i < effects.Length; ++i )
			Runner.SetField( script, effects[i], s_effects[i] );
		Runner.SetField( script, "m_music", s_musicGame );

		GameObject hud = Make( "HUD", null, 0, 0, typeof( HUD ) );
		GameObject debug = Make( "DebugHUD", hud.transform, -190, 140 );
		string[] values = { "BowelsValue", "DirtyValue", "HungerValue", "TiredValue", "HealthValue", "HappinessValue" };
		for ( int i = 0; i < values.Length; ++i )
			Make( values[i], debug.transform, 0, -12 * i, typeof( TextMesh ), typeof( MeshRenderer ) );
		string[] bars = { "HealthBar", "HappinessBar", "ToiletBar", "HungerBar", "TiredBar" };
		for ( int i = 0; i < bars.Length; ++i )
		{
			// The bars sit at x 120 and y 140, 128, 116, 104 and 92, relative to HUD.
			GameObject bar = Make( bars[i], hud.transform, 120, 140 - 12 * i, typeof( HUDBar ) );
			Runner.SetField( bar.GetComponent<HUDBar>(), "m_flashOnFull", true );
			Make( "BarFill", bar.transform, 0, 0, typeof( exSprite ), typeof( MeshRenderer ) ).GetComponent<exSprite>().scale = new Vector2( 60, 8 );
		}
		SpeechBubble( "MolySpeechbubble", hud.transform, 0, -110 );
	}

	static void BuildPostGame()
	{
		MakeCamera( "Camera" );
		Make( "PostGame", null, 0, 0, typeof( PostGame ) ).GetComponent<PostGame>().m_music = s_musicPostGame;
		// The three sprites, and TextInstructions below, share the PGSHideGroup tag; TextTitle has
		// none.
		foreach ( string sprite in new string[] { "SpriteDeadBoy", "SpriteNoLove", "SpriteLove" } )
			Make( sprite, null, 0, 20, typeof( MeshRenderer ) ).tag = "PGSHideGroup";
		Make( "TextInstructions", null, 0, -100, typeof( TextMesh ), typeof( MeshRenderer ) ).tag = "PGSHideGroup";
		Make( "TextTitle", null, 0, 100, typeof( TextMesh ), typeof( MeshRenderer ) );
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent, or to the
	/// world when parent is null. Components are added in the order given.
	/// </summary>
	static GameObject Make( string name, Transform parent, float x, float y, params System.Type[] components )
	{
		var go = new GameObject( name );
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3( x, y, 0 );
		foreach ( System.Type type in components )
			go.AddComponent( type );
		return go;
	}

	/// <summary>
	/// Orthographic, size 150, at the origin: world = pixel - (200, 150).
	/// </summary>
	static GameObject MakeCamera( string name )
	{
		// On the 400 by 300 screen, size 150 gives a half height of 150 and a half width of 150 *
		// 400 / 300 = 200. So pixel (200, 150) maps to world (0, 0).
		GameObject go = Make( name, null, 0, 0, typeof( Camera ) );
		go.camera.orthographicSize = 150;
		return go;
	}

	static void SpeechBubble( string name, Transform parent, float x, float y )
	{
		GameObject bubble = Make( name, parent, x, y, typeof( Speechbubble ), typeof( exSpriteBorder ), typeof( MeshRenderer ) );
		Make( "Text", bubble.transform, 0, 0, typeof( TextMesh ), typeof( MeshRenderer ) );
		Make( "Arrow", bubble.transform, 0, 0, typeof( MeshRenderer ) );
	}

	static Boy.ActionPoint Point( GameObject go, Boy.eObjectType type, bool consumable )
	{
		// The position is captured once and does not follow the object if it later moves.
		return new Boy.ActionPoint { m_position = go.transform.position, m_type = type, m_consumable = consumable, m_object = go };
	}

	static AnimState State( string name, exSpriteAnimClip clip )
	{
		// A looping clip stays in its state with an empty next state. A one-shot clip returns to
		// Idle when it finishes.
		return new AnimState { m_name = name, m_animation = clip, m_transitionOnFinish = !clip.loop, m_nextState = clip.loop ? string.Empty : "Idle" };
	}

	public static exSpriteAnimClip Clip( string name, float length, bool loop, params exSpriteAnimClip.EventInfo[] events )
	{
		// The events are copied into a new list; with none given, the list is empty.
		return new exSpriteAnimClip { name = name, length = length, loop = loop, eventInfos = new List<exSpriteAnimClip.EventInfo>( events ) };
	}

	public static exSpriteAnimClip.EventInfo Event( float time, string methodName, object param )
	{
		return new exSpriteAnimClip.EventInfo { time = time, methodName = methodName, param = param };
	}

	public static AudioCue Cue( string name, float length )
	{
		// The cue's clip is named after the cue, and its length is in seconds.
		GameObject cue = Runner.NewPrefab( name );
		cue.AddComponent<AudioSource>().clip = new AudioClip( name, length );
		return cue.AddComponent<AudioCue>();
	}

	/// <summary>
	/// A one-shot effect: its half-second clip plays once, then it removes itself.
	/// </summary>
	static GameObject Effect( string name )
	{
		GameObject effect = Runner.NewPrefab( name );
		effect.AddComponent<Effect>();
		effect.AddComponent<exSprite>();
		// The animation is named after the effect and lasts half a second without looping.
		effect.AddComponent<exSpriteAnimation>().AddAnimation( Clip( name, 0.5f, false ) );
		effect.AddComponent<MeshRenderer>();
		return effect;
	}

	static GameObject Item( string name )
	{
		// Items carry only a sprite and a renderer.
		GameObject item = Runner.NewPrefab( name );
		item.AddComponent<exSprite>();
		item.AddComponent<MeshRenderer>();
		return item;
	}
}
