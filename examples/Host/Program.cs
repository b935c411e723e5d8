// The start: plays the game from words read on standard input, as DESIGN.md and the README say:
// "wait S", "click X Y" (screen pixels) and "look". End of input ends it.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Levels.Register();
		Runner.LoadFirstLevel();
		Runner.Frame( Levels.FRAME );
		string line;
		while ( (line = Console.ReadLine()) != null )
		{
			string[] words = line.Split( (char[])null, StringSplitOptions.RemoveEmptyEntries );
			if ( words.Length == 0 )
				continue;
			if ( words[0] == "wait" && words.Length == 2 )
				Levels.Wait( Number( words[1] ) );
			else if ( words[0] == "click" && words.Length == 3 )
				Levels.Click( Number( words[1] ), Number( words[2] ) );
			else if ( words[0] == "look" )
				Console.Write( Levels.Look() );
			else
				Console.WriteLine( "Words: wait S | click X Y | look" );
		}
	}

	static float Number( string word )
	{
		return float.Parse( word, CultureInfo.InvariantCulture );
	}
}
