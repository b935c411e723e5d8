/*
 * Plays the game's levels frame by frame under fixed random seeds and checks what a player would
 * see: the title sequence, the boy's routine when left alone, item spawning, clicks on and around
 * the boy, the HUD, and the lost-love ending with its restart. Each test loads a level with
 * Play.StartAt, advances time with Play.Seconds, Play.Until or Runner.Frame, and finds scene
 * objects by name. Items collects the named pickups and droppings so that a test can spot a new
 * spawn by comparing two frames' lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The game through the host's own levels.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Shown means the renderer is enabled, so a screen object that is present but hidden counts as
	/// not shown.
	/// </summary>
	static bool Shown( string name ) { return GameObject.Find( name ).renderer.enabled; }

	/// <summary>
	/// Spawned objects carry Unity's "(Clone)" suffix, and objects placed in the level do not. Poo
	/// and vomit appear only as clones.
	/// </summary>
	static readonly string[] ITEMS = { "Apple", "Apple(Clone)", "Candy(Clone)", "Rubbish(Clone)", "Ball", "Ball(Clone)", "Bed", "Poo(Clone)", "Vomit(Clone)" };

	static List<GameObject> Items()
	{
		var items = new List<GameObject>();
		// Rescans the whole scene on each call and keeps only objects whose exact name is listed
		// in ITEMS.
		foreach ( GameObject go in Object.FindObjectsOfType( typeof( GameObject ) ) )
		{
			if ( System.Array.IndexOf( ITEMS, go.name ) >= 0 )
				items.Add( go );
		}
		return items;
	}

	[Fact]
	public void TitleShowsSplashThenQuoteWithItsSoundThenTitleAndAClickLoadsGame()
	{
		Play.StartAt( "Title", 1 );
		// With seed 1 the splash is still up at 4.9 s, and the quote and its sound start by 5.1 s,
		// so the switch falls between those two times.
		Play.Seconds( 4.9f );
		Assert.True( Shown( "SplashScreen" ) );
		Assert.False( Shown( "QuoteScreen" ) );
		Assert.False( GameObject.Find( "MolyQuote" ).audio.isPlaying );
		Play.Seconds( 0.2f );
		Assert.False( Shown( "SplashScreen" ) );
		Assert.True( Shown( "QuoteScreen" ) );
		Assert.True( GameObject.Find( "MolyQuote" ).audio.isPlaying );
		Play.Seconds( 13.0f );
		Assert.False( Shown( "QuoteScreen" ) );
		Assert.True( Shown( "TitleScreen" ) );
		Assert.Equal( "Title", Application.loadedLevelName );
		// Screen pixel (200, 150) is world (0, 0) under the offset that Play.ClickWorld uses, and
		// the level has already changed when this call returns.
		Levels.Click( 200, 150 );
		Assert.Equal( "Game", Application.loadedLevelName );
		Assert.NotNull( GameObject.Find( "Boy" ) );
	}

	[Fact]
	public void LeftAloneTheBoyEatsSleepsInHisBedRelievesHimselfAndSpeaks()
	{
		// Seed 25 fixes the random choices so that the 35 seconds below include walking, eating,
		// sleeping and pooing.
		Play.StartAt( "Game", 25 );
		Boy boy = Play.Boy;
		GameObject bubble = boy.transform.FindChild( "Boyspeechbubble" ).gameObject;
		var seen = new List<string>();
		GameObject food = null, poo = null;
		float hungerAtEat = 0;
		bool ate = false, spoke = false;
		Vector2 sleptAt = Vector2.zero;
		// Logged captures the console, so the "Ate healthy", "Slept in bed" and "Ate dirty"
		// messages can be checked afterwards.
		string log = Play.Logged( () =>
		{
			string last = Play.BoyState;
			for ( float t = 0; t < 35; t += Play.FRAME )
			{
				Runner.Frame( Play.FRAME );
				string state = Play.BoyState;
				// Only changes are recorded, so seen lists each state entered, in order, and may
				// list the same state more than once.
				if ( state != last )
				{
					Vector2 at = boy.transform.position;
					if ( state == "Eat" && seen.IndexOf( "Eat" ) < 0 )
					{
						// The food is taken to be any listed item within 10.5 units of the boy
						// when he first starts eating.
						food = Items().Find( i => ((Vector2)i.transform.position - at).magnitude < 10.5f );
						hungerAtEat = boy.GetHunger();
					}
					// IndexOf equals LastIndexOf only while seen holds a single "Eat", so this
					// runs when the first meal ends. The meal counts only if the food was
					// destroyed and hunger fell by more than 0.3; from 1.0 it must end below 0.7.
					if ( last == "Eat" && seen.IndexOf( "Eat" ) == seen.LastIndexOf( "Eat" ) )
						ate = food == null && boy.GetHunger() < hungerAtEat - 0.3f;
					if ( last == "Poo" )
						poo = GameObject.Find( "Poo(Clone)" );
					if ( state == "Sleep" )
						sleptAt = at;
					seen.Add( state );
					last = state;
				}
				// Latches to true once any Idle frame shows the speech bubble active with
				// non-empty text.
				spoke |= state == "Idle" && bubble.activeSelf && bubble.transform.GetComponentInChildren<TextMesh>().text.Length > 0;
			}
		} );
		Assert.Contains( "Walk", seen );
		Assert.True( hungerAtEat >= 0.99f );
		Assert.True( ate );
		Assert.Contains( "Ate healthy", log );
		Assert.Contains( "Sleep", seen );
		Assert.Contains( "Slept in bed", log );
		Assert.Equal( -50.0f, sleptAt.x, 3 );
		Assert.Equal( 30.0f, sleptAt.y, 3 );
		Assert.Contains( "Poo", seen );
		// The cast to object skips Unity's overloaded equality, so a poo object was really found,
		// while the overloaded check below shows that it was destroyed later.
		Assert.NotNull( (object)poo );
		Assert.True( poo == null );
		Assert.Contains( "Ate dirty", log );
		Assert.True( spoke );
	}

	[Fact]
	public void ItemsAppearEveryTenToTwentySecondsAwayFromOtherItemsWithTheSpawnEffect()
	{
		Play.StartAt( "Game", 2 );
		var times = new List<float>();
		List<GameObject> known = Items();
		for ( float t = Play.FRAME; t < 60; t += Play.FRAME )
		{
			Runner.Frame( Play.FRAME );
			List<GameObject> now = Items();
			foreach ( GameObject item in now )
			{
				// Items known from the previous frame are not new, and poo and vomit come from the
				// boy rather than from the spawner.
				if ( known.Contains( item ) || item.name.StartsWith( "Poo" ) || item.name.StartsWith( "Vomit" ) )
					continue;
				Vector2 at = item.transform.position;
				float boyX = Play.Boy.transform.position.x;
				foreach ( GameObject other in known )
				{
					// Items that have been eaten compare equal to null and are skipped.
					if ( other == null )
						continue;
					// The point 10 units beside the other item on the boy's side must stay at
					// least 15 units from the new item. With the boy at x 0 and an item at (40,
					// 0), the point is (30, 0), so a spawn at (42, 0) would fail.
					Vector2 approach = (Vector2)other.transform.position + new Vector2( boyX < other.transform.position.x ? -10 : 10, 0 );
					Assert.True( (approach - at).magnitude >= 15 );
				}
				GameObject effect = GameObject.Find( "ItemSpawn(Clone)" );
				Assert.Equal( at.x, effect.transform.position.x, 3 );
				Assert.Equal( at.y, effect.transform.position.y, 3 );
				times.Add( t );
			}
			// Replacing the list lets each new item be counted once and lets removed items drop
			// out.
			known = now;
		}
		Assert.True( times.Count >= 3 );
		Assert.Equal( 5.0f, times[0], 1 );
		for ( int i = 1; i < times.Count; ++i )
			Assert.InRange( times[i] - times[i - 1], 10.0f - Play.FRAME, 20.0f + Play.FRAME );
	}

	[Fact]
	public void AClickOnTheBoyScoldsHimOnTheFloorWalksHimThereAndAboveTheFloorToItsEdge()
	{
		Play.StartAt( "Game", 3 );
		Play.Seconds( 1 );
		Boy boy = Play.Boy;
		Mouse mouse = GameObject.Find( "Mouse" ).GetComponent<Mouse>();
		Vector2 at = boy.transform.position;
		float happiness = boy.GetHappiness();
		// Presses 25 units above the boy's position, then releases on the next frame; a single
		// press scolds him and costs 0.05 happiness.
		Runner.SetMouse( at.x + 200, at.y + 150 + 25, true );
		Runner.Frame( Play.FRAME );
		Assert.True( mouse.GetInteracting() );
		Assert.Equal( "Scold", Play.BoyState );
		Assert.Equal( happiness - 0.05f, boy.GetHappiness(), 4 );
		Runner.SetMouse( at.x + 200, at.y + 150 + 25, false );
		Runner.Frame( Play.FRAME );
		Assert.False( mouse.GetInteracting() );

		// Walking orders are given only once the scolding has ended in Idle.
		Assert.True( Play.Until( () => Play.BoyState == "Idle", 2 ) );
		Play.ClickWorld( 50, -30 );
		Assert.True( Play.Until( () => ((Vector2)boy.transform.position - new Vector2( 50, -30 )).magnitude < 0.01f, 4 ) );

		// Above the floor: to where the line from him toward the click meets the floor's top edge.
		Play.ClickWorld( 90, 100 );
		// From (50, -30) toward (90, 100), the floor's top edge at y 58 is 88 / 130 of the way up,
		// so edgeX = 50 + 40 × 0.677 ≈ 77.08.
		float edgeX = 50 + (90 - 50) * (58 - -30) / (100.0f - -30);
		Assert.True( Play.Until( () => ((Vector2)boy.transform.position - new Vector2( edgeX, 58 )).magnitude < 0.01f, 4 ) );
	}

	[Fact]
	public void TheHudShowsTheNeedsAsTextAndBarsFlashesFullBarsAndThePresenterSpeaksAfterHisDelay()
	{
		Play.StartAt( "Game", 4 );
		Play.Seconds( 5 );
		Boy boy = Play.Boy;
		Transform hud = GameObject.Find( "HUD" ).transform;
		// The debug text shows hunger to two decimals; at this point happiness reads 0.25 and
		// health 0.75.
		Assert.Equal( boy.GetHunger().ToString( "n2" ), hud.FindChild( "DebugHUD" ).FindChild( "HungerValue" ).GetComponent<TextMesh>().text );
		Assert.Equal( "0.25", hud.FindChild( "DebugHUD" ).FindChild( "HappinessValue" ).GetComponent<TextMesh>().text );
		exSprite hunger = hud.FindChild( "HungerBar" ).FindChild( "BarFill" ).GetComponent<exSprite>();
		exSprite health = hud.FindChild( "HealthBar" ).FindChild( "BarFill" ).GetComponent<exSprite>();
		// A bar's width is 60 times its need, so a hunger of 0.5 gives a scale of 30.
		Assert.Equal( 60 * boy.GetHunger(), hunger.scale.x, 3 );
		Assert.Equal( 60 * 0.75f, health.scale.x, 3 );

		// The hunger bar flashes (alpha below 0.5) only once it is full at 60, while the health
		// bar, which is not full, stays opaque.
		Assert.True( Play.Until( () => hunger.color.a < 0.5f, 10 ) );
		Assert.Equal( 60.0f, hunger.scale.x );
		Assert.Equal( 1.0f, health.color.a );

		GameObject remark = hud.FindChild( "MolySpeechbubble" ).gameObject;
		// The remark is still hidden at 19.5 s since level load and shows within the following
		// second.
		Play.Until( () => Time.timeSinceLevelLoad >= 19.5f, 20 );
		Assert.False( remark.activeSelf );
		Assert.True( Play.Until( () => remark.activeSelf, 1 ) );
		Assert.NotEqual( string.Empty, remark.transform.GetComponentInChildren<TextMesh>().text );
	}

	[Fact]
	public void ScoldedToNoHappinessTheBoyIsLostAndPostGameRestartsOnAClickAfterFiveSeconds()
	{
		Play.StartAt( "Game", 5 );
		Runner.Frame( Play.FRAME );
		float unhappySince = -1, lastFrame = 0;
		// Level index 1 is the game level. The boy is clicked again whenever he is not already
		// scolding, so his happiness keeps falling.
		for ( float t = 0; t < 40 && Application.loadedLevel == 1; t += Play.FRAME )
		{
			if ( unhappySince < 0 && Play.Boy.GetHappiness() == 0 )
				unhappySince = Time.timeSinceLevelLoad;
			lastFrame = Time.timeSinceLevelLoad;
			Vector2 at = Play.Boy.transform.position;
			if ( Play.BoyState != "Scold" )
				Play.ClickWorld( at.x, at.y + 25 );
			else
				Runner.Frame( Play.FRAME );
		}
		Assert.Equal( "PostGame", Application.loadedLevelName );
		// The ending comes at least 15 s after happiness first reaches zero, allowing two frames
		// of slack.
		Assert.True( lastFrame - unhappySince >= 15 - 2 * Play.FRAME );
		Runner.Frame( Play.FRAME );
		Assert.Equal( "Boy's Love Lost", GameObject.Find( "TextTitle" ).GetComponent<TextMesh>().text );
		Assert.True( Shown( "SpriteNoLove" ) );
		Assert.False( Shown( "SpriteLove" ) );
		Assert.False( Shown( "TextInstructions" ) );

		// A click at 2 s is ignored. By 5 s the instructions show, and a click then reloads the
		// game.
		Play.Seconds( 2 );
		Levels.Click( 200, 150 );
		Assert.Equal( "PostGame", Application.loadedLevelName );
		Play.Seconds( 3 );
		Assert.True( Shown( "TextInstructions" ) );
		Levels.Click( 200, 150 );
		Assert.Equal( "Game", Application.loadedLevelName );

		// Dead, then back to health before the grace period ends: no ending.
		Runner.Frame( Play.FRAME );
		// Setting the floor-sleep health change to -1 and calling AnimOnSleep drops health to 0; a
		// change of +0.5 then restores some of it.
		Runner.SetField( Play.Boy, "m_healthChangeOnSleepFloor", -1.0f );
		Play.Boy.AnimOnSleep();
		Play.Seconds( 1 );
		Assert.Equal( 0, Play.Boy.GetHealth() );
		Runner.SetField( Play.Boy, "m_healthChangeOnSleepFloor", 0.5f );
		Play.Boy.AnimOnSleep();
		// The 16 s wait is longer than the 15 s the happiness ending took above, yet the level
		// stays.
		Play.Seconds( 16 );
		Assert.Equal( "Game", Application.loadedLevelName );
	}
}
