/*
 * Tests smaller pieces on an empty scene: TriggerCallback passing contacts to its parent and to
 * delegates, MessageTimeline delivering data after delays, TimedTokenList expiring tokens, and
 * AnimStateMachine changing state. Objects are built with Play.Make, time advances with
 * Play.Seconds or Runner.Frame, and the recorded sequences are compared with expected lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Collision hand-on, delayed messages, timed tokens and the state machine's rules.
/// </summary>
public class RulesTests
{
	/// <summary>
	/// Receives the messages by method name, so these names must match the ones TriggerCallback
	/// sends. m_heard keeps the order of arrival.
	/// </summary>
	public class CallbackLog : MonoBehaviour
	{
		public List<string> m_heard = new List<string>();
		void TriggerCallback( Collider other ) { m_heard.Add( "trigger " + other.name ); }
		void CollisionCallback( Collision collision ) { m_heard.Add( "collision " + collision.gameObject.name ); }
	}

	/// <summary>
	/// The flag decides whether a contact with this 10-unit box is reported as a trigger or as a
	/// collision.
	/// </summary>
	static void Box( GameObject go, bool trigger )
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3( 10, 10, 10 );
		box.isTrigger = trigger;
	}

	[Fact]
	public void CollisionsAndTriggersArePassedToTheParentAndTheDelegate()
	{
		Play.Empty();
		GameObject parent = Play.Make( "Parent", 0, 0, typeof( CallbackLog ) );
		GameObject sensor = Play.Make( "Sensor", 0, 0, typeof( TriggerCallback ) );
		sensor.transform.parent = parent.transform;
		Box( sensor, true );
		// At x 100 the rock is far from the sensor, so there is no contact until it is moved.
		GameObject rock = Play.Make( "Rock", 100, 0 );
		Box( rock, false );
		var delegated = new List<string>();
		TriggerCallback callback = sensor.GetComponent<TriggerCallback>();
		callback.SetDelegateOnTriggerEnter( other => delegated.Add( "trigger " + other.name ) );
		callback.SetDelegateOnCollisionEnter( collision => delegated.Add( "collision " + collision.gameObject.name ) );

		Play.Seconds( 0.1f );
		rock.transform.position = new Vector3( 5, 0, 0 );
		Play.Seconds( 0.1f );
		// The sensor becomes solid, and the rock leaves for one frame to end the contact, so its
		// return at (-5, 5) is a new contact reported as a collision.
		sensor.GetComponent<BoxCollider>().isTrigger = false;
		rock.transform.position = new Vector3( 100, 0, 0 );
		Runner.Frame( Play.FRAME );
		rock.transform.position = new Vector3( -5, 5, 0 );
		Play.Seconds( 0.1f );
		var expected = new List<string> { "trigger Rock", "collision Rock" };
		// Staying overlapped for 0.1 s adds nothing; only an entry is reported.
		Assert.Equal( expected, parent.GetComponent<CallbackLog>().m_heard );
		Assert.Equal( expected, delegated );

		// A parent with no receiver is an error, as SendMessage requires one.
		GameObject bare = Play.Make( "Bare", 200, 0 );
		// Bare has no CallbackLog, yet the delegate still receives the contact as its third entry.
		sensor.transform.parent = bare.transform;
		sensor.transform.position = new Vector3( 200, 0, 0 );
		Runner.Frame( Play.FRAME );
		string log = Play.Logged( () => { rock.transform.position = new Vector3( 200, 0, 0 ); Runner.Frame( Play.FRAME ); } );
		Assert.Contains( "Error: SendMessage CollisionCallback has no receiver!", log );
		Assert.Equal( "collision Rock", delegated[2] );
	}

	[Fact]
	public void DelayedMessagesArriveInDueOrderAndTimedTokensExpire()
	{
		Play.Empty();
		var timeline = new MessageTimeline<string>();
		var arrived = new List<string>();
		var times = new List<float>();
		MessageTimeline<string>.DelegateMsg note = data => { arrived.Add( data ); times.Add( Time.timeSinceLevelLoad ); };
		timeline.Add( "second", 1.0f, note );
		timeline.Add( "first", 0.5f, note );
		timeline.Add( "third", 2.0f, note );
		var tokens = new TimedTokenList();
		// Five adds but four tokens: adding "promoted" again without a duration keeps one token
		// that no longer expires. The counts go 4, 3, 2, 2 as "brief" and then "longer" expire.
		tokens.Add( "always" );
		tokens.Add( "brief", 0.5f );
		tokens.Add( "longer", 1.0f );
		tokens.Add( "promoted", 0.5f );
		tokens.Add( "promoted" );
		var counts = new List<int>();
		for ( int frame = 1; frame <= 75; ++frame )
		{
			Runner.Frame( Play.FRAME );
			timeline.Update();
			// Update returns true while any token remains; after both permanent tokens are removed
			// it returns false.
			Assert.True( tokens.Update() );
			if ( frame == 10 || frame == 20 || frame == 40 || frame == 70 )
				counts.Add( tokens.Count() );
		}
		Assert.Equal( new List<string> { "first", "second", "third" }, arrived );
		float[] due = { 0.5f, 1.0f, 2.0f };
		for ( int i = 0; i < due.Length; ++i )
			Assert.InRange( times[i], due[i] - 0.001f, due[i] + Play.FRAME + 0.001f );
		Assert.Equal( new List<int> { 4, 3, 2, 2 }, counts );
		tokens.Remove( "always" );
		tokens.Remove( "promoted" );
		Assert.False( tokens.Update() );
		Assert.True( tokens.Empty() );
	}

	[Fact]
	public void TheStateMachineChangesStateOnTimeAndOnFinishQueuesStatesTellsListenersAndActs()
	{
		Play.Empty();
		GameObject flag = Play.Make( "Flag", 0, 0 );
		flag.SetActive( false );
		GameObject dust = Play.Make( "Dust", 0, 0, typeof( exSpriteAnimation ) );
		dust.SetActive( false );
		// Jump leaves for Land when its 0.5 s clip finishes. Its action shows the flag and plays
		// DustClip on the dust object.
		var jump = new AnimState { m_name = "Jump", m_animation = Levels.Clip( "JumpClip", 0.5f, false ), m_transitionOnFinish = true, m_nextState = "Land" };
		jump.m_actions.Add( new AnimStateAction { m_object = flag, m_enableObject = true, m_animatedObject = dust.GetComponent<exSpriteAnimation>(), m_playAnimation = Levels.Clip( "DustClip", 5, false ) } );
		var states = new List<AnimState> {
			new AnimState { m_name = "Wait", m_animation = Levels.Clip( "WaitClip", 0.3f, true ), m_transitionOnTime = new MinMaxRange( 1 ), m_nextState = "Jump" },
			jump,
			new AnimState { m_name = "Land", m_animation = Levels.Clip( "LandClip", 0.3f, true ) },
			new AnimState { m_name = "Hide" },
		};
		GameObject actor = Play.Make( "Actor", 0, 0, typeof( exSpriteAnimation ), typeof( AnimStateMachine ) );
		AnimStateMachine machine = actor.GetComponent<AnimStateMachine>();
		// m_states is private, so the state list is set through Runner.SetField.
		Runner.SetField( machine, "m_states", states );
		var heard = new List<string>();
		var updated = new HashSet<string>();
		machine.SetDelegateOnEnterState( ( id, name ) => heard.Add( "enter from " + id + " " + name ) );
		machine.SetDelegateOnExitState( ( id, name ) => heard.Add( "exit to " + id + " " + name ) );
		machine.SetDelegateUpdateState( ( id, name ) => updated.Add( name ) );
		exSpriteAnimation anim = actor.GetComponent<exSpriteAnimation>();

		// Wait changes to Jump after one second, between the checks at 0.9 s and 1.1 s.
		Play.Seconds( 0.9f );
		Assert.Equal( "Wait", machine.GetStateName() );
		Assert.True( anim.IsPlaying( "WaitClip" ) );
		Assert.False( flag.activeSelf );
		Play.Seconds( 0.2f );
		Assert.Equal( "Jump", machine.GetStateName() );
		Assert.True( anim.IsPlaying( "JumpClip" ) );
		Assert.True( flag.activeSelf );
		Assert.True( dust.activeSelf );
		Assert.True( dust.GetComponent<exSpriteAnimation>().IsPlaying( "DustClip" ) );
		Play.Seconds( 0.5f );
		Assert.Equal( "Land", machine.GetStateName() );

		// With the invalid name queued behind Hide, the machine stays in Land for a second.
		// Queueing Hide alone then switches state on the next frame.
		machine.QueueState( "Hide" );
		machine.QueueState( "Nowhere" );
		Play.Seconds( 1 );
		Assert.Equal( "Land", machine.GetStateName() );
		machine.QueueState( "Hide" );
		Runner.Frame( Play.FRAME );
		Assert.Equal( "Hide", machine.GetStateName() );
		Assert.Contains( "Error: Tried to set invalid state name: Nowhere", Play.Logged( () => machine.SetState( "Nowhere" ) ) );

		// The expected order shows the exit delegate receiving the new state's index and name,
		// followed by the enter delegate receiving the previous state's. The first entry into Wait
		// calls only the exit delegate.
		Assert.Equal( new List<string> { "exit to 0 Wait", "exit to 1 Jump", "enter from 0 Wait", "exit to 2 Land", "enter from 1 Jump", "exit to 3 Hide", "enter from 2 Land" }, heard );
		// Hide is absent because no frame ran after the machine entered it.
		Assert.Equal( new HashSet<string> { "Wait", "Jump", "Land" }, updated );
	}
}
