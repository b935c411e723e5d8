/*
 * Drives a sprite object through a serialized list of named states, each of which can play a clip,
 * a sound and a set of object toggles or animations when entered. Start registers every clip with
 * its exSpriteAnimation and enters state 0. Update then advances the state timer, notifies
 * listeners and follows a state's m_nextState when its clip finishes or its timer runs out. Any
 * queued state is applied at the end of the same frame. All changes go through SetState(int),
 * which runs exit callbacks, swaps the index, runs entry effects and resets the timer, in that
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimStateAction
{
    public GameObject      m_object;
    public bool            m_enableObject;
    public exSpriteAnimation m_animatedObject;
    public exSpriteAnimClip  m_playAnimation;
}

[Serializable]
public class AnimState
{
    public string                  m_name = string.Empty;
    public exSpriteAnimClip        m_animation;
    public AudioCue                m_sound;
    public List<AnimStateAction>   m_actions       = new List<AnimStateAction>();
    /// <summary>
    /// Time in the state before moving to m_nextState. It is used only if its int value is positive
    /// or it has a maximum, and it is re-randomised each time the transition fires.
    /// </summary>
    public MinMaxRange             m_transitionOnTime = new MinMaxRange(0);
    public bool                    m_transitionOnFinish = false;
    /// <summary>
    /// Target state by name; an empty value disables both kinds of automatic transition.
    /// </summary>
    public string                  m_nextState    = string.Empty;
}

public class AnimStateMachine : MonoBehaviour
{
    exSpriteAnimation              m_animComponent = null;
    [SerializeField] List<AnimState> m_states = new List<AnimState>();
    /// <summary>
    /// Index into m_states, or -1 before Start has entered a state or when the list is empty.
    /// </summary>
    int                            m_state = -1;
    /// <summary>
    /// A request applied at the end of Update; -1 means none is pending.
    /// </summary>
    int                            m_stateQueued = -1;
    float                          m_stateTime = 0;

    public delegate void DelegateOnEnterState( int oldStateId, string oldStateName );
    public delegate void DelegateOnExitState( int newStateId, string newStateName );
    public delegate void DelegateUpdateState( int stateId, string stateName );

    /// <summary>
    /// Listeners are only ever added, so registering the same delegate twice makes it run twice per
    /// event.
    /// </summary>
    List<DelegateUpdateState>      m_delegateUpdateState = new List<DelegateUpdateState>();
    List<DelegateOnEnterState>     m_delegateOnEnterState = new List<DelegateOnEnterState>();
    List<DelegateOnExitState>      m_delegateOnExitState = new List<DelegateOnExitState>();

    public void                    SetDelegateUpdateState( DelegateUpdateState delegateUpdateState ) { m_delegateUpdateState.Add( delegateUpdateState ); }
    public void                    SetDelegateOnEnterState( DelegateOnEnterState delegateOnEnterState ) { m_delegateOnEnterState.Add( delegateOnEnterState ); }
    public void                    SetDelegateOnExitState( DelegateOnExitState delegateOnExitState ) { m_delegateOnExitState.Add( delegateOnExitState ); }
    public List<AnimState>         GetStates() { return m_states; }
    public int                     GetState() { return m_state; }
    public string                  GetStateName() { return m_state != -1 ? m_states[m_state].m_name : string.Empty; }
    public float                   GetStateTime() { return m_stateTime; }

    /// <summary>
    /// Linear search that returns the first match, so duplicate names always resolve to the lowest
    /// index.
    /// </summary>
    public int                     GetStateId( string stateName )
    {
        for ( int s = 0; s < m_states.Count; ++s )
        {
            if ( stateName == m_states[s].m_name )
                return s;
        }
        return -1;
    }
    /// <summary>
    /// Unlike SetState(string), an unknown name is ignored without logging.
    /// </summary>
    public void                    SetStateIfFound( string stateName )
    {
        int stateId = GetStateId( stateName );
        if ( stateId != -1 )
            SetState( stateId );
    }
    public void                    SetState( string stateName )
    {
        int newState = GetStateId(stateName);
        if ( newState != -1 )
        {
            SetState( newState );
        }
        else
        {
            Debug.LogError( "Tried to set invalid state name: " + stateName );
        }
    }
    public void                    MsgSetState( string stateName ) { SetState( stateName ); }
    public void                    QueueState( int state ) { m_stateQueued = state; }
    /// <summary>
    /// An unknown name yields -1, which clears any pending request rather than queuing one.
    /// </summary>
    public void                    QueueState( string stateName ) { QueueState( GetStateId( stateName ) ); }
    void                           Start()
    {
        m_animComponent = GetComponent<exSpriteAnimation>();
        foreach ( var state in m_states )
        {
            if ( m_animComponent && state.m_animation )
                m_animComponent.AddAnimation( state.m_animation );
            foreach ( var action in state.m_actions )
            {
                if ( action.m_animatedObject && action.m_playAnimation )
                    action.m_animatedObject.AddAnimation( action.m_playAnimation );
            }
        }
        // Entering state 0 with no previous state means the entry callbacks are skipped, because
        // oldState is -1.
        if ( m_states.Count > 0 )
            SetState( 0 );
    }
    void Update()
    {
        m_stateTime += Time.deltaTime;
        if ( m_state >= 0 )
        {
            foreach ( var func in m_delegateUpdateState )
                func( m_state, m_states[m_state].m_name );
        }
        if ( m_state >= 0 )
        {
            var state = m_states[m_state];
            bool  performStateChange = false;
            if ( state.m_transitionOnFinish && m_animComponent )
                performStateChange |= !m_animComponent.IsPlaying( null );
            // For example, with a value of 2 the transition fires on the first frame after
            // m_stateTime passes 2 seconds.
            performStateChange |= ((int)state.m_transitionOnTime > 0 || state.m_transitionOnTime.m_hasMax) && m_stateTime > state.m_transitionOnTime;
            if ( performStateChange && state.m_nextState != string.Empty )
            {
                // Picks a new duration for this state's next visit before leaving it.
                state.m_transitionOnTime.Randomise();
                SetState( state.m_nextState );
            }
        }

        // If an automatic transition happened above, SetState has already cleared the queue, so
        // that transition wins over the queued request.
        if ( m_stateQueued != -1 )
            SetState( m_stateQueued );
    }
    void OnEnterState( int oldState )
    {
        AnimState  state = m_states[m_state];
        // The clip is skipped if it is already playing, so re-entering a state does not restart
        // it.
        if ( m_animComponent != null && state.m_animation != null && !m_animComponent.IsPlaying( state.m_animation.name ) )
        {
            m_animComponent.Play( state.m_animation.name );
        }
        if ( state.m_sound )
            SystemAudio.Play( state.m_sound, transform );
        foreach ( var action in state.m_actions )
        {
            if ( action.m_object != null )
                action.m_object.SetActive( action.m_enableObject );
            if ( action.m_animatedObject != null && action.m_playAnimation != null )
            {
                // The object is activated before Play so that its animation can run.
                action.m_animatedObject.gameObject.SetActive( true );
                if ( !action.m_animatedObject.IsPlaying( action.m_playAnimation.name ) )
                {
                    action.m_animatedObject.Play( action.m_playAnimation.name );
                }
            }
        }
        if ( oldState >= 0 )
        {
            foreach ( var func in m_delegateOnEnterState )
                func( oldState, m_states[oldState].m_name );
        }
    }
    void OnExitState( int newState )
    {
        if ( newState >= 0 )
        {
            foreach ( var func in m_delegateOnExitState )
                func( newState, m_states[newState].m_name );
        }
    }
    public void                    SetState( int state )
    {
        m_stateQueued = -1;
        // Exit listeners receive the state being entered, because this runs before m_state
        // changes; entry listeners get the previous one.
        OnExitState( state );
        int oldState = m_state;
        m_state = state;
        OnEnterState( oldState );
        // The timer resets after entry effects, so time spent in callbacks counts for the new
        // state.
        m_stateTime = 0;
    }
}
