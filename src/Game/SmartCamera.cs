/*
 * Decides where the game camera should aim and eases the camera toward that point with a damped
 * spring. Each late update ticks its timers, prunes the per-type tracked-object lists, ends
 * expired kill-cam overrides and queued removals, and re-filters the party every 1.25 s. It then
 * builds a focus from the party's bounds, widens it with enemies, barks, points of interest and
 * scripted objects, adds mouse or walk look-ahead, and projects the result with GetHitPoint into a
 * cached position. Callers ask ShouldUseSmartCameraFocusLocation whether to use it, then call
 * GetCameraFocusLocation to step the camera. Party, level, combat and combat-event subscriptions
 * rebuild the lists or start kill-cam overrides that briefly take over focus, zoom and time scale.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using Onyx;
using Game.UI;
using Game.GameData;

namespace Game
{
    /// <summary>
    /// Singleton component. Its shared state is the tracked-object dictionary, the filtered party
    /// list and a set of countdown timers. Event handlers and public calls write that state;
    /// OnyxLateUpdate and GetCameraFocusLocation read it.
    /// </summary>
    public class SmartCamera : SingletonBehavior<SmartCamera>
    {
        /// <summary>
        /// Fired by StartFollow, CancelFollow and OnPartyMoveCommand, and only when the follow flag
        /// actually changes value. Repeated StartFollow calls therefore raise it once.
        /// </summary>
        public OnyxEvent<bool> OnFollowActiveChanged = new OnyxEvent<bool>();

        /// <summary>
        /// Static, so the flag is shared by every instance. When true, each late update rebuilds
        /// the debug text through DrawCameraDebug.
        /// </summary>
        public static bool DrawDebug = false;

        /// <summary>
        /// ShouldUseSmartCameraFocusLocation checks this right after the loading, cutscene and
        /// pausing-window checks. ForceEnabled returns true before the kill-cam, follow flag,
        /// combat and pan-timer checks are reached.
        /// </summary>
        public enum TrackingState
        {
            ForceEnabled,   // will follow the main hero no matter what
            ForceDisabled,  // Camera Spring system will never be active
            UsingSmartSettings
        }

        /// <summary>
        /// Each value below Count keys one list in m_trackedObjects. Loops run from 0 to Count and
        /// cast int to this enum, so the values must stay contiguous from zero and Count must stay
        /// last.
        /// </summary>
        public enum TrackingTargetType
        {
            SelectedPartyMember,
            ActivePartyMember,

            Enemy,

            // Special tracking
            Mouse,
            Projectile,

            // Smart Objects
            NPCBark,
            PointOfInterest,
            ScriptedObject,
            Count
        } 

        /// <summary>
        /// Set by DetermineCameraTrackingStyle. Combat switches the party source from selected to
        /// active members and turns off bark, point-of-interest, scripted-object and walk
        /// look-ahead focus.
        /// </summary>
        public enum CameraTrackingStyle
        {
            Normal,
            Combat
        }

        /// <summary>
        /// Kill-cam triggers. HandleCombatEvent and OnPartyMemberPermanentDeath map script events
        /// to these, and HandleOverrideTrackingEvent applies a separate cooldown and frequency
        /// option to each one.
        /// </summary>
        public enum CombatTrackingEvent
        {
            HostileDeath,
            HostileGibbed,
            FriendlyKnockedDown,
            FriendlyPermanentDeath
        }

        /// <summary>
        /// Changed only through SetCameraTrackingState.
        /// </summary>
        private TrackingState m_cameraTrackingState = TrackingState.UsingSmartSettings;

        /// <summary>
        /// InitializeDefaultValues gives each type one empty list, so indexing by any type later
        /// never misses a key. OnyxDisable empties the lists but keeps the keys.
        /// </summary>
        private Dictionary<TrackingTargetType, List<GameObject>> m_trackedObjects = DictionaryHelper.CreateWithEnumKey<TrackingTargetType, List<GameObject>>();
        /// <summary>
        /// Subset of the selected members (normal style) or active members (combat style), with
        /// distant outliers removed. FilterPartyMembersToTrack rebuilds it, and
        /// GetFocusWorldLocation uses it for the party bounds.
        /// </summary>
        private List<GameObject> m_filteredPartyTrackingList = new List<GameObject>();

        /// <summary>
        /// Three parallel lists that describe one queued delayed removal per index: the object's
        /// GetHashCode, its target type and the seconds left. Every add or remove must touch all
        /// three at the same index, or they fall out of step.
        /// </summary>
        private List<int> m_delayedRemoveObjectHashes = new List<int>();
        private List<TrackingTargetType> m_delayedRemoveObjectTypes = new List<TrackingTargetType>();
        private List<float> m_delayedRemoveObjectTimers = new List<float>();
        

        /// <summary>
        /// Both flags are read in ShouldUseSmartCameraFocusLocation, one for each tracking style.
        /// Turning a flag off makes that method return false whenever its style is active.
        /// </summary>
        [Header( "Global Settings" )]
        public bool AllowTrackingDuringCombat = false;
        public bool AllowTrackingOutOfCombat = true;

        /// <summary>
        /// Divides the squared spring tune to give the spring constant. A tune of 10 with this
        /// factor of 4 gives 100 / 4 = 25.
        /// </summary>
        public float SpringDampFactor = 4.0f;

        /// <summary>
        /// Compared, squared, with the distance between the filtered bounds centre and the
        /// reference member in FilterPartyMembersToTrack.
        /// </summary>
        public float MaxDistanceFromPartyLeaderBeforeDropping = 64f;

        [HideInInspector]
        public bool AutoTrackProjectiles = false; // Deprecated and never implemented

        /// <summary>
        /// Applied only while the look-ahead control is held. Holding it also clears the pan
        /// suppression timer and keeps the strong spring active.
        /// </summary>
        [Header( "Mouse Look Ahead - Hold Z" )]
        public bool ApplyMouseLookAhead = false;
        /// <summary>
        /// Weight of the cursor in a weighted average: (focus + cursor * h) / (1 + h). With h =
        /// 0.65, a focus at x = 0 and the cursor at x = 10, the result is 6.5 / 1.65, about 3.94.
        /// </summary>
        [Range( 0.0f, 1.0f )]
        public float MouseHedgePercentage = 0.65f;
        /// <summary>
        /// Caps the walk look-ahead offset, which is min(distance to the move target / 2, this
        /// value). A move command 14 units away gives min(7, 5) = 5.
        /// </summary>
        public float MaxMovementLookAhead = 5f;
        /// <summary>
        /// OnPartyMoveCommand sets the look-ahead window to this value. The window counts down only
        /// while no selected member is moving.
        /// </summary>
        public float TimeToAllowMovementLookAheadAfterNoMovement = 3f;

        /// <summary>
        /// Adds the stored movement direction to the focus while the look-ahead window is open,
        /// outside combat, and only when mouse look-ahead is not in use.
        /// </summary>
        [Header( "Party Look Ahead" )]
        public bool ApplyPartyWalkLookAhead = false;

        /// <summary>
        /// Only the bark closest to the party centre counts, and only when it is within
        /// MaxDistanceToTrackBarks on the 2D squared distance.
        /// </summary>
        [Header( "NPC Barks" )]
        public bool ApplyNPCBarkFocus = false;
        public float MaxDistanceToTrackBarks = 15f;
        /// <summary>
        /// Fraction of the way from the party centre to the bark that is added to the bounds. With
        /// 0.33 and a bark 9 units away, a point about 3 units out is encapsulated.
        /// </summary>
        [Range( 0.0f, 1.0f )]
        public float BarkHedgePercentage = 0.33f;

        /// <summary>
        /// Works like the bark focus: the nearest point of interest within range pulls the bounds
        /// by the hedge fraction, and only outside combat.
        /// </summary>
        [Header( "Points of Interest" )]
        public bool ApplyPointOfInterestFocus = false;
        public float MaxDistanceToTrackPOIs = 15f;
        /// <summary>
        /// Fraction of the way from the party centre to the point of interest that is added to the
        /// bounds.
        /// </summary>
        [Range( 0.0f, 1.0f )]
        public float POIHedgePercentage = 0.33f;

        /// <summary>
        /// Every scripted object in its list is lerped toward by the hedge fraction, with no
        /// distance limit. AddAdditionalGameObjectToFollow clears this list before adding, so it
        /// holds one object after each such call.
        /// </summary>
        [Header( "Designer Scripted Focus" )]
        public bool ApplyScriptedObjectFocus = false;
        public float ScriptedObjectHedgePercentage = 0.33f;

        /// <summary>
        /// When true, the cached focus moves toward each new target by Clamp01(deltaTime *
        /// strength). At 60 fps with strength 10 that closes about 17% of the gap per frame; when
        /// false, the focus snaps to the target.
        /// </summary>
        [HideInInspector]
        public bool LerpFocusPosition = false;
        [HideInInspector]
        public float CurrentFocusLerpStrengh = 10f;

        [Header( "Combat" )]
        public bool ApplyEnemyFocus = false;
        /// <summary>
        /// Measured by EnemyInViewToTrack from the last party bounds with Bounds.SqrDistance. That
        /// distance is zero for an enemy inside the box.
        /// </summary>
        public float MaxDistanceToTrackEnemies = 15f;


        /// <summary>
        /// Follow toggles. Moving with refocus enabled cuts any pan suppression down to 0.1 s, a
        /// pan can cancel follow, and a move command can turn follow back on.
        /// </summary>
        [Header( "Follow On / Off Toggles" )]
        [Space( 10 )]
        public bool RefocusOnMovementSelection = true;
        /// <summary>
        /// When true, OnCameraPan calls CancelFollow. The pan suppression timer is set either way.
        /// </summary>
        public bool DisableFollowOnCameraPan = true;
        /// <summary>
        /// When true, OnPartyMoveCommand turns follow back on if it was off.
        /// </summary>
        public bool EnableFollowOnPartyMoveCommand = true;

        /// <summary>
        /// Static, so the follow flag is shared by every instance of the class rather than held per
        /// component.
        /// </summary>
        [Space( 10 )]
        [SerializeField]
        static bool m_followActive = false;
        /// <summary>
        /// Seconds during which tracking is suppressed. It counts down with scaled Time.deltaTime,
        /// so it does not advance while the time scale is zero. Pans, point focus and level load
        /// set it; StartFollow and holding the look-ahead control clear it.
        /// </summary>
        float m_preventTrackingTimer = 0f;
        /// <summary>
        /// Length of the tracking suppression that pans, point focus and level load start.
        /// </summary>
        [Header( "Timers" )]
        public float PanDisableTime = 5f;

        /// <summary>
        /// While above zero, SpringTune uses MovementSpringTune instead of NoMovementSpringTune. It
        /// decays only while no selected member is moving.
        /// </summary>
        float m_timeToUseStrongSpring = 0f;
        public float TimeToAllowStrongSpringMovementAfterNoMovement = 3f;

        /// <summary>
        /// Per-axis spring stiffness for GetCameraFocusLocation. Larger values pull the camera to
        /// the focus faster and also damp its velocity harder.
        /// </summary>
        [Header( "Springs" )]
        public Vector3 MovementSpringTune = new Vector3( 10, 10, 10 );
        public Vector3 NoMovementSpringTune = new Vector3( 5, 5, 5 );
        /// <summary>
        /// The order of checks decides the result. Mouse look-ahead wins and doubles the movement
        /// tune, for example (10,10,10) becomes (20,20,20). Next comes an active strong-spring
        /// timer; otherwise the softer no-movement tune is used.
        /// </summary>
        public Vector3 SpringTune   // if the Camera CAN track
        {
            get
            {
                if( m_mouseBiasBeingTracked )
                    return MovementSpringTune * 2.0f;

                if( m_timeToUseStrongSpring > 0f )
                    return MovementSpringTune;

                return NoMovementSpringTune;
            }
        }

        /// <summary>
        /// Spring velocity that persists between GetCameraFocusLocation calls. It is integrated
        /// each call and never reset here.
        /// </summary>
        Vector3 m_smoothTrackingVelocity;
        public bool IsFollowActive { get { return m_followActive; } }   // if the camera is in a state that it WANTS to be active ( EVEN in combat ), but that may not be initiating actual tracking

        /// <summary>
        /// Distance from the selected members' bounds to the mouse at the last move command. It is
        /// zero when the click falls inside those bounds.
        /// </summary>
        float m_lastMovementCommandDistanceDistanceFromParty = 0f;
        /// <summary>
        /// Unit vector from the selected bounds centre to the mouse at the last move command.
        /// </summary>
        Vector3 m_movementLookAheadDirection = Vector3.zero;
        float m_timeToAllowMovementLookAhead = 0f;

        /// <summary>
        /// Vector3.zero is treated as "not yet computed", and GetCameraFocusLocation recomputes the
        /// focus when it sees exactly zero.
        /// </summary>
        Vector3 m_currentFocusPosition = Vector3.zero;

        CameraTrackingStyle m_cameraTrackingStyle = CameraTrackingStyle.Normal;

        /// <summary>
        /// Written by GetFocusWorldLocation. It is read on the next late update and by SpringTune,
        /// so strong-spring behaviour follows the previous focus computation.
        /// </summary>
        bool m_mouseBiasBeingTracked = false;
        /// <summary>
        /// OnCameraPan sets it only in combat style. OnCombatStateChanged clears it, and so does
        /// DetermineCameraTrackingStyle whenever the style is not combat.
        /// </summary>
        bool m_disableFollowDueToUserCombatCameraAction = false;    // Set to true when LMB pressed with Camera has focus in combat. Resets at end of combat

        /// <summary>
        /// Fallback centre used when the filtered party list is empty, so the focus holds its last
        /// position instead of dropping to the world origin.
        /// </summary>
        Vector3 m_lastTrackedPartyPosition;
        /// <summary>
        /// Bounds of the filtered party from the last focus computation. EnemyInViewToTrack
        /// measures enemy range from it.
        /// </summary>
        Bounds m_lastTrackedPartyBounds;

        /// <summary>
        /// String-table IDs. One entry is picked with Random.Range(0, Length), whose upper bound is
        /// exclusive, so each of the three entries can be chosen.
        /// </summary>
        private int[] KillCamEnemyKilledStringIDs = new int[] { 5110, 5109, 5108 };
        private int[] KillCamEnemyGibbedStringIDs = new int[] { 5107, 5106, 5105 };
        private int[] KillCamEncounterCompleteStringIDs = new int[] { 5101, 5100, 5099 };

        /// <summary>
        /// Must run before any dictionary lookup, because the lookups elsewhere assume every type
        /// key exists.
        /// </summary>
        protected override void InitializeDefaultValues()
        {
            base.InitializeDefaultValues();

            // initialize target type dictionary
            for( int i = 0; i < (int)TrackingTargetType.Count; ++i )
            {
                m_trackedObjects.Add( (TrackingTargetType)i, new List<GameObject>() );
            }
        }
        /// <summary>
        /// Adds nothing beyond the base class.
        /// </summary>
        protected override void OnyxAwake()
        {
            base.OnyxAwake();
        }
        
        /// <summary>
        /// Subscribes to level, combat, party and world-map events. The combat-event hook is
        /// attached only if CombatEventManager exists at enable time. The final call builds the
        /// tracked lists immediately instead of waiting for the first selection event.
        /// </summary>
        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            GameState.OnLevelLoaded.Subscribe( OnLevelLoaded );
            GameState.OnCombatStart.Subscribe( OnCombatStateChanged );
            GameState.OnCombatEnd.Subscribe( OnCombatStateChanged );

            PartyManager.OnAnySelectionChanged.Subscribe( OnPartySelectionChanged );
            PartyManager.OnActivePartyMembersChanged.Subscribe( OnActivePartyMembersChanged );
            PartyManager.OnPartyMemberRevived.Subscribe( OnPartyMemberRevived );
            PartyManager.OnPartyMemberPermanentDeath.Subscribe( OnPartyMemberPermanentDeath );
            WorldMapPlayer.OnInstanceFound.Subscribe( OnWorldMapPlayerFound );

            if( CombatEventManager.Instance )
                CombatEventManager.Instance.OnCombatEvent += HandleCombatEvent;

            OnPartySelectionChanged();
        }

        
        /// <summary>
        /// Clears queued removals, empties every tracked list, resets the look-ahead and
        /// suppression timers, ends any kill-cam override and removes the subscriptions made on
        /// enable.
        /// </summary>
        protected override void OnyxDisable()
        {
            base.OnyxDisable();

            GameState.OnLevelLoaded.Unsubscribe( OnLevelLoaded );
            GameState.OnCombatStart.Unsubscribe( OnCombatStateChanged );
            GameState.OnCombatEnd.Unsubscribe( OnCombatStateChanged );

            // remove any potential stale objects
            m_delayedRemoveObjectHashes.Clear();
            m_delayedRemoveObjectTimers.Clear();
            m_delayedRemoveObjectTypes.Clear();

            // Keys stay in the dictionary; only the contents are emptied, so lookups after
            // re-enable still succeed.
            for( int i = 0; i < (int)TrackingTargetType.Count; ++i )
            {
                m_trackedObjects[(TrackingTargetType)i].Clear();
            }

            m_timeToAllowMovementLookAhead = 0f;
            m_preventTrackingTimer = 0f;

            if( CombatEventManager.Instance )
                CombatEventManager.Instance.OnCombatEvent -= HandleCombatEvent;

            // Restores the time override and zoom if the component is disabled while a kill-cam
            // override is running.
            RevertOverrideGameObjectTracking();

            // unsubscribe from party events
            PartyManager.OnAnySelectionChanged.Unsubscribe( OnPartySelectionChanged );
            PartyManager.OnActivePartyMembersChanged.Unsubscribe( OnActivePartyMembersChanged );
            PartyManager.OnAnySelectionChanged.Unsubscribe( OnPartySelectionChanged );
            PartyManager.OnActivePartyMembersChanged.Unsubscribe( OnActivePartyMembersChanged );
            PartyManager.OnPartyMemberRevived.Unsubscribe( OnPartyMemberRevived );
            PartyManager.OnPartyMemberPermanentDeath.Unsubscribe( OnPartyMemberPermanentDeath );

            // unsubscribe from change map state events
            WorldMapPlayer.OnInstanceFound.Unsubscribe( OnWorldMapPlayerFound );
        }

        /// <summary>
        /// True while a kill-cam override is active. HandleOverrideFocus refuses a second override
        /// until RevertOverrideGameObjectTracking clears this flag.
        /// </summary>
        [Header( "Kill Cam" )]
        bool m_killCamTrackingOverrideObject = false;
        [Space( 10 )]
        [SerializeField]
        float m_killCamOverrideDurationToUse = 4f;    // override for CameraOverrideTime
        /// <summary>
        /// All five remaining-cooldown timers are decremented by unscaled time and floored at zero.
        /// Each is reset from its matching cooldown property after an override succeeds.
        /// </summary>
        float m_killCamGlobalCooldownRemaining = 0f;  // throttling of Killcam, 0.0 to disable global throttling (hostile + friendly)
        float m_killCamHostileGibbedCooldownRemaining = 0f;  // throttling of Killcam, 0.0 to disable hostile throttling
        float m_killCamHostileDeathCooldownRemaining = 0f;  // throttling of Killcam, 0.0 to disable hostile throttling
        float m_killCamFriendlyKnockdownCooldownRemaining = 0f;  // throttling of Killcam, -1.0 to disable purely-friendly throttling
        float m_killCamFriendlyPermanentDeathCooldownRemaining = 0f;  // throttling of Killcam, -1.0 to disable purely-friendly throttling
        /// <summary>
        /// Seconds of override left. The override ends when this reaches zero or the player pauses.
        /// </summary>
        float m_killCamTimeToTrackOverrideObject = 3f;
        /// <summary>
        /// Vector3.zero means no override. GetFocusWorldLocation returns this value whenever it is
        /// non-zero, so an event at exactly the world origin would not redirect the focus.
        /// </summary>
        Vector3 m_killCamOverridePositionToTrack = Vector3.zero;
        /// <summary>
        /// Zoom level set when an override starts. The zoom captured before it is restored on
        /// revert.
        /// </summary>
        [SerializeField]
        float m_killCamOverrideZoomToUse = 0.7f;
        float m_killCamZoomPriorToOverrideZoom = 1.0f;
        /// <summary>
        /// Written to TimeController.OverrideTime when an override starts; revert writes -1.
        /// </summary>
        [SerializeField]
        float m_killCamOverrideTimescaleToUse = 0.25f;
        float m_killCamTimeScalePriorToOverrideUser = 1.0f;

        /// <summary>
        /// The five cooldown properties return constants. A value of 0 leaves nothing to wait for
        /// after firing. A value of -1 makes HandleOverrideTrackingEvent skip the cooldown check
        /// entirely, and a remaining time set to -1 is floored back to 0 on the next late update.
        /// </summary>
        float m_killCamHostileDeathCooldown
        {
            get
            {
                return 0f;
            }
        }
        float m_killCamHostileGibbedCooldown
        {
            get
            {
                return 0f;
            }
        }
        float m_killCamGlobalCooldown
        {
            get
            {
                return 0f;
            }
        }
        float m_killCamFriendlyKnockdownCooldown
        {
            get
            {
                return -1f;
            }
        }
        float m_killCamFriendlyPermanentDeathCooldown
        {
            get
            {
                return -1f;
            }
        }

        /// <summary>
        /// Read from game options on every access, so option changes take effect on the next event.
        /// </summary>
        GameMode.KillCamFrequency m_killCamEnemyDeathTrackingType { get { return GameState.Option.KillCamEnemyKilledFrequency; } }
        GameMode.KillCamFrequency m_killCamPartyKnockdownTrackingType { get { return GameState.Option.KillCamFriendlyKnockedOutFrequency; } }
        GameMode.KillCamFrequency m_killCamPartyPermanentDeathTrackingType { get { return GameState.Option.KillCamFriendlyKilledFrequency; } }
        GameMode.KillCamFrequency m_killCamEnemyGibTrackingType { get { return GameState.Option.KillCamEnemyGibbedFrequency; } }

        /// <summary>
        /// Order matters: timers tick first, then lists are pruned, overrides and queued removals
        /// expire, and the party is re-filtered. Only after that is the focus computed from the
        /// updated state.
        /// </summary>
        protected override void OnyxLateUpdate()
        {
            base.OnyxLateUpdate();

            // update killcam cooldown timers
            m_killCamHostileGibbedCooldownRemaining = Mathf.Max( 0f, m_killCamHostileGibbedCooldownRemaining - TimeController.UnscaledDeltaTime );
            m_killCamHostileDeathCooldownRemaining = Mathf.Max( 0f, m_killCamHostileDeathCooldownRemaining - TimeController.UnscaledDeltaTime );
            m_killCamFriendlyKnockdownCooldownRemaining = Mathf.Max( 0f, m_killCamFriendlyKnockdownCooldownRemaining - TimeController.UnscaledDeltaTime );
            m_killCamFriendlyPermanentDeathCooldownRemaining = Mathf.Max( 0f, m_killCamFriendlyPermanentDeathCooldownRemaining - TimeController.UnscaledDeltaTime );
            m_killCamGlobalCooldownRemaining = Mathf.Max( 0f, m_killCamGlobalCooldownRemaining - TimeController.UnscaledDeltaTime );

            // update no-follow due to mouse-pan timer
            m_preventTrackingTimer = Mathf.Max( 0.0f, m_preventTrackingTimer - Time.deltaTime );

            // Holding look-ahead ends pan suppression at once and resets the strong-spring timer
            // every frame.
            if( GameInput.GetControl( MappedControl.MOUSE_CAMERA_LOOKAHEAD ) )
            {
                m_preventTrackingTimer = 0f;
                m_timeToUseStrongSpring = TimeToAllowStrongSpringMovementAfterNoMovement;
            }

            // Timers decay only while no selected member is moving. They stay at full value during
            // movement and start counting down once everyone stops.
            if( !IsAnyPartyMemberMoving() )
            {
                // Decrement timer
                m_timeToUseStrongSpring = Mathf.Max( 0f, m_timeToUseStrongSpring - Time.deltaTime );
                // Once this reaches zero, walk look-ahead stops contributing to the focus.
                m_timeToAllowMovementLookAhead = Mathf.Max( 0f, m_timeToAllowMovementLookAhead - Time.deltaTime );
            }

            // Uses the bias flag from the previous focus computation and keeps at least 2 s of
            // strong spring after mouse look-ahead.
            if( m_mouseBiasBeingTracked )
                m_timeToUseStrongSpring = Mathf.Max( m_timeToUseStrongSpring, 2f );

            // remove null objects
            for( int i = 0; i < m_trackedObjects.Count; ++i )
            {
                // Casts each index back to the enum, which relies on the keys running from zero to
                // Count - 1. Entries are removed when destroyed or inactive, walking backwards so
                // RemoveAt does not skip the next element.
                List<GameObject> list = m_trackedObjects[(TrackingTargetType)i];

                for( int j = list.Count - 1; j >= 0; --j )
                {
                    // remove null objects
                    if( list[j] == null || !list[j].activeSelf )
                        list.RemoveAt( j );
                }
            }

            // killcam tracking
            if( m_killCamTrackingOverrideObject )
            {
                // Counts down in unscaled time, so the override lasts its full real-time duration
                // even while time is slowed.
                m_killCamTimeToTrackOverrideObject -= TimeController.UnscaledDeltaTime;

                if( m_killCamTimeToTrackOverrideObject <= 0f || TimeController.Instance.IsPlayerPaused )
                {
                    RevertOverrideGameObjectTracking();
                }
            }

            // remove delayed objects
            for( int i = m_delayedRemoveObjectHashes.Count - 1; i >= 0; --i )
            {
                // Queued removals count down in scaled time and are walked backwards so that
                // removing index i keeps lower indices valid in all three lists.
                m_delayedRemoveObjectTimers[i] -= Time.deltaTime;

                if( m_delayedRemoveObjectTimers[i] <= 0.0f )
                {
                    // Removes by hash, so the removal still works if the object reference was
                    // replaced; every entry with a matching hash in that type's list goes.
                    RemoveGameObjectToFollow( m_delayedRemoveObjectHashes[i], m_delayedRemoveObjectTypes[i] );

                    m_delayedRemoveObjectHashes.RemoveAt( i );
                    m_delayedRemoveObjectTimers.RemoveAt( i );
                    m_delayedRemoveObjectTypes.RemoveAt( i );
                }
            }

            // for performance, filtering the party members should not happen every single frame. We use 1.25s because we filter out people that are
            //  too far away based on direction and distance selection, so it will smooth the hybrid method of SINGLE vs SPRING tracking
            m_timeUntilRefilterPartyTracking -= TimeController.UnscaledDeltaTime;
            // Filtering checks distances between members, so it runs at most every 1.25 s of
            // unscaled time. Combat changes and party rebuilds also call it directly.
            if( m_timeUntilRefilterPartyTracking <= 0.0f )
            {
                FilterPartyMembersToTrack();
            }

            // The focus is refreshed every late update; GetCameraFocusLocation only reads this
            // cached value.
            if( LerpFocusPosition )
            {
                Vector3 target = GetHitPoint( GetFocusWorldLocation() );

                m_currentFocusPosition = Vector3.Lerp( m_currentFocusPosition, target, Mathf.Clamp01( GetDeltaTime() * CurrentFocusLerpStrengh ) );
            }
            else
            {
                m_currentFocusPosition = GetHitPoint( GetFocusWorldLocation() );
            }

            if( DrawDebug )
            {
                DrawCameraDebug();
            }
        }

        /// <summary>
        /// Maps script events to kill-cam triggers. Friendly events count only for members
        /// PartyManager reports as Primary or AnimalCompanion, and a friendly death and a friendly
        /// gib are both treated as a permanent death.
        /// </summary>
        public void HandleCombatEvent( ScriptEvent.ScriptEvents evnt, GameObject source )
        {
            switch( evnt )
            {
                case ScriptEvent.ScriptEvents.OnFriendlyDeath:
                case ScriptEvent.ScriptEvents.OnFriendlyGibbed:
                    if( PartyManager.Instance )
                    {
                        PartyMemberData partyData = PartyManager.Instance.GetPartyMemberData( source );
                        if( partyData != null )
                        {
                            if( partyData.MemberType == PartyMemberType.Primary
                                || partyData.MemberType == PartyMemberType.AnimalCompanion)
                            {
                                HandleOverrideTrackingEvent( CombatTrackingEvent.FriendlyPermanentDeath, source );
                            }
                        }
                    }
                    break;

                case ScriptEvent.ScriptEvents.OnFriendlyKnockout:
                    if( PartyManager.Instance )
                    {
                        PartyMemberData partyData = PartyManager.Instance.GetPartyMemberData( source );
                        if( partyData != null )
                        {
                            if( partyData.MemberType == PartyMemberType.Primary
                                || partyData.MemberType == PartyMemberType.AnimalCompanion)
                            {
                                HandleOverrideTrackingEvent( CombatTrackingEvent.FriendlyKnockedDown, source );
                            }
                        }
                    }
                    break;

                case ScriptEvent.ScriptEvents.OnHostileDeath:
                    HandleOverrideTrackingEvent( CombatTrackingEvent.HostileDeath, source );
                    break;

                case ScriptEvent.ScriptEvents.OnHostileGibbed:
                    HandleOverrideTrackingEvent( CombatTrackingEvent.HostileGibbed, source );
                    break;
            }
        }

        /// <summary>
        /// Start following the party automatically
        /// Will not track unless in combat, depending on camera mode and other settings
        /// </summary>
        public void StartFollow()
        {
            // Compared afterwards so OnFollowActiveChanged fires only on a real change.
            bool wasActive = m_followActive;

            m_followActive = true;
            m_preventTrackingTimer = 0f;    // clear out any "temporary overrides" from user
            // Starts the strong spring so the camera catches up quickly after following resumes.
            m_timeToUseStrongSpring = TimeToAllowStrongSpringMovementAfterNoMovement;

            if( wasActive != m_followActive )
                OnFollowActiveChanged.Trigger( m_followActive );
        }

        /// <summary>
        /// Stop following and completely reset 
        /// </summary>
        public void CancelFollow()
        {
            // Only the flag changes; suppression and spring timers are left as they are.
            bool wasActive = m_followActive;

            m_followActive = false;

            if( wasActive != m_followActive )
                OnFollowActiveChanged.Trigger( m_followActive );
        }

        /// <summary>
        /// Takes effect on the next ShouldUseSmartCameraFocusLocation call.
        /// </summary>
        public void SetCameraTrackingState( TrackingState state )
        {
            m_cameraTrackingState = state;
        }

        public bool ShouldUseSmartCameraFocusLocation()
        {
            // Checks run in order of precedence. Loading, cutscenes, pausing windows and
            // ForceDisabled veto everything; ForceEnabled and an active kill-cam override accept
            // next; then follow state, style permissions and the pan timer apply. The method can
            // also rebuild the tracked lists as a side effect.
            if( GameState.IsLoading )
                return false;

            // if @GlobalCutscene is playing or a conversation is running, DONT use the smart camera
            if( GameState.IsCutsceneOrConversationRunning() )
                return false;

            if( UIWindowManager.Instance && UIWindowManager.Instance.AnyWindowPausingGame() )
                return false;

            if( m_cameraTrackingState == TrackingState.ForceDisabled )
                return false;

            if( m_cameraTrackingState == TrackingState.ForceEnabled )
                return true;

            // if there is an override object, camera is tracking something regardless of other criteria
            if( m_killCamTrackingOverrideObject )
                return true;

            if( !m_followActive )
                return false;

            if( m_cameraTrackingStyle == CameraTrackingStyle.Combat )
            {
                if( !AllowTrackingDuringCombat )
                    return false;

                if( m_disableFollowDueToUserCombatCameraAction )
                    return false;

                // An empty list for the current style triggers a rebuild before the method gives
                // up, which recovers from a missed party event.
                if( m_trackedObjects[TrackingTargetType.ActivePartyMember].Count == 0 )
                {
                    AddPartyMembersToTrackedLists();

                    if( m_trackedObjects[TrackingTargetType.ActivePartyMember].Count == 0 )
                        return false;
                }
            }
            else
            {
                if( !AllowTrackingOutOfCombat )
                    return false;

                if( m_trackedObjects[TrackingTargetType.SelectedPartyMember].Count == 0 )
                {
                    AddPartyMembersToTrackedLists();

                    if( m_trackedObjects[TrackingTargetType.SelectedPartyMember].Count == 0 )
                        return false;
                }
            }

            // Even with everything allowed, tracking waits until the pan suppression timer has run
            // out.
            return m_preventTrackingTimer <= 0.0f;
        }

        /// <summary>
        /// Returns false, without touching any state, while an override is running, so callers
        /// start the cooldowns only when it returns true. Otherwise it saves the zoom, stores the
        /// target, applies zoom and time override, extends the strong spring and shows any text for
        /// 2 s.
        /// </summary>
        bool HandleOverrideFocus( Vector3 position, float zoomStrength, float overrideDuration, string displayText, Color defaultTextColor )
        {
            if( m_killCamTrackingOverrideObject )
                return false;

            //store current zoom level + timescale to revert to once tracking override object is done
            m_killCamZoomPriorToOverrideZoom = CameraControl.Instance.SyncSettings.GetZoomLevel();
            // Captures the current time scale at the moment the override starts.
            m_killCamTimeScalePriorToOverrideUser = Time.timeScale;

            m_killCamOverridePositionToTrack = position;
            m_killCamTrackingOverrideObject = true;
            // Unscaled seconds the override will last; OnyxLateUpdate counts it down.
            m_killCamTimeToTrackOverrideObject = overrideDuration;

            //initial zoom level
            CameraControl.Instance.SyncSettings.SetZoomLevel( zoomStrength, false );

            //timescale on focus
            TimeController.Instance.OverrideTime = m_killCamOverrideTimescaleToUse;

            //we want to bypass threshhold for springcam too
            m_timeToUseStrongSpring = Mathf.Max( m_timeToUseStrongSpring, 1.0f );

            // An empty string shows no title text.
            if( !string.IsNullOrEmpty( displayText ) )
                UIHudTitleText.Instance.ShowText( displayText, string.Empty, 2.0f, 0.0f, defaultTextColor );

            return true;
        }

        /// <summary>
        /// A null object is ignored, duplicates are not added twice, and a ScriptedObject addition
        /// replaces any previous scripted target. Any pending delayed removal of the same object
        /// under the same type is cancelled, so re-adding restores tracking.
        /// </summary>
        public void AddAdditionalGameObjectToFollow( TrackingTargetType targetType, GameObject objectToFollow )
        {
            if( objectToFollow == null )
                return;

            if( targetType == TrackingTargetType.ScriptedObject )
            {
                m_trackedObjects[targetType].Clear();
            }

            // ignore multiple addition of same game object
            if( !m_trackedObjects[targetType].Contains( objectToFollow ) )
            {
                m_trackedObjects[targetType].Add( objectToFollow );
            }

            // remove object from the deferred remove list
            int objHash = objectToFollow.GetHashCode();
            // Walks backwards so entries can be removed from all three parallel lists at the same
            // index.
            for( int i = m_delayedRemoveObjectHashes.Count - 1; i >= 0; --i )
            {
                if( m_delayedRemoveObjectHashes[i] == objHash && m_delayedRemoveObjectTypes[i] == targetType )
                {
                    m_delayedRemoveObjectHashes.RemoveAt( i );
                    m_delayedRemoveObjectTimers.RemoveAt( i );
                    m_delayedRemoveObjectTypes.RemoveAt( i );
                }
            }
        }

        public void RemoveGameObjectToFollow( int hashCode, TrackingTargetType type )
        {
            // Removes every entry in that type's list whose hash matches; other types are left
            // alone.
            List<GameObject> list = m_trackedObjects[type];
            // NOTE: backwards
            for( int i = list.Count - 1; i >= 0; --i )
            {
                int listObjHash = list[i].GetHashCode();
                if( listObjHash == hashCode )
                {
                    list.RemoveAt( i );
                }
            }
        }

        void RevertOverrideGameObjectTracking()
        {
            // Does nothing unless an override is active. Otherwise it clears the target, releases
            // the time override with -1, restores the saved zoom and resets the timer.
            if( m_killCamTrackingOverrideObject )
            {
                m_killCamOverridePositionToTrack = Vector3.zero;
                TimeController.Instance.OverrideTime = -1.0f;
                CameraControl.Instance.SyncSettings.SetZoomLevel( m_killCamZoomPriorToOverrideZoom );
                m_killCamTrackingOverrideObject = false;
                m_killCamTimeToTrackOverrideObject = 0.0f;
            }
        }

        /// <summary>
        /// A cooldown of 0 removes the object at once. Any other value, including a negative one,
        /// queues it; a negative timer is already at or below zero and is removed on the next late
        /// update.
        /// </summary>
        public void RemoveGameObjectToFollow( TrackingTargetType targetType, GameObject objectToFollow, float cooldown = 0.0f )
        {
            if( objectToFollow == null )
                return;

            if( cooldown == 0.0f )
            {
                m_trackedObjects[targetType].Remove( objectToFollow );
            }
            else
            {
                int objHash = objectToFollow.GetHashCode();

                // An object already queued under this type keeps its first timer; under another
                // type it is queued again.
                bool alreadyQueued = false;
                for( int i = 0; i < m_delayedRemoveObjectHashes.Count; ++i )
                {
                    if( m_delayedRemoveObjectHashes[i] == objHash && m_delayedRemoveObjectTypes[i] == targetType )
                        alreadyQueued = true;
                }

                if( !alreadyQueued )
                {
                    m_delayedRemoveObjectHashes.Add( objHash );
                    m_delayedRemoveObjectTimers.Add( cooldown );
                    m_delayedRemoveObjectTypes.Add( targetType );
                }
            }
        }

        public void RemoveGameObjectTypesToFollow( TrackingTargetType targetType, float cooldown = 0.0f )
        {
            // With a cooldown, each object is queued through the single-object overload. The list
            // itself is not changed during the loop, so the iteration stays stable.
            if( cooldown == 0.0f )
            {
                m_trackedObjects[targetType].Clear();
            }
            else
            {
                List<GameObject> gameObjectsToRemove = m_trackedObjects[targetType];

                for( int i = 0; i < gameObjectsToRemove.Count; ++i )
                {
                    RemoveGameObjectToFollow( targetType, gameObjectsToRemove[i], cooldown );
                }
            }
        }


        public Vector3 GetCameraFocusLocation( Vector3 lastCameraLocation )
        {
            // A cached focus of exactly zero counts as unset and is computed on the spot, so the
            // first call has a target.
            if( m_currentFocusPosition == Vector3.zero )
                m_currentFocusPosition = GetHitPoint( GetFocusWorldLocation() );

            // do a little spring damper direction
            Vector3 targetPosition = m_currentFocusPosition;

            Vector3 springTune = SpringTune;
            // Spring constant k = tune² / SpringDampFactor per axis. The force is -k·(camera −
            // target) − tune·velocity, integrated semi-implicitly. With tune 5, factor 4 (k =
            // 6.25), a 4-unit offset, zero velocity and dt = 0.1: force −25, velocity −2.5, camera
            // moves −0.25.
            Vector3 springTuneValues = Vector3.Scale( springTune, springTune );
            Vector3 springConstant = springTuneValues / SpringDampFactor;

            Vector3 diff = lastCameraLocation - targetPosition;

            Vector3 springforce = Vector3.Scale( -springConstant, diff )
                                  - Vector3.Scale( springTune, m_smoothTrackingVelocity );

            // Caps the step at 0.1 s so a long frame cannot fling the spring past its target.
            float deltaTime = Mathf.Min( GetDeltaTime(), 0.1f );

            m_smoothTrackingVelocity = deltaTime * springforce + m_smoothTrackingVelocity;

            Vector3 newCameraLocation = deltaTime * m_smoothTrackingVelocity + lastCameraLocation;

            return newCameraLocation;
        }


        /// <summary>
        /// Does nothing if the kill-cam option is off or a cutscene or conversation is running.
        /// Each case then checks cooldowns, frequency option and eligibility before trying an
        /// override, and starts the cooldowns only if the override actually began.
        /// </summary>
        private void HandleOverrideTrackingEvent( CombatTrackingEvent combatTrackingEvent, GameObject source )
        {
            if( !GameState.Option.GetOption( GameOption.BoolOption.USE_KILL_CAMERA ) )
                return;
            
            //block any option if there's a formal global cutscene running
            if( GameState.IsCutsceneOrConversationRunning() )
                return;

            switch( combatTrackingEvent )
            {
                case CombatTrackingEvent.FriendlyKnockedDown:
                    // A cooldown of -1 skips both the global and the per-event cooldown checks.
                    if( m_killCamFriendlyKnockdownCooldown != -1f )
                    {
                        if( m_killCamGlobalCooldownRemaining > 0f || m_killCamFriendlyKnockdownCooldownRemaining > 0f )
                            return;
                    }

                    // The source must still be in the active-member list, and the frequency option
                    // must not be Never.
                    if( !m_trackedObjects[TrackingTargetType.ActivePartyMember].Contains( source ) || m_killCamPartyKnockdownTrackingType == GameMode.KillCamFrequency.Never )
                        return;

                    // True when the source is the only active member left, which is the one case
                    // where LastOnly lets the kill-cam fire.
                    bool isPartyCount = m_trackedObjects[TrackingTargetType.ActivePartyMember].Count == 1;

                    if( m_killCamPartyKnockdownTrackingType == GameMode.KillCamFrequency.LastOnly && !isPartyCount )
                        return;

                    string displayTextF = string.Empty;
                    // Flavour text for party events is shown in the AllOn and PartyOnly modes,
                    // and suppressed otherwise.
                    if( GameState.Option.KillCamFlavorDisplayMode == GameMode.KillCamFlavorMode.AllOn ||
                        GameState.Option.KillCamFlavorDisplayMode == GameMode.KillCamFlavorMode.PartyOnly )
                        displayTextF = isPartyCount ? GuiStringTable.GetText( 5102 ) : string.Format( GuiStringTable.GetText( 5104, CharacterStatsUtility.GetGender( source ) ), CharacterStatsUtility.NameColored( source ) );

                    //activate killcam
                    if( HandleOverrideFocus( source.transform.position, m_killCamOverrideZoomToUse, m_killCamOverrideDurationToUse, displayTextF, Color.red ) )
                    {
                        m_killCamFriendlyKnockdownCooldownRemaining = m_killCamFriendlyKnockdownCooldown;
                        m_killCamGlobalCooldownRemaining = m_killCamGlobalCooldown;
                    }
                    break;

                case CombatTrackingEvent.FriendlyPermanentDeath:
                    if( m_killCamFriendlyPermanentDeathCooldown != -1f )
                    {
                        if( m_killCamGlobalCooldownRemaining > 0f || m_killCamFriendlyPermanentDeathCooldownRemaining > 0f )
                            return;
                    }

                    if( m_killCamPartyPermanentDeathTrackingType == GameMode.KillCamFrequency.Never )
                        return;

                    // NOTE: this is a hack because the party member has already been removed from the Party Manager by this time
                    bool isPartyCountDeath = m_trackedObjects[TrackingTargetType.ActivePartyMember].Count == 0;

                    // LastOnly fires only when the active list is already empty.
                    if( m_killCamPartyPermanentDeathTrackingType == GameMode.KillCamFrequency.LastOnly && !isPartyCountDeath )
                        return;
                    
                    string displayTextD = string.Empty;
                    if( GameState.Option.KillCamFlavorDisplayMode == GameMode.KillCamFlavorMode.AllOn ||
                        GameState.Option.KillCamFlavorDisplayMode == GameMode.KillCamFlavorMode.PartyOnly )
                        displayTextD = isPartyCountDeath ? GuiStringTable.GetText( 5102 ) : string.Format( GuiStringTable.GetText( 5103, CharacterStatsUtility.GetGender( source ) ), CharacterStatsUtility.NameColored( source ) );

                    //activate killcam
                    if( HandleOverrideFocus( source.transform.position, m_killCamOverrideZoomToUse, m_killCamOverrideDurationToUse, displayTextD, Color.red ) )
                    {
                        m_killCamFriendlyPermanentDeathCooldownRemaining = m_killCamFriendlyPermanentDeathCooldown;
                        m_killCamGlobalCooldownRemaining = m_killCamGlobalCooldown;
                    }
                    break;

                case CombatTrackingEvent.HostileDeath:
                    if( m_killCamHostileDeathCooldown != -1f )
                    {
                        if( m_killCamGlobalCooldownRemaining > 0f || m_killCamHostileDeathCooldownRemaining > 0f )
                            return;
                    }

                    // The enemy must be tracked, fully visible through fog of war and within range
                    // of the party bounds.
                    if( !m_trackedObjects[TrackingTargetType.Enemy].Contains( source ) || !EnemyInViewToTrack( source ) || m_killCamEnemyDeathTrackingType == GameMode.KillCamFrequency.Never )
                        return;

                    // True when this is the last tracked enemy. It picks the encounter-complete
                    // text instead of the kill text and is the only case LastOnly allows.
                    bool isEnemyCount = m_trackedObjects[TrackingTargetType.Enemy].Count == 1;

                    if( m_killCamEnemyDeathTrackingType == GameMode.KillCamFrequency.LastOnly && !isEnemyCount )
                        return;

                    string displayTextH = string.Empty;
                    // Flavour text for enemy events is shown in the AllOn and EnemiesOnly modes.
                    if( GameState.Option.KillCamFlavorDisplayMode == GameMode.KillCamFlavorMode.AllOn ||
                        GameState.Option.KillCamFlavorDisplayMode == GameMode.KillCamFlavorMode.EnemiesOnly )
                        displayTextH = isEnemyCount ? GuiStringTable.GetText( KillCamEncounterCompleteStringIDs[Random.Range( 0, KillCamEncounterCompleteStringIDs.Length )] ) : GuiStringTable.GetText( KillCamEnemyKilledStringIDs[Random.Range( 0, KillCamEnemyKilledStringIDs.Length )], CharacterStatsUtility.GetGender( source ) );

                    //activate killcam
                    if( HandleOverrideFocus( source.transform.position, m_killCamOverrideZoomToUse, m_killCamOverrideDurationToUse, displayTextH, Color.white ) )
                    {
                        m_killCamHostileDeathCooldownRemaining = m_killCamHostileDeathCooldown;
                        m_killCamGlobalCooldownRemaining = m_killCamGlobalCooldown;
                    }
                    break;

                case CombatTrackingEvent.HostileGibbed:
                    if( m_killCamHostileGibbedCooldown != -1f )
                    {
                        if( m_killCamGlobalCooldownRemaining > 0f || m_killCamHostileGibbedCooldownRemaining > 0f )
                            return;
                    }

                    if( !m_trackedObjects[TrackingTargetType.Enemy].Contains( source ) || !EnemyInViewToTrack( source ) || m_killCamEnemyGibTrackingType == GameMode.KillCamFrequency.Never )
                        return;

                    bool isEnemyCountG = m_trackedObjects[TrackingTargetType.Enemy].Count == 1;

                    if( m_killCamEnemyGibTrackingType == GameMode.KillCamFrequency.LastOnly && !isEnemyCountG )
                        return;

                    string displayTextG = string.Empty;
                    // The gib text is chosen at random from its own three IDs, whether or not this
                    // is the last enemy.
                    if( GameState.Option.KillCamFlavorDisplayMode == GameMode.KillCamFlavorMode.AllOn ||
                        GameState.Option.KillCamFlavorDisplayMode == GameMode.KillCamFlavorMode.EnemiesOnly )
                        displayTextG = GuiStringTable.GetText( KillCamEnemyGibbedStringIDs[Random.Range( 0, KillCamEnemyGibbedStringIDs.Length )], CharacterStatsUtility.GetGender( source ) );

                    //activate killcam
                    if( HandleOverrideFocus( source.transform.position, m_killCamOverrideZoomToUse, m_killCamOverrideDurationToUse, displayTextG, Color.red ) )
                    {
                        m_killCamHostileGibbedCooldownRemaining = m_killCamHostileGibbedCooldown;
                        m_killCamGlobalCooldownRemaining = m_killCamGlobalCooldown;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false for null, for a position not fully visible through fog of war, or for one
        /// farther than MaxDistanceToTrackEnemies from the last party bounds, compared squared.
        /// </summary>
        bool EnemyInViewToTrack( GameObject enemy )
        {
            if( enemy != null && FogOfWar.Instance.PointFullyVisible( enemy.transform.position ) && m_lastTrackedPartyBounds.SqrDistance( enemy.transform.position ) <= MaxDistanceToTrackEnemies * MaxDistanceToTrackEnemies )
            {
                return true;
            }

            return false;
        }

        // Logicals
        private void OnLevelLoaded( string mapName )
        {
            // On the world map the follow choice comes from WorldMapGlobal; elsewhere it comes
            // from the smart-camera option.
            bool shouldFollow = ( WorldMapPlayer.Instance ) ? WorldMapGlobal.Instance.FollowCam : GameState.Option.GetOption( GameOption.BoolOption.USE_SMART_CAMERA );
            if( shouldFollow )
            {
                // Follow is switched on, but the suppression timer set next holds the camera still
                // for PanDisableTime after the load.
                StartFollow();

                // don't set the focus on map load
                m_preventTrackingTimer = PanDisableTime;
            }
            else
            {
                CancelFollow();
            }
        }

        /// <summary>
        /// Subscribed to both combat start and combat end. It clears the combat pan veto and
        /// re-filters at once, so the style switches without waiting for the 1.25 s timer.
        /// </summary>
        private void OnCombatStateChanged()
        {
            // reset from combat user pan down state
            m_disableFollowDueToUserCombatCameraAction = false;

            FilterPartyMembersToTrack();
        }


        //
        //  Helper Methods
        //

        Vector3 GetFocusWorldLocation()
        {
            // Starts at zero, so when delta time is zero (loading, or paused during a cutscene)
            // the result is zero unless a kill-cam position is set.
            Vector3 origin = Vector3.zero;

            bool trackingCombatPartyObjects = m_cameraTrackingStyle == CameraTrackingStyle.Combat;

            // Combat cancels any pending walk look-ahead.
            if( trackingCombatPartyObjects )    // combat entered, ignore character selection influences
            {
                m_timeToAllowMovementLookAhead = 0f;
            }

            if( GetDeltaTime() > 0f )
            {
                List<GameObject> trackedObjects = m_filteredPartyTrackingList;

                Bounds focusPoint;
                focusPoint = new Bounds();

                Bounds partyFocusPoint;
                partyFocusPoint = new Bounds();

                // Falls back to the last tracked centre as a zero-size box when no party member is
                // filtered in.
                Vector3 trackedPartyPosition = m_lastTrackedPartyPosition;

                // start off by getting focus of all selected members
                if( trackedObjects.Count > 0 )
                {
                    focusPoint = GetFocusBounds( trackedObjects );
                }
                else
                {
                    focusPoint = new Bounds( trackedPartyPosition, Vector3.zero );
                }

                partyFocusPoint = focusPoint;
                // This centre is fixed before the extras are added. Barks, points of interest and
                // scripted objects are measured from the party itself, and enemies only widen the
                // box.
                trackedPartyPosition = focusPoint.center;

                /// Update our party tracking bounds
                m_lastTrackedPartyPosition = trackedPartyPosition;
                m_lastTrackedPartyBounds = partyFocusPoint;

                // check for additional view factoring ( e.g. bark )
                // do EnemyTrack first because it should be separate and not bias the party's Bounds center
                if( ApplyEnemyFocus && m_trackedObjects[TrackingTargetType.Enemy].Count > 0 )
                {
                    // Each tracked enemy that passes EnemyInViewToTrack is encapsulated, so the
                    // focus moves toward the centre of party plus visible enemies.
                    for( int i = 0; i < m_trackedObjects[TrackingTargetType.Enemy].Count; ++i )
                    {
                        GameObject enemy = m_trackedObjects[TrackingTargetType.Enemy][i];

                        if( !EnemyInViewToTrack( enemy ) )
                            continue;   // enemy is outside of checks

                        focusPoint.Encapsulate( enemy.transform.position );

                    }
                }

                // Only the bark closest to the party is considered, and only outside combat.
                if( ApplyNPCBarkFocus && m_trackedObjects[TrackingTargetType.NPCBark].Count > 0 && !trackingCombatPartyObjects )
                {
                    GameObject bark = GetClosestFocusObject( TrackingTargetType.NPCBark, trackedPartyPosition );

                    if( bark != null && Math.Distance2DSquared( bark.transform.position, trackedPartyPosition ) <= MaxDistanceToTrackBarks * MaxDistanceToTrackBarks )
                    {
                        Vector3 averagedObjectPositionWithPlayers = Vector3.Lerp( trackedPartyPosition, bark.transform.position, BarkHedgePercentage );

                        focusPoint.Encapsulate( averagedObjectPositionWithPlayers );
                    }
                }

                if( ApplyPointOfInterestFocus && m_trackedObjects[TrackingTargetType.PointOfInterest].Count > 0 && !trackingCombatPartyObjects )
                {
                    GameObject pointOfInterest = GetClosestFocusObject( TrackingTargetType.PointOfInterest, trackedPartyPosition );

                    if( pointOfInterest != null && Math.Distance2DSquared( pointOfInterest.transform.position, trackedPartyPosition ) <= MaxDistanceToTrackPOIs * MaxDistanceToTrackPOIs )
                    {
                        Vector3 averagedObjectPositionWithPlayers = Vector3.Lerp( trackedPartyPosition, pointOfInterest.transform.position, POIHedgePercentage );

                        focusPoint.Encapsulate( averagedObjectPositionWithPlayers );
                    }
                }

                // Scripted objects have no range check; each non-null one pulls the box by the
                // hedge fraction.
                if( ApplyScriptedObjectFocus && m_trackedObjects[TrackingTargetType.ScriptedObject].Count > 0 && !trackingCombatPartyObjects )
                {
                    for( int i = 0; i < m_trackedObjects[TrackingTargetType.ScriptedObject].Count; ++i )
                    {
                        GameObject scriptedObject = m_trackedObjects[TrackingTargetType.ScriptedObject][i];

                        if( scriptedObject != null )
                        {
                            Vector3 averagedObjectPositionWithPlayers = Vector3.Lerp( trackedPartyPosition, scriptedObject.transform.position, ScriptedObjectHedgePercentage );

                            focusPoint.Encapsulate( averagedObjectPositionWithPlayers );
                        }
                    }
                }

                // The focus is the centre of the final box, so a far-off addition shifts it by
                // half the added extent.
                origin = focusPoint.center;

                // Reset every frame, so the flag reflects only this frame's look-ahead control
                // state.
                m_mouseBiasBeingTracked = false;
                if( ApplyMouseLookAhead && GameInput.GetControl( MappedControl.MOUSE_CAMERA_LOOKAHEAD ) )
                {
                    // Weighted average of box centre and cursor world position; see
                    // MouseHedgePercentage for a worked value.
                    origin = ( origin + GameCursor.WorldPickPosition * MouseHedgePercentage ) / ( 1.0f + MouseHedgePercentage );

                    m_mouseBiasBeingTracked = true;
                }
                else if( !m_mouseBiasBeingTracked && ApplyPartyWalkLookAhead && !trackingCombatPartyObjects && m_timeToAllowMovementLookAhead > 0f )
                {
                    // The offset along the last move direction is half the move distance, capped
                    // at MaxMovementLookAhead.
                    origin += GetFollowTargetsMovementDirection() * Mathf.Min( m_lastMovementCommandDistanceDistanceFromParty / 2, MaxMovementLookAhead );
                }
            }

            // A kill-cam target replaces the computed focus entirely.
            if( m_killCamOverridePositionToTrack != Vector3.zero )
            {
                return m_killCamOverridePositionToTrack;
            }
            else
            {
                return origin;
            }
        }

        /// <summary>
        /// Checks only selected members. A member counts as moving if its Mover reports moving, or
        /// if its NavMeshAgent is enabled and not stopped.
        /// </summary>
        bool IsAnyPartyMemberMoving()
        {
            List<GameObject> trackedObjects = m_trackedObjects[TrackingTargetType.SelectedPartyMember];

            for( int i = 0; i < trackedObjects.Count; ++i )
            {
                GameObject partyMember = trackedObjects[i];

                Mover mover = partyMember.GetComponentUnlikely<Mover>();
                if( mover && mover.IsMoving )
                    return true;

                NavMeshAgent navAgent = partyMember.GetComponentUnlikely<NavMeshAgent>();
                if( navAgent && navAgent.enabled && !navAgent.isStopped )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the direction stored by the last OnPartyMoveCommand, not the live velocity.
        /// </summary>
        Vector3 GetFollowTargetsMovementDirection()
        {
            return m_movementLookAheadDirection;
        }

        /// <summary>
        /// Zero while loading or while paused during a cutscene, which freezes focus updates.
        /// Otherwise it is unscaled, so the spring and lerp keep real speed during kill-cam slow
        /// motion and pauses.
        /// </summary>
        float GetDeltaTime()
        {
            if( GameState.IsLoading )
                return 0f;

            if( GameState.Paused && Cutscene.CutsceneActive )
                return 0f;

            return TimeController.UnscaledDeltaTime;
        }

        /// <summary>
        /// Gets the closest object from the list of objects from the target type
        /// </summary>
        /// <param name="targetType"></param>
        /// <param name="fromLocation"></param>
        /// <returns></returns>
        GameObject GetClosestFocusObject( TrackingTargetType targetType, Vector3 fromLocation )
        {
            // Uses 2D squared distance. -1 marks "nothing found yet", ties keep the earlier entry,
            // and an empty list returns null.
            GameObject closest = null;
            float shortestDist = -1f;

            List<GameObject> trackedObjects = m_trackedObjects[targetType];
            for( int i = 0; i < trackedObjects.Count; ++i )
            {
                float dist = Onyx.Math.Distance2DSquared( trackedObjects[i].transform.position, fromLocation );

                if( shortestDist < 0f || dist < shortestDist )
                {
                    shortestDist = dist;
                    closest = trackedObjects[i];
                }
            }

            return closest;
        }

        /// <summary>
        /// Skips objects inactive in the hierarchy. The first valid object seeds a zero-size box
        /// and later ones are encapsulated, so points (0,0,0) and (4,0,2) give centre (2,0,1). With
        /// no valid object the default box, centred at the origin, is returned.
        /// </summary>
        Bounds GetFocusBounds( List<GameObject> trackedObjects )
        {
            Bounds bounds;
            bounds = default( Bounds );

            int validObjectCount = 0;
            for( int i = 0; i < trackedObjects.Count; ++i )
            {
                if( !trackedObjects[i].activeInHierarchy )
                    continue;

                if( validObjectCount == 0 )
                {
                    bounds = new Bounds( trackedObjects[i].transform.position, Vector3.zero );
                }
                else
                {
                    bounds.Encapsulate( trackedObjects[i].transform.position );
                }

                validObjectCount++;
            }

            return bounds;
        }

        /// <summary>
        /// Same as the list overload, applied to the list stored for the given type.
        /// </summary>
        Bounds GetFocusBounds( TrackingTargetType targetType )
        {
            List<GameObject> trackedObjects = m_trackedObjects[targetType];
            return GetFocusBounds( trackedObjects );
        }

        /// <summary>
        /// Like the list overload, but also skips objects farther than maximumDistance in 3D from
        /// fromPoint and reports how many objects were used. Zero means the box is the default one
        /// at the origin.
        /// </summary>
        Bounds GetFocusBounds( TrackingTargetType targetType, float maximumDistance, Vector3 fromPoint, out int numValidObjects )
        {
            List<GameObject> trackedObjects = m_trackedObjects[targetType];

            Bounds bounds;
            bounds = default( Bounds );

            numValidObjects = 0;

            for( int i = 0; i < trackedObjects.Count; ++i )
            {
                if( !trackedObjects[i].activeInHierarchy )
                    continue;

                if( Vector3.Distance( trackedObjects[i].transform.position, fromPoint ) > maximumDistance )
                    continue;

                if( numValidObjects == 0 )
                {
                    bounds = new Bounds( trackedObjects[i].transform.position, Vector3.zero );
                }
                else
                {
                    bounds.Encapsulate( trackedObjects[i].transform.position );
                }

                numValidObjects++;
            }

            return bounds;
        }

        /// <summary>
        /// Projects a point along this component's forward axis onto a plane and returns the hit;
        /// if the ray misses, the input is returned unchanged.
        /// </summary>
        Vector3 GetHitPoint( Vector3 cameraPosition )
        {
            Plane plane;
            Ray ray;

            // On the world map the plane is the ground at y = 0 and the ray follows the camera
            // forward. With forward (0,-1,0) and input (3,5,2) the hit is at (3,0,2).
            if( WorldMapController.Instance != null )
            {
                plane = new Plane( Vector3.up, Vector3.zero );
                ray = new Ray( cameraPosition, transform.forward );
            }
            else
            {
                // Off the world map the plane passes through this transform facing forward, and
                // the ray runs backwards toward it.
                plane = new Plane( transform.forward, transform.position );
                ray = new Ray( cameraPosition, transform.forward * -1.0f );
            }

            float enter;
            Vector3 v3HitPoint = Vector3.zero;

            if( plane.Raycast( ray, out enter ) )
            {
                // Ray normalises its direction, so enter is the distance travelled and this offset
                // is added back to the start point.
                v3HitPoint = ray.direction * enter;
                cameraPosition = v3HitPoint + cameraPosition;
            }

            return cameraPosition;
        }

        // public methods for events to trigger into the SmartCamera

        public void OnCameraPan()
        {
            // Cancels follow only if configured. It always suppresses tracking, drops the strong
            // spring, and in combat vetoes following until the combat state next changes.
            if( DisableFollowOnCameraPan )
                CancelFollow();

            m_preventTrackingTimer = PanDisableTime;
            m_timeToUseStrongSpring = 0;

            if( m_cameraTrackingStyle == CameraTrackingStyle.Combat )
                m_disableFollowDueToUserCombatCameraAction = true;
        }

        public void OnCameraPointFocus()
        {
            // Suppresses tracking for PanDisableTime but leaves the follow flag as it is.
            m_preventTrackingTimer = PanDisableTime;
        }

        public void OnPartyMoveCommand()
        {
            // Turns follow on without StartFollow, so suppression is not cleared here; the refocus
            // step below limits it instead.
            if( EnableFollowOnPartyMoveCommand && !m_followActive )
            {
                m_followActive = true;
                OnFollowActiveChanged.Trigger( m_followActive );
            }

            Bounds selectedPartyMemberBounds = GetFocusBounds( TrackingTargetType.SelectedPartyMember );

            // Bounds.SqrDistance is zero for a click inside the selected box, which gives no
            // look-ahead offset.
            m_lastMovementCommandDistanceDistanceFromParty = Mathf.Sqrt( selectedPartyMemberBounds.SqrDistance( GameInput.WorldMousePosition ) );
            m_movementLookAheadDirection = ( GameInput.WorldMousePosition - selectedPartyMemberBounds.center ).normalized;

            // Cuts any remaining pan suppression to at most 0.1 s, so the camera resumes soon
            // after a move order.
            if( RefocusOnMovementSelection )
                m_preventTrackingTimer = Mathf.Min( m_preventTrackingTimer, 0.1f );

            m_timeToAllowMovementLookAhead = TimeToAllowMovementLookAheadAfterNoMovement;
            m_timeToUseStrongSpring = TimeToAllowStrongSpringMovementAfterNoMovement;
        }

        /// <summary>
        /// Rebuilds both party lists from scratch and then re-filters. On the world map both lists
        /// hold only the world-map player, found on demand; elsewhere they come from PartyManager.
        /// </summary>
        void AddPartyMembersToTrackedLists()
        {
            m_trackedObjects[TrackingTargetType.SelectedPartyMember].Clear();
            m_trackedObjects[TrackingTargetType.ActivePartyMember].Clear();

            if( WorldMapController.Instance != null )
            {
                if( WorldMapPlayer.Instance == null )
                {
                    WorldMapPlayer.FindInstance();
                }

                // Worldmap follow cam for WorldMapPlayer
                if( WorldMapPlayer.Instance != null )
                {
                    m_trackedObjects[TrackingTargetType.SelectedPartyMember].Add( WorldMapPlayer.Instance.gameObject );
                    m_trackedObjects[TrackingTargetType.ActivePartyMember].Add( WorldMapPlayer.Instance.gameObject );
                }
            }
            else
            {
                // Add all selected members
                System.Collections.SortedList list = PartyManager.Instance.GetSelectedPartyMembersInPriorityOrder();
                // Selected members are added in PartyManager's priority order, so index 0 is the
                // highest-priority selection.
                for( int i = 0; i < list.Count; ++i )
                {
                    PartyMember member = list.GetByIndex( i ) as PartyMember;
                    if( member )
                        m_trackedObjects[TrackingTargetType.SelectedPartyMember].Add( member.gameObject );
                }
                // gather all party members that are active in the world (combat)
                IList<PartyMember> actives = PartyManager.Instance.GetActivePartyMembers();
                for( int i = 0; i < actives.Count; ++i )
                {
                    if( actives[i] )
                    {
                        Health health = ( actives[i] ).GetComponent<Health>();
                        // Dead or unconscious members are left out of the active list; a member
                        // without Health is kept.
                        if( health == null || !health.IsDeadOrUnconscious )
                            m_trackedObjects[TrackingTargetType.ActivePartyMember].Add( ( actives[i] ).gameObject );
                    }
                }
            }
            // Filter
            FilterPartyMembersToTrack();
        }

        //
        // Party Filtering
        //

        void DetermineCameraTrackingStyle()
        {
            // assume normal to start
            m_cameraTrackingStyle = CameraTrackingStyle.Normal;

            // Combat style applies only when the game is in combat and at least one selected
            // member's AIController reports combat; the first match ends the loop.
            if( GameState.InCombat )
            {
                // simply use the selected list (which is just the primary)
                List<GameObject> trackedObjects = m_trackedObjects[TrackingTargetType.SelectedPartyMember];

                for( int i = trackedObjects.Count - 1; i >= 0; --i )
                {
                    AIController aiController = trackedObjects[i].GetComponent<AIController>();

                    if( aiController.IsInCombat )
                    {
                        m_cameraTrackingStyle = CameraTrackingStyle.Combat;
                        break;  // only filter for 1 character
                    }
                }
            }

            //NOTE: only use if we do filter above, need to do this OUTSIDE the interal filter function due to us checking m_disableFollowDueToUserCombatCameraAction
            if( m_cameraTrackingStyle != CameraTrackingStyle.Combat )
                m_disableFollowDueToUserCombatCameraAction = false;
        }

        /// <summary>
        /// Starts at zero so the first late update filters immediately.
        /// </summary>
        float m_timeUntilRefilterPartyTracking = 0.0f;
        void FilterPartyMembersToTrack()
        {
            // Resets the refilter countdown, so a direct call also delays the next periodic
            // filter.
            m_timeUntilRefilterPartyTracking = 1.25f;

            // copy the full team to the filtered list
            m_filteredPartyTrackingList.Clear();

            DetermineCameraTrackingStyle();

            // Normal style uses the selected members; combat style uses the active members.
            TrackingTargetType styleTarget = m_cameraTrackingStyle != CameraTrackingStyle.Combat ? TrackingTargetType.SelectedPartyMember : TrackingTargetType.ActivePartyMember;

            //get the tracked objects and filter from there (depending on whether we're using selection or full party tracking)
            List<GameObject> allTracked = m_trackedObjects[styleTarget];

            for( int i = 0; i < allTracked.Count; ++i )
            {
                m_filteredPartyTrackingList.Add( allTracked[i] );
            }

            // In combat, members without an AIController or not in combat are dropped before
            // outlier checks.
            if( m_cameraTrackingStyle == CameraTrackingStyle.Combat )
            {
                // remove any party members that are not in combat
                for( int i = m_filteredPartyTrackingList.Count - 1; i >= 0; --i )
                {
                    AIController aiController = m_filteredPartyTrackingList[i].GetComponent<AIController>();

                    if( !aiController || !aiController.IsInCombat )
                    {
                        m_filteredPartyTrackingList.RemoveAt( i );
                    }
                }
            }

            // check to make sure we're still monitoring outliers
            Bounds focusPoint = GetFocusBounds( m_filteredPartyTrackingList );
            // An empty list leaves the filtered set empty, and GetFocusWorldLocation then falls
            // back to the last tracked centre.
            if( m_filteredPartyTrackingList.Count == 0 )
            {
                return;
            }

            // find a "leader" to work with
            GameObject trackedPartyReference = m_filteredPartyTrackingList[0];  // need one to work with
            // In combat, the reference member is the first selected member still in the filtered
            // list; otherwise it stays the first filtered entry.
            if( m_cameraTrackingStyle == CameraTrackingStyle.Combat )
            {
                List<GameObject> trackedPartyMembers = m_trackedObjects[TrackingTargetType.SelectedPartyMember];

                // try selected leader, but go to next tracked object if not
                for( int i = 0; i < trackedPartyMembers.Count; ++i )
                {
                    if( m_filteredPartyTrackingList.Contains( trackedPartyMembers[i] ) )
                    {
                        trackedPartyReference = trackedPartyMembers[i];
                        break;
                    }
                }
            }

            // now start dropping outliers

            float outDist = (Vector3.SqrMagnitude( focusPoint.center - trackedPartyReference.transform.position ));
            // Outliers are dropped while the bounds centre is more than
            // MaxDistanceFromPartyLeaderBeforeDropping from the reference member. The Count > 1
            // guard keeps at least one member, so the loop always ends.
            while( outDist > MaxDistanceFromPartyLeaderBeforeDropping * MaxDistanceFromPartyLeaderBeforeDropping && m_filteredPartyTrackingList.Count > 1 )
            {
                // 1. Find the furthest away object
                float largestDistance = -1f;
                GameObject furthestFromPartyReferenceObj = null;
                for( int i = 0; i < m_filteredPartyTrackingList.Count; ++i )
                {
                    GameObject trackedObj = m_filteredPartyTrackingList[i];

                    if( trackedObj == trackedPartyReference )
                        continue;

                    float sqrDist = ( Vector3.SqrMagnitude( trackedPartyReference.transform.position - trackedObj.transform.position ) );

                    if( sqrDist > largestDistance )
                    {
                        largestDistance = sqrDist;
                        furthestFromPartyReferenceObj = trackedObj;
                    }
                }

                // Example with a 64-unit limit, reference at x = 0 and others at x = 10 and x =
                // 200: the centre is 100, 100² > 64², so the member at 200 is dropped. The new
                // centre is 5 and the loop stops.
                m_filteredPartyTrackingList.Remove( furthestFromPartyReferenceObj );

                focusPoint = GetFocusBounds( m_filteredPartyTrackingList );
                outDist = ( Vector3.SqrMagnitude( focusPoint.center - trackedPartyReference.transform.position ) );
            }
        }

        /// <summary>
        /// Applies the same Primary or AnimalCompanion check as HandleCombatEvent before requesting
        /// the permanent-death kill-cam.
        /// </summary>
        void OnPartyMemberPermanentDeath( GameObject member )
        {
            if( PartyManager.Instance )
            {
                PartyMemberData partyData = PartyManager.Instance.GetPartyMemberData( member );
                if( partyData != null )
                {
                    if( partyData.MemberType == PartyMemberType.Primary
                        || partyData.MemberType == PartyMemberType.AnimalCompanion )
                    {
                        HandleOverrideTrackingEvent( CombatTrackingEvent.FriendlyPermanentDeath, member );
                    }
                }
            }
        }

        /// <summary>
        /// A revived member becomes eligible again, so the lists are rebuilt.
        /// </summary>
        void OnPartyMemberRevived()
        {
            AddPartyMembersToTrackedLists();
        }

        /// <summary>
        /// Rebuilds everything, whether the member was added or removed.
        /// </summary>
        void OnActivePartyMembersChanged( GameObject member, bool added )
        {
            AddPartyMembersToTrackedLists();
        }

        /// <summary>
        /// Lets the world-map player become the tracked object as soon as it is found.
        /// </summary>
        void OnWorldMapPlayerFound( WorldMapPlayer player )
        {
            AddPartyMembersToTrackedLists();
        }

        /// <summary>
        /// Rebuilds the lists, cancels walk look-ahead from the old selection, and starts the
        /// strong spring so the camera moves to the new selection quickly.
        /// </summary>
        void OnPartySelectionChanged()
        {
            AddPartyMembersToTrackedLists();

            m_timeToAllowMovementLookAhead = 0.0f;
            m_timeToUseStrongSpring = TimeToAllowStrongSpringMovementAfterNoMovement;
        }

        /// <summary>
        /// Builds one text block listing each type's objects in reverse order, then the style's
        /// party type and the filtered members, and posts it to the debug overlay.
        /// </summary>
        protected void DrawCameraDebug()
        {
            string trackingAll = string.Empty;
            for( int i = 0; i < m_trackedObjects.Count; ++i )
            {
                List<GameObject> list = m_trackedObjects[( TrackingTargetType )i];

                trackingAll += "---" + ( ( TrackingTargetType )i ).ToString() + ": ";
                for( int j = list.Count - 1; j >= 0; --j )
                {
                    if( list[j] != null )
                    {
                        trackingAll += list[j].name + " ";

                        // A line break is added after every name whose index is a multiple of 5.
                        if( j % 5 == 0 )
                            trackingAll += "\n";
                    }
                }
                trackingAll += "\n\n";
            }

            // Mirrors the style choice in FilterPartyMembersToTrack, so the label matches the list
            // that was actually filtered.
            TrackingTargetType targetType = m_cameraTrackingStyle == CameraTrackingStyle.Combat ? TrackingTargetType.ActivePartyMember : TrackingTargetType.SelectedPartyMember;

            trackingAll += "--- Tracking Type: " + targetType.ToString() + "\n\n" +
                           "-- Tracked Party Members: \n";

            for( int i = 0; i < m_filteredPartyTrackingList.Count; ++i )
                trackingAll += m_filteredPartyTrackingList[i].name + "\n";

            UIDebug.Instance.SetText( "SmartCameraDebug", trackingAll, Color.cyan, 0.05f, 0.95f );
        }
    }
}
