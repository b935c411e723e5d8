/*
 * Simulates a boy character with needs (hunger, tiredness, bowels), health and happiness, all kept
 * in the range 0 to 1. Every frame, Update moves him toward a target, runs UpdateAI to drift and
 * clamp the stats, swaps animations by happiness, shows speech, spawns random items and checks the
 * end-game conditions. The AnimStateMachine calls UpdateState, which decides what to do next.
 * Behaviour runs through m_actionPoints, a list of reachable items. m_currentActionPoint indexes
 * this list, and the Anim* callbacks read that index when an eat, sleep or play animation applies
 * its stat effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boy : MonoBehaviour
{
    public enum eAction
    {
        Idle,
        Walk,
        Eat,
        Sleep,
        Pee,
        Poo,
        Scold,
        Play,
        Vomit,
        Count,
    };

    public enum eObjectType
    {
        Bed,
        FoodHealthy,
        FoodUnhealthy,
        DirtyStuff,
        Toy,
        Count,
    };

    /// <summary>
    /// Shared by every Boy instance. Hunger at or above this value drains health in UpdateAI and
    /// makes both AI paths seek food first.
    /// </summary>
    public static float CriticalHunger = 0.99f;

    /// <summary>
    /// Spawns a prefab at the boy's feet. The Vector2 cast drops z, so the object lands at z = 0.
    /// </summary>
    public void AnimSpawn( GameObject prefab )
    {
        GameObject obj = Instantiate( prefab, (Vector2)transform.position, Quaternion.identity ) as GameObject;
        // add action point for spawned dirty stuff
        if ( prefab.name == "Poo" || prefab.name == "Vomit" )
        {
            // Poo and vomit become consumable DirtyStuff action points, so the same AI that seeks
            // food or toys can later eat or play with them.
            ActionPoint actionPoint = new ActionPoint();
            actionPoint.m_type = eObjectType.DirtyStuff;
            actionPoint.m_consumable = true;
            actionPoint.m_position = obj.transform.position;
            actionPoint.m_object = obj;
            m_actionPoints.Add( actionPoint );
        }
    }

    public void AnimSpawnAligned( GameObject prefab )
    {

        // Same as AnimSpawn, except that a spawned object with an exSprite copies the boy's sprite
        // scale, so it matches his size.
        GameObject obj = Instantiate( prefab, (Vector2)transform.position, Quaternion.identity ) as GameObject;

        // add action point for spawned dirty stuff
        if ( prefab.name == "Poo" || prefab.name == "Vomit" )
        {
            ActionPoint actionPoint = new ActionPoint();
            actionPoint.m_type = eObjectType.DirtyStuff;
            actionPoint.m_consumable = true;
            actionPoint.m_position = obj.transform.position;
            actionPoint.m_object = obj;
            m_actionPoints.Add( actionPoint );
        }
       

        if ( obj != null )
        {
            exSprite sprPrefab = obj.GetComponent<exSprite>();
            if ( sprPrefab != null )
            {
               sprPrefab.scale = m_sprite.scale;
            }
        }
    }

    void SpawnEffect( GameObject effect )
    {
        // Effects appear at the boy's position. DontRequireReceiver lets the message go out even
        // when no component here handles MsgOnObjectSpawn.
        GameObject obj = Instantiate( effect, (Vector2)transform.position, Quaternion.identity ) as GameObject;
        SendMessage("MsgOnObjectSpawn", obj, SendMessageOptions.DontRequireReceiver);
    }

    private ActionPoint GetCurrentActionPoint()
    {
        // -1 is the "no current target" marker used throughout. Any non-negative value is read as
        // an index into m_actionPoints.
        if ( m_currentActionPoint >= 0 )
        {
            return m_actionPoints[m_currentActionPoint];
        }

        return null;
    }

    public void AnimOnEat()
    {
        // Unity's bool test on m_object is false once the GameObject has been destroyed, so an
        // item that is already gone applies nothing.
        ActionPoint ap = GetCurrentActionPoint();
        if ( ap != null && ap.m_object )
        {
            // apply the actual effects of that food

            if ( ap.m_type == eObjectType.FoodHealthy )
            {
                Debug.Log("Ate healthy");
                // Healthy and unhealthy food give the same hunger and bowel changes and differ
                // only in happiness and health. With the defaults, healthy gives -0.05 happiness
                // and +0.1 health, while unhealthy gives +0.2 happiness and -0.05 health.
                m_hunger += m_hungerChangeOnEatFood;
                m_bowels += m_bowelsChangeOnEat;
                AddHappiness( m_happinessChangeOnEatHealthy );
                AddHealth( m_healthChangeOnEatHealthy );
            }
            else if ( ap.m_type == eObjectType.FoodUnhealthy )
            {
                Debug.Log("Ate unhealthy");
                m_hunger += m_hungerChangeOnEatFood;
                m_bowels += m_bowelsChangeOnEat;
                AddHappiness( m_happinessChangeOnEatUnhealthy );
                AddHealth( m_healthChangeOnEatUnhealthy );
            }
            else if ( ap.m_type == eObjectType.DirtyStuff )
            {
                Debug.Log("Ate dirty");
                // Rubbish satisfies less hunger than food (-0.2 against -0.5 by default). It still
                // fills the bowels by the same amount.
                m_hunger += m_hungerChangeOnEatRubbish;
                m_bowels += m_bowelsChangeOnEat;
                AddHappiness( m_happinessChangeOnEatDirty );
                AddHealth( m_healthChangeOnEatDirty );
            }

            // remove action point
            Destroy( ap.m_object );
            // The eaten item is destroyed and its point removed, whatever its type. The index is
            // then reset to -1 because it no longer refers to this point. Any other type changes
            // no stats but is still consumed.
            m_actionPoints.RemoveAt( m_currentActionPoint );
            m_currentActionPoint = -1;
        }
    }

    public void AnimOnPoo()
    {
        Debug.Log("Pood");
        // Stats may leave 0 to 1 here. UpdateAI clamps them later in the same Update.
        m_bowels += m_bowelsChangeOnPoo;

    }

    public void AnimOnWee()
    {
        Debug.Log("Weed");
        m_bowels += m_bowelsChangeOnWee;

    }

    public void AnimOnSleep()
    {

            // determine bed or floor
            bool bBed = false;
            // No current point, or a point that is not a Bed, means a floor sleep. UpdateState
            // clears the index before queuing Sleep when no bed is in range, which forces this
            // floor case.
            ActionPoint actionPointCurrent = GetCurrentActionPoint();
            if ( actionPointCurrent != null )
            {
                bBed = (actionPointCurrent.m_type == eObjectType.Bed);
            }

            if ( bBed )
            {
                Debug.Log("Slept in bed");
                // By default a bed sleep clears all tiredness (-1.0) and gives +0.2 health and
                // +0.5 happiness. A floor sleep removes 0.75 tiredness and costs a little health
                // and happiness.
                m_tiredness += m_tirednessChangeOnSleepBed;
                AddHealth( m_healthChangeOnSleepBed );
                AddHappiness( m_happinessChangeOnSleepBed );
            }
            else
            {
                Debug.Log("Slept on floor");
                m_tiredness += m_tirednessChangeOnSleepFloor;
                AddHealth( m_healthChangeOnSleepFloor );
                AddHappiness( m_happinessChangeOnSleepFloor );
            }
    }

    public void AnimOnVomit()
    {
        AddHappiness( m_happinessChangeOnVomit );
    }

    public void AnimOnPlay()
    {
        ActionPoint ap = GetCurrentActionPoint();
        // Play effects apply only while the target object still exists. The tiredness change below
        // applies to every live target type.
        if ( ap != null && ap.m_object )
        {
            if ( ap.m_type == eObjectType.Toy )
            {
                Debug.Log("Played with toy");
                AddHappiness( m_happinessChangeOnPlayToy );
            }
            else if ( ap.m_type == eObjectType.DirtyStuff )
            {
                Debug.Log ("Played with dirty stuff");
                AddHappiness( m_happinessChangeOnPlayDirty );
                AddHealth( m_healthChangeOnPlayDirty );
            }
            else
            {
                // Food and bed targets fall through to the smallest happiness bonus.
                AddHappiness( m_happinessChangeOnPlayNothing );
            }

            m_tiredness += m_tirednessChangeOnPlay;
        }
    }
    public float GetHunger()
    {
        return m_hunger;
    }

    public float GetTiredness()
    {
        return m_tiredness;
    }


    public float GetBowels()
    {
        return m_bowels;
    }

    public float GetDirtiness()
    {
        return m_dirtiness;
    }

    public float GetHappiness()
    {
        return m_happiness;
    }
    public float GetHealth()
    {
        return m_health;
    }
 
    void Start()
    {
        if (m_music != null)
        {
            SystemAudio.PlayMusic(m_music);
        }
        // Expects a child named "Boyspeechbubble" that has a Speechbubble component.
        m_speechBubble = transform.FindChild("Boyspeechbubble").GetComponent<Speechbubble>();
        m_speechTimer = m_speechDelayInitialSeconds;
        m_states = GetComponent<AnimStateMachine>();
        // Hooks the state machine's enter, exit and per-frame callbacks back into this class, so
        // all state decisions run through UpdateState.
        m_states.SetDelegateOnEnterState( OnEnterState );
        m_states.SetDelegateOnExitState( OnExitState );
        m_states.SetDelegateUpdateState( UpdateState );
        m_sprite = GetComponent<exSprite>();

        // Needs start empty, while health and happiness come from the inspector. Vomit spacing
        // uses the int overload of Random.Range, so it is a whole number from 4 to 9 seconds.
        m_hunger = 0.0f;
        m_tiredness = 0.0f;
        m_bowels = 0.0f;
        m_dirtiness = 0.0f;
        m_happiness = m_happinessInitial;
        m_health = m_healthInitial;
        m_randomVomitTimerMax = Random.Range(4,10);

        m_countDownTimer = m_endGameGracePeriod;

        m_playTimer = m_timeBetweenPlay.GetRandom();

        exSpriteAnimation anim = GetComponent<exSpriteAnimation>();

        // Every idle and walk clip is registered with the sprite animation up front, so
        // UpdateStatus can later switch between them by happiness.
        foreach ( exSpriteAnimClip clip in m_idleAnims )
            anim.AddAnimation ( clip );

        foreach ( exSpriteAnimClip clip in m_walkAnims )
            anim.AddAnimation ( clip );
    }
    
    void Update()
    {
        // The play timer counts down continuously. The AI considers playing once it reaches zero
        // or below, and resets it only when Play is queued or the boy is scolded.
        m_playTimer -= Time.deltaTime;


        if ( m_health < 0.1f )
        {
            // The vomit timer only accumulates while health is critically low. UpdateState resets
            // it to zero each time it queues Vomit.
            m_vomitTimer += Time.deltaTime;         
        }
        // level complete state checks
        if ( m_health == 0.0f )
        {
            // Exact comparisons with 0 work because UpdateAI clamps the stats, so any overshoot
            // lands on exactly 0. The checks run in priority order: dead, then love, then no love.
            // The chosen outcome is rewritten every frame the condition holds.
            SystemMain.Get.PostGameState = PostGame.ePostGameState.PGSBoyDead;
            m_finalCountDown = true;
        }
        else if ( m_happiness >= 0.99f )
        {
            SystemMain.Get.PostGameState = PostGame.ePostGameState.PGSLove;
            m_finalCountDown = true;
        }
        else if ( m_happiness == 0.0f )
        {
            SystemMain.Get.PostGameState = PostGame.ePostGameState.PGSNoLove;
            m_finalCountDown = true;
        }

        if ( m_finalCountDown )
        {
            // Once a condition is met, m_countDownTimer (m_endGameGracePeriod, 15 s by default)
            // counts down before the PostGame level loads. Recovery during that window cancels the
            // countdown.
            if ( m_countDownTimer > 0.0f )
            {
                m_countDownTimer -= Time.deltaTime;
                // revert if the boy somehow becomes okay again
                if ( (m_health > 0.0f) && (SystemMain.Get.PostGameState == PostGame.ePostGameState.PGSBoyDead) )
                {
                    // Each cancellation restores the full grace period. Love uses hysteresis: it
                    // starts at 0.99 happiness but cancels only below 0.90, so a small dip does
                    // not reset it.
                    m_countDownTimer = m_endGameGracePeriod;
                    m_finalCountDown = false;
                }
                else if ( (m_happiness < 0.90f) && (SystemMain.Get.PostGameState == PostGame.ePostGameState.PGSLove) )
                {
                    m_countDownTimer = m_endGameGracePeriod;
                    m_finalCountDown = false;
                }
                else if ( (m_happiness > 0.0f) && (SystemMain.Get.PostGameState == PostGame.ePostGameState.PGSNoLove) )
                {
                    m_countDownTimer = m_endGameGracePeriod;
                    m_finalCountDown = false;
                }
            }
            else
            {
                Application.LoadLevel( "PostGame" );               
            }
        }

        // Movement is driven only by m_targetPosition. Any distance that Mathf.Approximately does
        // not treat as zero sets m_moving, which UpdateState watches to switch between Idle and
        // Walk.
        Vector2 targetDir = m_targetPosition - (Vector2)transform.position;
        float dist = targetDir.magnitude;
        Vector2 normalised = targetDir.normalized;

        if ( Mathf.Approximately(dist, 0.0f) )
        {
            m_moving = false;
        }
        else
        {
            m_moving = true;

            // The step is capped at the remaining distance, so the boy never overshoots. For
            // example, 3 units left at a speed of 25 and a smoothDeltaTime of 0.2 gives min(3, 5)
            // = 3.
            float step = Mathf.Min( dist, m_walkSpeedCurrent * Time.smoothDeltaTime );
            Vector3 posNew = (Vector2)transform.position + (normalised * step);
            // Only x and y move. The original z is kept so draw order is preserved.
            posNew.z = transform.position.z;
            transform.position = posNew;

       
            // The sprite flips only when the horizontal offset exceeds 0.1 against the current
            // facing. This dead zone stops flickering when the target is nearly straight above or
            // below.
            if (((m_sprite.isHFlipped == true) && (targetDir.x > 0.1f)) ||
                ((m_sprite.isHFlipped == false) && (targetDir.x < -0.1f)))
            {
                m_sprite.HFlip();
            }
        }

        // The stat drift and clamping in UpdateAI run before UpdateStatus picks animations from
        // happiness, so the clip index is chosen from the stats just updated.
        UpdateAI();
        UpdateStatus();
        UpdateBoySpeech();

        // item spawning 
        m_itemSpawnTimer -= Time.deltaTime;

        // A new interval is drawn from m_itemSpawnTime whether or not an item actually appears.
        if ( m_itemSpawnTimer <= 0.0f )
        {
            m_itemSpawnTimer = m_itemSpawnTime.GetRandom();

            GameObject itemPrefab = null;
            eObjectType spawnType = eObjectType.DirtyStuff;
            Vector3 spawnPos = Vector3.zero;

            // The int range gives 0 to 3, one value per item category. If the chosen category's
            // list is empty, itemPrefab stays null and this round spawns nothing.
            int roll = Random.Range( 0, 4 );
            if ( roll == 0 && m_foodsHealthy.Count > 0 )
            {
                itemPrefab = m_foodsHealthy[Random.Range( 0, m_foodsHealthy.Count )];
                spawnType = eObjectType.FoodHealthy;
            }
            else if ( roll == 1 && m_foodsUnhealthy.Count > 0 )
            {
                itemPrefab = m_foodsUnhealthy[Random.Range( 0, m_foodsUnhealthy.Count )];
                spawnType = eObjectType.FoodUnhealthy;
            }
            else if ( roll == 2 && m_dirtyStuff.Count > 0 )
            {
                itemPrefab = m_dirtyStuff[Random.Range( 0, m_dirtyStuff.Count )];
                spawnType = eObjectType.DirtyStuff;
            }
            else if ( roll == 3 && m_toys.Count > 0 )
            {
                itemPrefab = m_toys[Random.Range( 0, m_toys.Count )];
                spawnType = eObjectType.Toy;
            }

            // generate a spawn position
            bool bFound = false;
            // Up to 20 random positions inside m_itemsSpawnArea are tried. A position is rejected
            // if it lies within m_itemMinDist of any live point's approach position (squared: 15 →
            // 225). If all 20 fail, nothing spawns.
            for ( int i = 0; i < 20 && !bFound; ++i )
            {
                bFound = true;

                spawnPos = new Vector3( Random.Range(m_itemsSpawnArea.xMin,m_itemsSpawnArea.xMax),Random.Range(m_itemsSpawnArea.yMin,m_itemsSpawnArea.yMax) );

                foreach ( ActionPoint ap in m_actionPoints )
                {
                    // Points whose object has been destroyed are ignored for spacing, although
                    // they stay in the list.
                    if(ap.m_object != null)
                                {
                                    Vector2 pointDist = GetPointPos( ap ) - (Vector2)spawnPos;
                                    if ( pointDist.sqrMagnitude < (m_itemMinDist * m_itemMinDist) )
                                    {
                                        bFound = false;
                                        break;
                                    }
                                }
                }

            }

            if ( itemPrefab != null )
            {
                if ( bFound )
                {
                    GameObject dropped = Instantiate( itemPrefab, spawnPos, Quaternion.identity ) as GameObject;
                    if ( dropped != null )
                    {
                        // Every spawned item becomes a consumable action point at its spawn
                        // position, so the AI can find it straight away.
                        ActionPoint actionPoint = new ActionPoint();
                        actionPoint.m_type = spawnType;
                        actionPoint.m_consumable = true;
                        actionPoint.m_position = spawnPos;
                        actionPoint.m_object = dropped;
                        m_actionPoints.Add( actionPoint );

                        if ( m_SpawnItemEffect != null )
                        {
                            Instantiate( m_SpawnItemEffect, (Vector2)spawnPos, Quaternion.identity );
                        }
                    }
                }
            }
        }
    }

    private ActionPoint FindClosestFood()
    {
        // Food searches include dirty stuff, so a hungry boy will also go for poo, vomit or
        // rubbish if it is nearest.
        return FindClosestActionPoint( new eObjectType[] { eObjectType.FoodHealthy, eObjectType.FoodUnhealthy, eObjectType.DirtyStuff } );
    }

    private ActionPoint FindClosestBed()
    {
        ActionPoint ap = FindClosestActionPoint( eObjectType.Bed );

        if ( ap != null )
        {
            // A bed counts only if its approach position is within m_distFromBedToGotoBed.
            // Squared: 100 → 10000. Otherwise the result is null, which UpdateState treats as
            // sleeping on the floor.
            if ( (GetPointPos( ap ) - (Vector2)transform.position).sqrMagnitude < (m_distFromBedToGotoBed*m_distFromBedToGotoBed) )
            {
                return ap;
            }
        }

        return null;
    }

    private ActionPoint FindClosestToy()
    {
        // Play searches treat dirty stuff as a toy.
        return FindClosestActionPoint( new eObjectType[] { eObjectType.DirtyStuff, eObjectType.Toy } );
    }

    bool UpdateTargetPositionAI()
    {
        // Needs are checked in priority order: hunger, then tiredness, then play. Only the first
        // need that passes its threshold is tried. Returns true only when a walk toward a found
        // point was started.
        if ( m_hunger >= CriticalHunger && m_states.GetStateName() != "Eat" )
        {
            ActionPoint food = FindClosestFood();
            if ( food != null )
            {
                WalkToAI( food );
                return true;
            }
        }
        else if( m_tiredness > 0.99f && m_states.GetStateName() != "Sleep" )
        {
            ActionPoint bed = FindClosestBed();
            if ( bed != null )
            {
                WalkToAI( bed );
                return true;
            }
        }
        else if ( m_playTimer <= 0.0f )
        {
            ActionPoint toy = FindClosestToy();
            if ( toy != null )
            {
                WalkToAI( toy );
                return true;
            }
        }
        

        return false;
    }

    void UpdateState( int stateId, string stateName )
    {
        if ( stateName == "Idle" )
        {
            // Set when an action state is queued, which stops wandering or walking from being
            // queued in the same frame.
            bool bQueued = false;

            // do we want to do things?
            if ( m_hunger >= CriticalHunger && m_states.GetStateName() != "Eat" )
            {
                ActionPoint closestFood = FindClosestFood(); 
                if ( closestFood != null )
                {  
                    // Actions start only within sqrt(10), about 3.2 units, of the point's approach
                    // position. Farther away, UpdateTargetPositionAI below walks there first.
                    Vector2 dist = GetPointPos( closestFood ) - (Vector2)transform.position;

                    float distSqr = dist.sqrMagnitude;
                    if ( distSqr < 10.0f )
                    {
                        m_states.QueueState("Eat");
                        bQueued = true;
                    }
                }
            }
            else if ( m_tiredness > 0.99f && m_states.GetStateName() != "Sleep" )
            {
                ActionPoint closestBed = FindClosestBed();
                if ( closestBed != null )
                {
                    Vector2 dist = GetPointPos( closestBed ) - (Vector2)transform.position;

                    float distSqr = dist.sqrMagnitude;
                    if ( distSqr < 10.0f )
                    {
                        m_states.QueueState("Sleep");
                        bQueued = true;
                    }
                }
                else
                {
                        // With no bed in range, the boy sleeps where he stands. Clearing the index
                        // makes AnimOnSleep take the floor branch.
                        m_states.QueueState("Sleep");
                        bQueued = true;

                        // clear position
                        m_currentActionPoint = -1;
                }
            }
            else if ( m_health < 0.1f && m_states.GetStateName() != "Vomit" && m_vomitTimer > m_randomVomitTimerMax )
            {
                // Vomiting needs health below 0.1 and a timer past the random limit of 4 to 9 s.
                // Both are reset here, so the next vomit needs another full wait.
                m_vomitTimer = 0.0f;
                m_states.QueueState("Vomit");
                m_randomVomitTimerMax = Random.Range(4,10);
                bQueued = true;

                // clear position
                m_currentActionPoint = -1;
            }
            else if ( m_bowels > 0.99f && m_states.GetStateName() != "Poo" &&  m_states.GetStateName() != "Pee"  )
            {
                
                // Random.Range(0,2) yields 0 or 1, so Pee and Poo are equally likely.
                if ( Random.Range(0,2) > 0 )
                {
                    m_states.QueueState("Pee");
                }
                else
                {
                    m_states.QueueState("Poo");
                }
                bQueued = true;

                // clear position
                m_currentActionPoint = -1;

            }
            else if ( m_playTimer <= 0.0f )
            {
                ActionPoint closestToy = FindClosestToy();
                if ( closestToy != null )
                {
                    Vector2 dist = GetPointPos( closestToy ) - (Vector2)transform.position;

                    float distSqr = dist.sqrMagnitude;
                    if ( distSqr < 10.0f )
                    {
                        m_states.QueueState("Play");
                        bQueued = true;
                        // The next play interval is drawn only when play actually starts. If no
                        // toy is near enough, the timer stays expired and play is retried every
                        // idle frame.
                        m_playTimer = m_timeBetweenPlay.GetRandom();
                    }
                }
            }

            if ( bQueued == false )
            {
                if ( UpdateTargetPositionAI() == false )
                {

                    // pick something new to go to
                    if ( m_states.GetStateTime() > m_idleTime )
                    {
                        // roll new wait time
                        m_idleTime.Randomise();

                        WalkToAI( m_actionPoints[Random.Range(0,m_actionPoints.Count)] );
                    }
                }

                // start moving?
                if ( m_moving == true )
                {
                    // Movement may have been started by WalkTo or WalkToAI. Idle hands over to
                    // Walk once Update has seen a non-zero distance.
                    m_states.QueueState( "Walk" );
                }  
            }  
        } 
        else if ( stateName == "Walk" )
        {
            // A walk without a target point, such as a player WalkTo, is replaced by a need-driven
            // walk whenever one applies.
            if ( m_currentActionPoint < 0 )
            {
                UpdateTargetPositionAI();
            }


            // stop moving?
            if ( m_moving == false )
            {
                // Update clears m_moving on arrival, which returns the machine to Idle. That is
                // where the distance checks can queue the action.
                m_states.QueueState( "Idle" );
            }
        }
    }
    
    private ActionPoint FindClosestActionPoint( bool consumableOnly )
    {
        ActionPoint closest = null;
        // The search works on squared distances, so only points within about 1000 units (the
        // square root of the sentinel) can be chosen. With consumableOnly false, every point
        // qualifies.
        float closestDist = 999999.0f;

        foreach ( ActionPoint point in m_actionPoints )
        {
            if ( point.m_consumable == true || consumableOnly == false )
            {
                float distNow = (GetPointPos(point) - (Vector2)transform.position).sqrMagnitude;
                if ( distNow < closestDist )
                {
                    closestDist = distNow;
                    closest = point;
                }
            }
        }

        return closest;
    }

        private ActionPoint FindClosestActionPoint( eObjectType type )
        {
            ActionPoint closest = null;
            float closestDist = 999999.0f;

            foreach ( ActionPoint point in m_actionPoints )
            {
                if ( point.m_type == type )
                {
                    // Matches a single type. Ties keep the earlier point in the list, because only
                    // a strictly smaller distance replaces the current best.
                    float distNow = (GetPointPos(point) - (Vector2)transform.position).sqrMagnitude;
                    if ( distNow < closestDist )
                    {
                        closestDist = distNow;
                        closest = point;
                    }
                }
            }

            return closest;
        }

        private ActionPoint FindClosestActionPoint( eObjectType[] types )
        {
            ActionPoint closest = null;
            float closestDist = 999999.0f;

            foreach ( ActionPoint point in m_actionPoints )
            {
                foreach ( eObjectType type in types )
                {
                    if ( point.m_type == type )
                    {
                        float distNow = (GetPointPos(point) - (Vector2)transform.position).sqrMagnitude;
                        if ( distNow < closestDist )
                        {
                            closestDist = distNow;
                            closest = point;
                        }
                        // Once a type matches, the remaining types are skipped for this point, so
                        // it is measured once.
                        break; // only allow an object to be one type, exit inner loop to move to next point
                    }
                }   
            }
                
            return closest;
        }

    void UpdateAI()
    {
        // Hunger rises at m_hungerChangeConstant per second. At the default 0.1, it goes from 0 to
        // the critical 0.99 in 9.9 s.
        m_hunger += m_hungerChangeConstant * Time.deltaTime;

        // health modifiers
        if ( m_hunger >= CriticalHunger )
        {
            // Starving drains health at m_healthRateStarving per second. At -0.05, full health
            // lasts 20 s.
            m_health += Time.deltaTime * m_healthRateStarving;
            m_health = Mathf.Clamp01( m_health );

            // While starving, a health-down effect appears at most once per second.
            m_spawnHungerHealthDownEffectTimer -= Time.deltaTime;

            if ( m_spawnHungerHealthDownEffectTimer <= 0 )
            {
                SpawnEffect( m_HealthDownEffect );
                m_spawnHungerHealthDownEffectTimer = 1f;
            }
        }
        else
        {
            // Resetting the timer to 0 makes the effect appear on the first frame of the next
            // starvation spell.
            m_spawnHungerHealthDownEffectTimer = 0;
        }

        m_tiredness += m_tiredChangeConstant * Time.deltaTime;

        m_bowels += m_bowelsChangeConstant  * Time.deltaTime;

        // All six stats are clamped here into 0 to 1. The Anim*, Scold and Add* methods can push
        // them out of range between frames.
        m_hunger = Mathf.Clamp01( m_hunger );
        m_tiredness = Mathf.Clamp01( m_tiredness );
        m_bowels = Mathf.Clamp01( m_bowels );
        m_dirtiness = Mathf.Clamp01( m_dirtiness );
        m_happiness = Mathf.Clamp01( m_happiness );
        m_health = Mathf.Clamp01( m_health );
    }

    void OnEnterState( int oldStateId, string oldStateName )
    {
        // Entering Eat or Sleep hides any speech bubble that is showing.
        if ( m_states.GetStateName() == "Eat" || m_states.GetStateName() == "Sleep" )
        {
            m_speechBubble.Hide();
        }
 
    }

    void OnExitState( int newStateId, string newStateName )
    {
        // Leaving Walk pins the target to the current position so Update stops moving.
        if ( m_states.GetStateName() == "Walk" )
        {
            m_targetPosition = transform.position;
            m_moving = false;

            if ( m_currentActionPoint >= 0 && GetCurrentActionPoint() != null )
            {
                // The boy stands on the near side of his target, so this flips the sprite to face
                // the item. The sprite is flipped exactly when the item lies to his left.
                if ( (GetCurrentActionPoint().m_position.x < transform.position.x) != m_sprite.isHFlipped )
                {
                    m_sprite.HFlip();
                }
            }
        }
    }
  
    public void WalkTo( Vector2 pos )
    {
        // Requests are ignored during action states such as Eat or Scold. An accepted request
        // drops the AI target and uses the player walk speed.
        if ( m_states.GetStateName() == "Walk" || m_states.GetStateName() == "Idle" )
        {
            m_currentActionPoint = -1;

            m_walkSpeedCurrent = m_walkSpeed;
            m_targetPosition = pos;
        }
    }

    private Vector2 GetPointPos( ActionPoint point )
    {
        if ( point != null )
        {
            // Returns an approach position 10 units beside the item, on the side nearer the boy.
            // For example, a boy at x = 0 and an item at x = 50 gives a target x of 40. A null
            // point gives the origin.
            Vector2 offset = new Vector2( (transform.position.x < point.m_position.x) ? -10.0f : 10.0f, 0.0f );
            return point.m_position + offset;
        }

        return Vector2.zero;
    }

    private void WalkToAI( Vector2 pos )
    {
            m_currentActionPoint = -1; // clear position
            WalkTo( pos );
            // Set after WalkTo so that AI walks use m_walkSpeedAI instead of m_walkSpeed. The
            // speed is set even if WalkTo ignored the request.
            m_walkSpeedCurrent = m_walkSpeedAI;
     
    }

    private void WalkToAI( ActionPoint point )
    {
        WalkToAI( GetPointPos(point) );
        m_currentActionPoint = -1;
        // The point is found by reference, not by value. If it is not in the list, the index stays
        // -1 and the walk goes ahead with no target point.
        for (int i = 0; i < m_actionPoints.Count; ++i) 
        {
            if ( m_actionPoints[i] == point )
            {
                m_currentActionPoint = i;
                break;
            }
        }

        // Walk is queued even if the boy is already walking. WalkTo only accepts the target while
        // in Walk or Idle.
        m_states.QueueState( "Walk" );
 
    }
    
    // other events
    
    public void Scold()
    {
        // Repeat scolds during the Scold state are ignored.
        if ( m_states.GetStateName() != "Scold" )
        {
            Debug.Log("Scolded");
            AddHappiness( -0.05f );
            m_states.SetState("Scold");
            // clear needs so he doesn't interrupt the anim
            m_hunger -= 0.2f;
            m_tiredness -= 0.2f;
            m_bowels -= 0.2f;

            // Scolding also postpones play by a fresh interval.
            m_playTimer = m_timeBetweenPlay.GetRandom();
        }
    }

    void OnMouseDown()
    {
        Debug.Log( "Touching Boy" );

        // Expects a scene object named "Mouse" with a Mouse component. Pressing and releasing on
        // the boy toggles its interacting flag.
        GameObject.Find("Mouse").GetComponent<Mouse>().SetInteracting( true );
    }

    void OnMouseUp()
    {
        Debug.Log( "No Longer Touching Boy" );

        GameObject.Find("Mouse").GetComponent<Mouse>().SetInteracting( false );
    }

    void UpdateStatus()
    {
        // Maps happiness onto the clip lists, with the happiest clips last. For example, 5 walk
        // clips at happiness 0.6 give RoundToInt(4 × 0.6 = 2.4) = 2. Each list needs at least one
        // clip.
        m_states.GetStates()[m_states.GetStateId("Walk")].m_animation =  m_walkAnims[ Mathf.RoundToInt( (m_walkAnims.Count - 1) * Mathf.Clamp01( m_happiness )) ];
        m_states.GetStates()[m_states.GetStateId("Idle")].m_animation =  m_idleAnims[ Mathf.RoundToInt( (m_idleAnims.Count - 1) * Mathf.Clamp01( m_happiness )) ];
    }

    void AddHappiness( float value )
    {
        // Happiness is not clamped here. UpdateAI clamps it later. A positive change spawns the
        // happy-up effect and a negative one the happy-down effect, while zero spawns neither.
        m_happiness += value;
        if ( value > 0.0f )
        {
            SpawnEffect( m_HappyUpEffect );
        }
        else if ( value < 0.0f )
        {
            SpawnEffect( m_HappyDownEffect );
        }
    }

    void AddHealth( float value )
    {
        // Same pattern as AddHappiness for health, with the health effects.
        m_health += value;
        if ( value > 0.0f )
        {
            SpawnEffect( m_HealthUpEffect );
        }
        else if ( value < 0.0f )
        {
            SpawnEffect( m_HealthDownEffect );
        }
    }

    void UpdateBoySpeech()
    {

        // The timer keeps falling outside Idle. The boy then speaks on his first idle frame once
        // it has run out.
        m_speechTimer -= Time.deltaTime;


        if ( m_speechTimer <= 0.0f && m_states.GetStateName() == "Idle" )
        {


            string textLine = string.Empty;
            // Low health (below 0.5) takes priority. Otherwise happiness chooses between the low
            // and high happiness lines.
            if ( GetHealth() < 0.5 )
            {
               textLine = GetLowHealthString();
            }
            else if ( GetHappiness() < 0.5 )
            {
                textLine = GetLowHappinessString();
            }
            else if ( GetHappiness() >= 0.5 )
            {
                textLine = GetHighHappinessString();
            }
            else if ( GetHealth() >= 0.5 )
            {
                textLine = GetHighHealthString();
            }


            // The timer is reset only when text is shown, and then to m_speechDelaySeconds. The
            // first line waits m_speechDelayInitialSeconds.
            if ( textLine.Length > 0 )
            {
                m_speechBubble.ShowText( textLine );
                m_speechTimer = m_speechDelaySeconds;
            }

        }
    }

    string GetLowHealthString()
    {
        string[] textlines = { "Doctor said my blood\n is poison.",
        "My feet are swelling,\n guess it's crutches for me.",
        "I've got so much homework,\n and not enough bone marrow.",
        "Two toes is enough to be\n a sport star right?",
        "I can't dunk yet, but I\n do have a club foot!",
        "I don't like this new house.\n Too much asbestos.",
        "I feel sick.",
        "I'm gonna hurl.",
        "My poor withered body...\n I am soon to die.",
        "There goes another kidney.",
        "I am riddles with sores.",
        "If only someone could cheer me up!",
        "I just need a friend",
        "Who will point out nearby objects?",
        "I can't even skim a stone!",
        "Would anybody want to bond with me?",
        "Will someone be my friend?",
        "Would someone point out a lollipop?",
        "This bubble has lead me astray!",
        "I should never have trusted\n this bubble for dietary advice!",
        "I'm just a regular boy" };

       // The int overload excludes the maximum, so any line in the array can be picked, never one
       // past the end.
       return textlines[UnityEngine.Random.Range(0,textlines.Length)];
    }

    string GetLowHappinessString()
    {
        string[] textlines = { "My dad's okay I guess,\n but he gets a bit stabby.",
        "Why are there so many\n murders in this street?",
        "Brother Billy got crushed by\n a forklift. I feel glum!",
        "My uncle was mauled by\n a bear. What a crummy day.",
        "If mum goes to jail again\n it'll be a real bummer!",
        "My cat died... so \n she can play with\n little Billy now!",
        "I dropped my lollipop, and\n then I remembered I'm adopted!",
        "This is a harrowing life.",
        "If only there was a dog\n to make me feel love...",
        "If only someone could cheer me up!",
        "I just need a friend",
        "Who will point out nearby objects?",
        "I can't even skim a stone!",
        "Would anybody want to bond with me?",
        "Will someone be my friend?",
        "Would someone point out a lollipop?",
        "On top of it all now I'm\n being haunted by a bubble!",
        "I'm just a regular boy"};

        return textlines[UnityEngine.Random.Range(0,textlines.Length)];
    }

    string GetHighHealthString()
    {
        string[] textlines = { "I feel fit as a fiddle,\n maybe my thumbs will grow back!",
        "This new tooth feels\n like a keeper!",
        "I'm getting movement\n in my face again!",
        "Oh boy, look how much\n skin is staying on! Am I cured?",
        "Feelin' fine!",
        "I'm so fit, soon I'll\n be strong enough to turn that\n doorhandle and escape!",
        "My heart feels much\n less murmurey!",
        "With my legs healing\n up so well, I might\n try skipping again!",
        "Sure am glad I've got this bubble telling me what to do!",
        "I'm on the verge of feeling love!",
        "Maybe video games CAN be high art!",
        "So many strong emotions!  What genius created this?",
        "I'm just a regular boy"};

        return textlines[UnityEngine.Random.Range(0,textlines.Length)];
    }

    string GetHighHappinessString()
    {
        string[] textlines = { "Who needs cartilage when\n you're this damn happy?",
        "I feel so happy,\n I'd dance if I didn't\n fear Hell so bad!",
        "...your boooody is\n a wonderlaaaaaand...!",
        "Wait til my case worker\n sees how cheerful I am!",
        "Seeing the world\n outside this basement?\n That's for sad people,\n not me!",
        "This suspicious\n bubble has really\n livened up my day!",
        "Sure am glad I've got this bubble telling me what to do!",
        "I'm on the verge of feeling love!",
        "Maybe video games CAN be high art!",
        "So many strong emotions!  What genius created this?",
        "I'm just a regular boy"};
        
        return textlines[UnityEngine.Random.Range(0,textlines.Length)];
    } 

    [System.Serializable]
    private class BoyActionAnim
    {
        public eAction m_action;
        public exSpriteAnimClip m_animation;
    };

    // public enums through editor
    [System.Serializable]  public class ActionPoint
     {
        /// <summary>
        /// The item's own position. AI walks go to the offset approach position from GetPointPos,
        /// never to this point directly.
        /// </summary>
        public Vector2 m_position;
        public bool m_consumable;
        public eObjectType m_type;
        /// <summary>
        /// The item's GameObject. Checks on it detect items that have been destroyed but whose
        /// points are still in the list.
        /// </summary>
        public GameObject m_object;
    };
   
    [SerializeField] private float m_walkSpeed = 30.0f;
    [SerializeField] private float m_walkSpeedAI = 25.0f;

    [SerializeField] private MinMaxRange m_idleTime = new MinMaxRange(1.0f,3.0f);
    private Vector2 m_targetPosition = Vector2.zero;
    private exSprite m_sprite = null;
    private AnimStateMachine m_states = null;  
    private bool m_moving = false;
    /// <summary>
    /// Serialized, so fixed points such as beds can be added in the inspector. Items spawned at
    /// runtime are appended. Entries are removed only when eaten, which shifts later indices.
    /// </summary>
    [SerializeField] private List<ActionPoint> m_actionPoints = new List<ActionPoint>();
    private Speechbubble m_speechBubble = null;
    private float m_speechTimer = 0.0f;

    [SerializeField] private MinMaxRange m_timeBetweenPlay = new MinMaxRange(10.0f);
    private float m_playTimer = 0.0f;

    private float m_hunger = 0.0f;
    private float m_tiredness = 0.0f;
    private float m_bowels = 0.0f;
    private float m_dirtiness = 0.0f;
    private float m_happiness = 0.0f;
    private float m_health = 0.0f;
    private float m_spawnHungerHealthDownEffectTimer = 0.0f;

    [SerializeField] private float m_healthInitial = 0.75f;
    [SerializeField] private float m_happinessInitial = 0.25f;

    [SerializeField] private float m_hungerChangeConstant = 0.1f;
    [SerializeField] private float m_hungerChangeOnEatFood = -0.5f;
    [SerializeField] private float m_hungerChangeOnEatRubbish = -0.2f;

    [SerializeField] private float m_tiredChangeConstant = 0.05f;
    [SerializeField] private float m_tirednessChangeOnSleepBed = -1.0f;
    [SerializeField] private float m_tirednessChangeOnSleepFloor = -0.75f;
    [SerializeField] private float m_tirednessChangeOnPlay = 0.0f;

    [SerializeField] private float m_bowelsChangeConstant = 0.05f;
    [SerializeField] private float m_bowelsChangeOnEat = 0.2f;
    [SerializeField] private float m_bowelsChangeOnPoo = -1.0f;
    [SerializeField] private float m_bowelsChangeOnWee = -0.5f;

    [SerializeField] private float m_happinessChangeOnPlayToy = 0.25f;
    [SerializeField] private float m_happinessChangeOnPlayDirty = 0.25f;
    [SerializeField] private float m_happinessChangeOnPlayNothing = 0.1f;

    [SerializeField] private float m_happinessChangeOnEatHealthy = -0.05f;
    [SerializeField] private float m_happinessChangeOnEatUnhealthy = 0.2f;
    [SerializeField] private float m_happinessChangeOnEatDirty = -0.05f;

    [SerializeField] private float m_happinessChangeOnVomit = -0.05f;
    [SerializeField] private float m_happinessChangeOnSleepBed = 0.5f;
    [SerializeField] private float m_happinessChangeOnSleepFloor = -0.05f;


    [SerializeField] private float m_healthRateStarving = -0.05f;
    [SerializeField] private float m_healthChangeOnEatHealthy = 0.1f;
    [SerializeField] private float m_healthChangeOnEatUnhealthy = -0.05f;
    [SerializeField] private float m_healthChangeOnEatDirty = -0.1f;
    [SerializeField] private float m_healthChangeOnPlayDirty = -0.1f;
    [SerializeField] private float m_healthChangeOnSleepBed = 0.2f;
    [SerializeField] private float m_healthChangeOnSleepFloor = -0.05f;

    [SerializeField] private float m_distFromBedToGotoBed = 100.0f;


    [SerializeField] private float m_speechDelaySeconds = 10.0f;
    [SerializeField] private float m_speechDelayInitialSeconds = 5.0f;

    [SerializeField] private List<exSpriteAnimClip> m_walkAnims = new List<exSpriteAnimClip>();
    [SerializeField] private List<exSpriteAnimClip> m_idleAnims = new List<exSpriteAnimClip>();

    [SerializeField] private Rect m_itemsSpawnArea = new Rect( -100.0f, -50.0f, 200.0f, 75.0f );
    [SerializeField] private MinMaxRange m_itemSpawnTime = new MinMaxRange( 10.0f, 20.0f );
    [SerializeField] private int m_itemsMax = 15;
    [SerializeField] private int m_itemMinDist = 15;


 


    [SerializeField] private List<GameObject> m_foodsHealthy = new List<GameObject>();
    [SerializeField] private List<GameObject> m_foodsUnhealthy = new List<GameObject>();
    [SerializeField] private List<GameObject> m_dirtyStuff = new List<GameObject>();
    [SerializeField] private List<GameObject> m_toys = new List<GameObject>();
    private float m_walkSpeedCurrent = 30.0f;

    [SerializeField] private AudioCue m_music;

    private float m_itemSpawnTimer = 5.0f;

    [SerializeField] private GameObject m_HealthUpEffect;
    [SerializeField] private GameObject m_HealthDownEffect;
    [SerializeField] private GameObject m_HappyUpEffect;
    [SerializeField] private GameObject m_HappyDownEffect;
    [SerializeField] private GameObject m_SpawnItemEffect;
    
    /// <summary>
    /// Index into m_actionPoints of the point the boy is walking to or acting on, or -1 for none.
    /// </summary>
    private int m_currentActionPoint = -1;
    private float m_vomitTimer = 0.0f;
    private float m_randomVomitTimerMax = 5.0f;
    
    /// <summary>
    /// Seconds an end-game condition must last before the PostGame level loads. Cancelling the
    /// countdown restores the full value.
    /// </summary>
    public float m_endGameGracePeriod = 15.0f;
    private bool m_finalCountDown = false;
    private float m_countDownTimer = 0.0f;
}
