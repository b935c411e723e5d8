using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Drives the engine stand-in for the tests: levels from the host, frames, clicks and the log.
/// </summary>
static class Play
{
	public const float FRAME = Levels.FRAME;

	/// <summary>
	/// The host's levels under a fixed seed, with the named level loaded as the game would.
	/// </summary>
	public static void StartAt( string level, int seed )
	{
		UnityEngine.Random.seed = seed;
		Levels.Register();
		Runner.LoadFirstLevel();
		if ( level != "Title" )
		{
			Application.LoadLevel( level );
			Runner.Frame( FRAME );
		}
	}

	/// <summary>
	/// An empty scene for one component's test.
	/// </summary>
	public static void Empty()
	{
		UnityEngine.Random.seed = 1;
		Runner.Reset();
	}

	public static GameObject Make( string name, float x, float y, params Type[] components )
	{
		var go = new GameObject( name );
		go.transform.position = new Vector3( x, y, 0 );
		foreach ( Type type in components )
			go.AddComponent( type );
		return go;
	}

	public static Boy Boy { get { return GameObject.Find( "Boy" ).GetComponent<Boy>(); } }
	public static string BoyState { get { return Boy.GetComponent<AnimStateMachine>().GetStateName(); } }

	/// <summary>
	/// Clicks at a world point through the screen: pixel = world + (200, 150).
	/// </summary>
	public static void ClickWorld( float x, float y )
	{
		Levels.Click( x + 200, y + 150 );
	}

	/// <summary>
	/// Runs frames until the condition holds; false if it did not within the time.
	/// </summary>
	public static bool Until( Func<bool> condition, float seconds )
	{
		for ( float t = 0; t < seconds; t += FRAME )
		{
			if ( condition() )
				return true;
			Runner.Frame( FRAME );
		}
		return condition();
	}

	public static void Seconds( float seconds )
	{
		Until( () => false, seconds );
	}

	/// <summary>
	/// What Debug.Log printed while the action ran.
	/// </summary>
	public static string Logged( Action action )
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut( log );
		try
		{
			action();
		}
		finally
		{
			Console.SetOut( console );
		}
		return log.ToString();
	}
}
