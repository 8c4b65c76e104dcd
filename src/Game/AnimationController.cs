/*
 * Drives a character's Animator through an AnimationPlayer: it binds to the Animator on the object
 * or its children, keeps animator parameters in step with gameplay values, and relays animation
 * events as C# events. OnyxUpdate binds when needed, fires delayed triggers, clears the per-frame
 * event bits, refreshes randoms and mover-driven speed and time scale, then updates the player;
 * OnyxLateUpdate ends finished reactions, pushes turn rate and releases hit interrupts. Cached
 * setters resend their values after each bind because BindComponents clears their flags. Ambient
 * animations swap in their own controller and props and blend back to the default controller when
 * stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;
using OEIFormats.FlowCharts;

namespace Game
{
    [AddComponentMenu("Animation/Animation Controller")]
    public class AnimationController : OnyxBehavior
    {
        // Blend time between controllers
        private float ControllerBlendTime = 0.25f;
        /// <summary>
        /// Seconds between refreshes of the RandomInterval parameter; OnyxUpdate reloads
        /// m_randomTimer with this value each time it expires, so at the default 1.0 a new random
        /// value is written roughly once a second.
        /// </summary>
        public float RandomUpdateTime = 1.0f;
        /// <summary>
        /// Time scale requested through the TimeScale property. UpdateTimeScale applies it only
        /// while the animation is not frozen, and UpdateMovement can overwrite the player's time
        /// scale with the mover multiplier or CutsceneSpeed without changing this field.
        /// </summary>
        private float m_timeScale = 1.0f;
        /// <summary>
        /// True until BindComponents has run against the current Animator. OnyxEnable and
        /// ResetBinding set it, OnyxUpdate checks it every frame to force a bind, and IsInitialized
        /// reports its inverse.
        /// </summary>
        private bool m_needsBinding = true;

        /// <summary>
        /// Triggers waiting for their delay to run out. PlayDelayedTrigger adds at most one entry
        /// per trigger hash, and OnyxUpdate counts the entries down and removes each one as it
        /// fires.
        /// </summary>
        private List<DelayedTrigger> m_delayedTriggers = new List<DelayedTrigger>(1);

        /// <summary>
        /// A value of zero or more pins the player's time scale to this speed in UpdateMovement,
        /// taking priority over both the mover multiplier and the frozen state; the default of -1
        /// leaves the override off.
        /// </summary>
        [HideInInspector]
        public float CutsceneSpeed = -1;

        /// <summary>
        /// Neuter means no override, and InitBodyType then takes the Female flag from
        /// CharacterStats.Gender. Any other value decides the flag by itself: Female sets it true
        /// and every other non-neuter value sets it false.
        /// </summary>
        public Gender GenderOverride = Gender.Neuter;

        #region Animation
        // Enumeration must match animation names in lower case.  Used for String to Hash lookup
        protected static string[] AnimationTable =
        {
		    string.Empty,	//0
		    "Attack",	//1
		    "Reload",	//2
            "Ambient"	//3
        };

        // Enumeration must match animation names in lower case
        protected static int[] AnimationHashTable =
        {
		    Animator.StringToHash(string.Empty),	//0
		    Animator.StringToHash("Attack"),	//1
		    Animator.StringToHash("Reload"),	//2
            Animator.StringToHash("Ambient")	//3
        };

        /// <summary>
        /// Lower-case names at the same indexes as AnimationTable, passed to the player's
        /// IsPlayingAnimation queries; PlayAnimation uses the mixed-case AnimationTable instead. An
        /// AnimationType whose integer value is 2 therefore plays by "Reload" and is queried by
        /// "reload".
        /// </summary>
        protected static string[] AnimationTableLowerCase =
        {
		    string.Empty,	//0
		    "attack",	//1
		    "reload",	//2
            "ambient"	//3
        };

        #endregion

        #region Reactions
        // Enumeration must match reactions names in lower case.  Used for String to Hash lookup
        protected static int[] ReactionTable =
        {
		    Animator.StringToHash(string.Empty),			//0
		    Animator.StringToHash("Hit"),				//1
		    Animator.StringToHash("Stun"),				//2
		    Animator.StringToHash("Dead"),				//3
		    Animator.StringToHash("Standup"),			//4
			Animator.StringToHash("Knockdown"),			//5
			Animator.StringToHash("GroundImpact"),		//6
			Animator.StringToHash("DeadProne"),			//7	
			Animator.StringToHash("KnockBack"),			//8	
			Animator.StringToHash("KnockForward"),		//9	
			Animator.StringToHash("Jump"),				//10
			Animator.StringToHash("PickedUp"),			//11
        };

        /// <summary>
        /// Indexed by (int)ReactionType and kept in the same order as ReactionTable.
        /// IsPlayingAnimation(ReactionType) uses these strings as tags, while PlayReaction sends
        /// the hash at the same index of ReactionTable as a trigger.
        /// </summary>
        protected static string[] ReactionTableLowerCase =
        {
            string.Empty,           //0
            "hit",                  //1
		    "stun",                 //2
		    "dead",                 //3
		    "standup",              //4
            "knockdown",            //5
            "groundimpact",         //6
		    "deadprone",            //7
		    "knockback",            //8
		    "knockforward",         //9
		    "jump",                 //10
		    "pickedup"              //11
        };

        #endregion

        #region Triggers
        /// <summary>
        /// Each member's integer value indexes AnimationTriggerNames, so the two must stay in the
        /// same order. AmbientExit, value 0, sends the hash of "Exit", and any new member needs a
        /// matching hash at the same position.
        /// </summary>
        public enum AnimationTrigger
        {
            AmbientExit = 0,
            Interrupt,
            Flinch,
            Dodge,
            Parry,
            Miss,
            Equip,
            CancelAction,
            CancelLastAttack,
            KnockBackProne
        };

        /// <summary>
        /// Trigger hashes addressed by PlayTrigger through (int)AnimationTrigger. Every entry,
        /// including index 0, is also registered as a trigger parameter by the static constructor.
        /// </summary>
        protected static int[] AnimationTriggerNames =
        {
            Animator.StringToHash("Exit"),          //0
            Animator.StringToHash("Interrupt"),     //1
            Animator.StringToHash("Flinch"),        //2
            Animator.StringToHash("Dodge"),         //3
            Animator.StringToHash("Parry"),	        //4
            Animator.StringToHash("Miss"),	        //5
            Animator.StringToHash("Equip"),         //6
            Animator.StringToHash("CancelAction"),  //7
            Animator.StringToHash("CancelLastAttack"),  //8
            Animator.StringToHash("KnockBackProne") //9
        };

        /// <summary>
        /// A one-shot countdown for a single trigger hash, ticked by OnyxUpdate and fired there
        /// once IsComplete turns true.
        /// </summary>
        private class DelayedTrigger
        {
            private float m_delay;

            public DelayedTrigger(int triggerNameHash, float delay)
            {
                TriggerNameHash = triggerNameHash;
                m_delay = delay;
            }

            public int TriggerNameHash { get; private set; }

            /// <summary>
            /// Complete once the remaining delay reaches zero or below; a delay of 0.3 ticked by
            /// 0.1-second frames is complete after about three updates, and a negative starting
            /// delay is complete on its first update.
            /// </summary>
            public bool IsComplete { get { return m_delay <= 0.0f; } }

            /// <summary>
            /// Subtracts the scaled Time.deltaTime, so pausing or scaling game time stretches the
            /// delay, while this controller's own TimeScale and frozen state have no effect on it.
            /// </summary>
            public void Update()
            {
                m_delay -= Time.deltaTime;
            }

            public bool Matches(int triggerNameHash)
            {
                return TriggerNameHash == triggerNameHash;
            }
        }

        #endregion

        #region Parameter Hashes
        // Local animator hashes
        private static int s_idleHash = Animator.StringToHash("idle");

        // Hash caching
        private static int s_offhandHash = Animator.StringToHash("Offhand");
        private static int s_raceHash = Animator.StringToHash("Race");
        private static int s_femaleHash = Animator.StringToHash("Female");
        private static int s_personalityHash = Animator.StringToHash("Personality");
        private static int s_statusHash = Animator.StringToHash("Status");
        private static int s_environmentHash = Animator.StringToHash("Environment");
        private static int s_turnRateHash = Animator.StringToHash("TurnRate");
        private static int s_primaryStanceHash = Animator.StringToHash("PrimaryStance");
        private static int s_secondaryStanceHash = Animator.StringToHash("SecondaryStance");
        private static int s_formHash = Animator.StringToHash("Form");          // rogue specific

        private static int s_speedHash = Animator.StringToHash("Speed");
        private static int s_walkHash = Animator.StringToHash("Walk");
        private static int s_healthHash = Animator.StringToHash("Health");
        private static int s_injuryCountHash = Animator.StringToHash("InjuryCount");
        private static int s_reloadTimeHash = Animator.StringToHash("ReloadTime");
        private static int s_stopDistanceHash = Animator.StringToHash("StopDistance");
        private static int s_loopHash = Animator.StringToHash("Loop");
        private static int s_instantHash = Animator.StringToHash("Instant");
        private static int s_talkHash = Animator.StringToHash("Talk");
        private static int s_hasFullHelmHash = Animator.StringToHash("HasFullHelm");
        private static int s_moveEarsHash = Animator.StringToHash("MoveEars");
        private static int s_walk_SlogHash = Animator.StringToHash("Walk_Slog");
        private static int s_hitAngleHash = Animator.StringToHash("HitAngle");
        private static int s_target_DistHash = Animator.StringToHash("Target_Dist");
        private static int s_emergeHash = Animator.StringToHash("Emerge");
        private static int s_jumpTypeHash = Animator.StringToHash("JumpType");
        private static int s_dialogueHash = Animator.StringToHash("Dialogue");
        private static int s_sneakHash = Animator.StringToHash("Sneak");
        private static int s_randomFixedHash = Animator.StringToHash("RandomFixed");
        private static int s_randomIntervalHash = Animator.StringToHash("RandomInterval");
        /// <summary>
        /// These four static hashes carry the m_ prefix but are computed once from their parameter
        /// names like the rest, and all four are included in s_AllAnimationParameters.
        /// </summary>
        private static int m_inCombatHash = Animator.StringToHash("InCombat");
        private static int m_actionQueuedHash = Animator.StringToHash("ActionQueued");
        private static int m_directionHash = Animator.StringToHash("Direction");
        private static int m_environmentTriggerHash = Animator.StringToHash("EnvironmentTrigger");
        private static int s_speedMultiplierHash = Animator.StringToHash("SpeedMultiplier");
        private static int s_deathTypeHash = Animator.StringToHash("DeathType");
        private static int s_hitTypeHash = Animator.StringToHash("HitType");

        /// <summary>
        /// Parallel arrays filled once by the static constructor: index i of
        /// s_AllAnimationParameterTypes gives the Animator parameter type for the hash at index i
        /// of s_AllAnimationParameters. The idle tag hash is not part of the list.
        /// </summary>
        public static int[] s_AllAnimationParameters = null;
        public static AnimatorControllerParameterType[] s_AllAnimationParameterTypes = null;

        /// <summary>
        /// Static field initializers run before this body, so the hash tables are already filled.
        /// Index 0 of AnimationHashTable and ReactionTable, the empty-string placeholder, is
        /// skipped, while every AnimationTriggerNames entry is kept: 3 integer parameters, 11
        /// reaction triggers, 10 animation triggers and then 37 named parameters, 61 pairs in all.
        /// </summary>
        static AnimationController()
        {
            List<int> parameters = new List<int>();
            List<AnimatorControllerParameterType> parameterTypes = new List<AnimatorControllerParameterType>();

            // Animation types are integers
            for (int i = 1; i < AnimationHashTable.Length; ++i)
            {
                parameters.Add(AnimationHashTable[i]);
                parameterTypes.Add(AnimatorControllerParameterType.Int);
            }

            // Reactions are triggers
            for (int i = 1; i < ReactionTable.Length; ++i)
            {
                parameters.Add(ReactionTable[i]);
                parameterTypes.Add(AnimatorControllerParameterType.Trigger);
            }

            // Animation triggers
            for (int i = 0; i < AnimationTriggerNames.Length; ++i)
            {
                parameters.Add(AnimationTriggerNames[i]);
                parameterTypes.Add(AnimatorControllerParameterType.Trigger);
            }

            // Remaining animator parameters, paired by position
            int[] namedHashes =
            {
                s_offhandHash,
                s_raceHash,
                s_femaleHash,
                s_personalityHash,
                s_statusHash,
                s_environmentHash,
                s_turnRateHash,
                s_primaryStanceHash,
                s_secondaryStanceHash,
                s_formHash,
                s_speedHash,
                s_walkHash,
                s_healthHash,
                s_injuryCountHash,
                s_reloadTimeHash,
                s_stopDistanceHash,
                s_loopHash,
                s_instantHash,
                s_talkHash,
                s_hasFullHelmHash,
                s_moveEarsHash,
                s_walk_SlogHash,
                s_hitAngleHash,
                s_target_DistHash,
                s_emergeHash,
                s_jumpTypeHash,
                s_dialogueHash,
                s_sneakHash,
                s_randomFixedHash,
                s_randomIntervalHash,
                m_inCombatHash,
                m_actionQueuedHash,
                m_directionHash,
                m_environmentTriggerHash,
                s_speedMultiplierHash,
                s_deathTypeHash,
                s_hitTypeHash
            };

            // Must have exactly as many entries as namedHashes and in the same order, since the
            // two arrays are appended side by side; a missing or extra entry shifts every later
            // type onto the wrong hash.
            AnimatorControllerParameterType[] namedTypes =
            {
                AnimatorControllerParameterType.Bool,       // Offhand
                AnimatorControllerParameterType.Int,        // Race
                AnimatorControllerParameterType.Bool,       // Female
                AnimatorControllerParameterType.Int,        // Personality
                AnimatorControllerParameterType.Int,        // Status
                AnimatorControllerParameterType.Int,        // Environment
                AnimatorControllerParameterType.Float,      // TurnRate
                AnimatorControllerParameterType.Int,        // PrimaryStance
                AnimatorControllerParameterType.Int,        // SecondaryStance
                AnimatorControllerParameterType.Int,        // Form
                AnimatorControllerParameterType.Float,      // Speed
                AnimatorControllerParameterType.Bool,       // Walk
                AnimatorControllerParameterType.Float,      // Health
                AnimatorControllerParameterType.Int,        // InjuryCount
                AnimatorControllerParameterType.Float,      // ReloadTime
                AnimatorControllerParameterType.Float,      // StopDistance
                AnimatorControllerParameterType.Bool,       // Loop
                AnimatorControllerParameterType.Bool,       // Instant
                AnimatorControllerParameterType.Bool,       // Talk
                AnimatorControllerParameterType.Bool,       // HasFullHelm
                AnimatorControllerParameterType.Bool,       // MoveEars
                AnimatorControllerParameterType.Float,      // Walk_Slog
                AnimatorControllerParameterType.Float,      // HitAngle
                AnimatorControllerParameterType.Float,      // Target_Dist
                AnimatorControllerParameterType.Int,        // Emerge
                AnimatorControllerParameterType.Int,        // JumpType
                AnimatorControllerParameterType.Int,        // Dialogue
                AnimatorControllerParameterType.Bool,       // Sneak
                AnimatorControllerParameterType.Float,      // RandomFixed
                AnimatorControllerParameterType.Float,      // RandomInterval
                AnimatorControllerParameterType.Bool,       // InCombat
                AnimatorControllerParameterType.Bool,       // ActionQueued
                AnimatorControllerParameterType.Float,      // Direction
                AnimatorControllerParameterType.Trigger,    // EnvironmentTrigger
                AnimatorControllerParameterType.Float,      // SpeedMultiplier
                AnimatorControllerParameterType.Int,        // DeathType
                AnimatorControllerParameterType.Int         // HitType
            };

            // Appending both named arrays after the three loops keeps the two lists the same
            // length, so pairing by position still holds.
            parameters.AddRange(namedHashes);
            parameterTypes.AddRange(namedTypes);

            s_AllAnimationParameters = parameters.ToArray();
            s_AllAnimationParameterTypes = parameterTypes.ToArray();
        }
        #endregion

        #region Event Usage Tracking
        /// <summary>
        /// One bit per AnimEvent value, cleared at each OnyxUpdate. Guarded event handlers check
        /// and then set their bit, so each of those events is acted on at most once between two
        /// clears even when several blended clips raise it.
        /// </summary>
        protected BitArray m_eventUsed = new BitArray((int)AnimEvent.Last);
        #endregion

        //DEBUG
        private static bool m_debuggingAnimation = false;
        /// <summary>
        /// Static, so the flag is shared by every AnimationController instance.
        /// </summary>
        public static bool DebuggingAnimation { get { return m_debuggingAnimation; } set { m_debuggingAnimation = value; } }

        // Animation info
        private Mover m_mover;
        /// <summary>
        /// Reaction last sent by PlayReaction. OnyxLateUpdate resets it to None once layer 0 is out
        /// of transition and that reaction no longer plays; while it is not None, Interrupt,
        /// ClearInterrupt, PlayDodge and PlayParry do nothing.
        /// </summary>
        private ReactionType m_currentReaction = ReactionType.None;

        // Random values
        private float m_randomTimer = 0.0f;

        // Animation params must be cached for later use when bound.
        private float m_turnRate = 0.0f;
        private bool m_updateTurnRate = false;          // Flag for turnRate since 0 turn rate need to be set
        /// <summary>
        /// Set through IsAnimationFrozen; when true, UpdateTimeScale and UpdateMovement drive the
        /// player's time scale to 0, unless CutsceneSpeed is set in the UpdateMovement path.
        /// </summary>
        private bool m_isAnimationFrozen = false;

        /// <summary>
        /// Remembered by PlayAnimation and written to the Offhand parameter when the player reports
        /// an animation set; OnAnimationCleared and ClearAnimationTypes write false instead.
        /// </summary>
        private bool m_isOffhandAnimation;

        /// <summary>
        /// Stances are stored even while no Animator is bound, so BindComponents can write them to
        /// a newly bound Animator.
        /// </summary>
        private int m_primaryStance = 0;
        private int m_secondaryStance = 0;

        /// <summary>
        /// Last values sent to the animator by the cached setters further down; each is paired with
        /// one of the caching flags below.
        /// </summary>
        private float m_movementSpeed = 0.0f;
        private float m_distanceToDestination = 0.0f;
        private float m_targetDistance = 0.0f;
        private float m_healthRatio = 0.0f;
        private int m_injuryCount = 0;
        private bool m_walking = false;
        private bool m_inCombat = false;
        private bool m_isActionQueued = false;

        // Caching flags.  Ensures that a value is forced at least once after a bind.
        private bool m_movementSpeedCached = false;
        private bool m_distanceToDestinationCached = false;
        private bool m_targetDistanceCached = false;
        private bool m_healthRatioCached = false;
        private bool m_injuryCountCached = false;
        private bool m_walkingCached = false;
        private bool m_inCombatCached = false;
        private bool m_isActionQueuedCached = false;
        private bool m_turnRateCached = false;

        /// <summary>
        /// Weapon passed to the most recent accepted PlayParry, later raised as the sender of
        /// OnEventParry when the parry animation event arrives.
        /// </summary>
        private Weapon m_weaponToParry;

        /// <summary>
        /// When not None, InitBodyType writes this race to the Race parameter in place of
        /// NPCAppearance.RacialBodyType.
        /// </summary>
        public Race RacialBodyTypeOverride = Race.None;

        // Cinematic & Object Animation
        // Name of the animation state the current props should be attached to
        // zero if no props are held
        private int m_currentPropAnimationHash = 0;

        /// <summary>
        /// True whenever m_needsBinding is false, which both BindComponents and OnyxDisable set.
        /// </summary>
        public bool IsInitialized { get { return !m_needsBinding; } }

        // InCombat Driver
        public bool InCombat
        {
            get { return m_inCombat; }
            set
            {
                // assigning defaults to paperdoll during initialization, so always set it this one time.
                if (m_isPaperDoll)
                {
                    m_animPlayer.SetBool(m_inCombatHash, value);
                }

                // Non-paperdoll objects write the parameter only on a change or on the first write
                // after a bind, and only that same case plays the Equip overlay on entering
                // combat, so setting true twice in a row plays it once.
                if (m_inCombat != value || m_inCombatCached == false)
                {
                    if (!m_isPaperDoll)
                    {
                        m_animPlayer.SetBool(m_inCombatHash, value);
                    }

                    // play overlay animation
                    if (value)
                    {
                        // replace 'Equip' Ambient Animation with Combat animation
                        PlayEquip();
                    }
                    m_inCombat = value;
                    m_inCombatCached = true;
                }
            }
        }

        public bool IsActionQueued
        {
            get { return m_isActionQueued; }
            set
            {
                // The flag is written only on a change or on the first write after a bind, keeping
                // repeated identical values from reaching the animator.
                if (m_isActionQueued != value || m_isActionQueuedCached == false)
                {
                    m_isActionQueued = value;
                    m_isActionQueuedCached = true;

                    m_animPlayer.SetBool(m_actionQueuedHash, value);
                }
            }
        }

        /// <summary>
        /// Set by Interrupt and CancelAction; while true, AnimEventHit ignores Hit events from
        /// clips blended below full weight. OnyxLateUpdate clears it once HitInterruptTime has
        /// passed and every current layer-0 clip is at full weight.
        /// </summary>
        bool m_hitInterrupted = false;
        float m_interruptTimer = 0;
        /// <summary>
        /// Seconds the interrupt stays active before clip weights are checked; at 50 frames per
        /// second that is about five late updates.
        /// </summary>
        const float HitInterruptTime = 0.1f;

        /// <summary>
        /// SetSneaking copies the sneaking state into this property.
        /// </summary>
        public bool ForceCombatIdle { get; set; }

        /// <summary>
        /// Detected in OnyxStart. A paperdoll writes InCombat to the animator on every set and
        /// counts its random timer with unscaled time.
        /// </summary>
        protected bool m_isPaperDoll = false;

        // Anim Player
        protected AnimationPlayer m_animPlayer = new AnimationPlayer();
        public AnimationPlayer AnimPlayer { get { return m_animPlayer; } set { m_animPlayer = value; } }

        /// <summary>
        /// Reads and writes the Animator held by the player; this setter itself does not call
        /// BindComponents, so stances, body type and cache flags are not refreshed by it.
        /// </summary>
        public Animator Avatar
        {
            get { return m_animPlayer.Avatar; }
            set { m_animPlayer.Avatar = value; }
        }

        /// <summary>
        /// These cast the player's integer types to AnimationType, so the numbers follow the
        /// AnimationTable indexes, with 0 as the empty placeholder.
        /// </summary>
        public AnimationType DesiredAnimationType { get { return (AnimationType)m_animPlayer.DesiredAnimationType; } }
        public string DesiredAnimationName { get { return m_animPlayer.DesiredAnimationName; } }
        public int DesiredVariation { get { return m_animPlayer.DesiredVariation; } }
        public AnimationType CurrentAnimationType { get { return (AnimationType)m_animPlayer.CurrentAnimationType; } }
        public string CurrentAnimationName { get { return m_animPlayer.CurrentAnimationName; } }
        public int CurrentVariation { get { return m_animPlayer.CurrentVariation; } }
        public ReactionType CurrentReaction { get { return m_currentReaction; } }

        public float TimeScale
        {
            get { return m_timeScale; }
            set
            {
                // Stores the value and applies it at once through UpdateTimeScale; with no
                // Animator bound it is only stored.
                m_timeScale = value;
                UpdateTimeScale();
            }
        }

        public bool IsAnimationFrozen
        {
            get { return m_isAnimationFrozen; }
            set
            {
                // Applied at once through UpdateTimeScale; unfreezing restores m_timeScale, not
                // any multiplier UpdateMovement had been writing.
                m_isAnimationFrozen = value;
                UpdateTimeScale();
            }
        }

        #region IOnyxBehavior Methods
        /// <summary>
        /// Starts the random timer at a full RandomUpdateTime, hooks the player's set and cleared
        /// notifications that keep the Offhand parameter in step, and records whether this object
        /// is a paperdoll.
        /// </summary>
        protected override void OnyxStart()
        {
            base.OnyxStart();

            // Init Randoms
            m_randomTimer = RandomUpdateTime;

            m_animPlayer.OnAnimationSet += new AnimationPlayer.AnimationChangedEvent(OnAnimationSet);
            m_animPlayer.OnAnimationCleared += new AnimationPlayer.AnimationChangedEvent(OnAnimationCleared);


            m_isPaperDoll = Paperdoll.IsObjectPaperdoll(gameObject);
        }

        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();

            // Unsubscribing with fresh delegate instances works because delegates compare equal by
            // target and method, so the handlers added in OnyxStart are removed before the player
            // is destroyed.
            m_animPlayer.OnAnimationSet -= new AnimationPlayer.AnimationChangedEvent(OnAnimationSet);
            m_animPlayer.OnAnimationCleared -= new AnimationPlayer.AnimationChangedEvent(OnAnimationCleared);
            m_animPlayer.Destroy();
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            // Marks for rebind so the next OnyxUpdate binds to whichever Animator is present after
            // re-enabling.
            m_needsBinding = true;
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();

            m_needsBinding = false;
        }

        protected override void OnyxValidate()
        {
            base.OnyxValidate();

            // Reapplies race, gender and personality; InitBodyType changes nothing until a
            // humanoid Animator is bound.
            InitBodyType();
        }


        #endregion

        #region Manual Bind
        /// <summary>
        /// Forces a full bind now rather than on the next update: setting the flag defeats the
        /// early exit in BindComponents, which then fetches the Animator again, reapplies body type
        /// and stances, and resets every cache flag.
        /// </summary>
        public void ResetBinding()
        {
            m_needsBinding = true;
            BindComponents();
        }
        #endregion

        #region Query Methods
        public float GetCurrentAnimationLength()
        {
            return m_animPlayer.GetCurrentAnimationLength();
        }

        public bool IsPlayingAnimation(AnimationType animation, AttackVariationGameData variation)
        {
            // Looks up the lower-case name for the type and passes the variation's Index as the
            // variation number.
            return m_animPlayer.IsPlayingAnimation(AnimationTableLowerCase[(int)animation], variation.Index);
        }

        public bool IsPlayingAnimation(AnimationType animation, int variation)
        {
            return m_animPlayer.IsPlayingAnimation(AnimationTableLowerCase[(int)animation], variation);
        }

        public virtual bool IsPlayingAnimation(ReactionType reaction)
        {
            // Checks by tag, not by state name, using the lower-case reaction string;
            // OnyxLateUpdate relies on this to decide whether the current reaction has finished.
            return m_animPlayer.IsPlayingAnimationWithTag(ReactionTableLowerCase[(int)reaction]);
        }

        public bool IsAnimationPending()
        {
            return m_animPlayer.IsAnimationPending();
        }
        #endregion

        #region Execution Methods
        public void ClearReactions()
        {
            // reset loop flag
            Loop = false;

            // Loop is reset even when no reaction is active; the pending flag is cleared only when
            // a reaction was actually dropped.
            if (m_currentReaction != ReactionType.None)
            {
                m_currentReaction = ReactionType.None;

                // Must clear the pending flag to allow new information
                m_animPlayer.ClearPendingFlag();
            }
        }

        public void ClearAnimationTypes()
        {
            // reset loop flag
            Loop = false;

            if (m_animPlayer.Avatar)
            {
                // Zeroes the three animation-type integers, starting at 1 because index 0 is the
                // empty placeholder; skipped with no Animator bound, while the time scale and
                // player reset below happen either way.
                for (int i = 1; i < AnimationHashTable.Length; ++i)
                {
                    m_animPlayer.SetInteger(AnimationHashTable[i], 0);
                }

                m_animPlayer.SetBool(s_offhandHash, false);
            }

            // Sets the player's time scale to 1 directly rather than to m_timeScale, so a value
            // set earlier through TimeScale is not reapplied here.
            m_animPlayer.TimeScale = 1.0f;
            m_animPlayer.Reset();
        }

        private void UpdateTimeScale()
        {
            // Frozen wins over m_timeScale. A write happens only when the value differs, and for
            // freezing only when the current scale is above float.Epsilon, so repeated calls leave
            // an already matching scale alone.
            if (Avatar != null)
            {
                if (!IsAnimationFrozen)
                {
                    if (m_animPlayer.TimeScale != m_timeScale)
                    {
                        m_animPlayer.TimeScale = m_timeScale;
                    }
                }
                else
                {
                    if (m_animPlayer.TimeScale > float.Epsilon)
                    {
                        m_animPlayer.TimeScale = 0.0f;
                    }
                }
            }
        }
        #endregion

        #region Notifications from Animator
        void OnAnimationSet(AnimationPlayer sender, AnimationPlayer.AnimationArgs args)
        {
            // Called by the player when an animation is set; copies the offhand choice made by the
            // last PlayAnimation into the Offhand parameter.
            m_animPlayer.SetBool(s_offhandHash, m_isOffhandAnimation);
        }

        void OnAnimationCleared(AnimationPlayer sender, AnimationPlayer.AnimationArgs args)
        {
            m_animPlayer.SetBool(s_offhandHash, false);
        }
        #endregion

        #region Init Methods
        public void InitBodyType()
        {
            // Runs only for a bound humanoid Animator. Race comes from RacialBodyTypeOverride or
            // NPCAppearance, helm and ear flags from NPCAppearance, the Female flag from
            // GenderOverride or CharacterStats, and Personality only when the stats carry
            // non-empty personality data; a missing component skips its part.
            if (m_animPlayer != null && m_animPlayer.Avatar != null && m_animPlayer.Avatar.isHuman)
            {
                CharacterStats stats = GetComponent<CharacterStats>();
                NPCAppearance appear = GetComponent<NPCAppearance>();

                // Initialize Race
                if (appear)
                {
                    m_animPlayer.SetInteger(s_raceHash, (int)(RacialBodyTypeOverride == Race.None ? appear.RacialBodyType : RacialBodyTypeOverride));
                    HasFullHelm = appear.HideFacialHair;
                    MoveEars = appear.MoveEars;
                }

                // Initialize via Stats
                if (stats)
                {
                    // Gender
                    m_animPlayer.SetBool(s_femaleHash, GenderOverride == Gender.Neuter ? stats.Gender == Gender.Female : GenderOverride == Gender.Female);

                    // Personality
                    if (stats.PersonalityData != null && !stats.PersonalityData.IsEmpty())
                    {
                        m_animPlayer.SetInteger(s_personalityHash, stats.PersonalityData.Value);
                    }
                }
            }
        }
        #endregion

        #region Setup Methods
        public void SetStatusEffect(StatusEffectAnimType animType)
        {
            // The status is stored as an integer in the Status parameter; GetStatusEffect reads it
            // back, and the flinch, dodge and parry methods refuse to play when it is Fear.
            m_animPlayer.SetInteger(s_statusHash, (int)animType);
        }

        private StatusEffectAnimType GetStatusEffect()
        {
            return (StatusEffectAnimType)m_animPlayer.GetInteger(s_statusHash);
        }

        public void SetEnvironment(EnvironmentAnimType animType)
        {
            m_animPlayer.SetInteger(s_environmentHash, (int)animType);
        }

        public void PlayDelayedTrigger(int triggerNameHash, float delay)
        {
            // A delay of exactly 0 fires the trigger now. Any other delay queues it unless that
            // hash is already waiting, in which case the new request is dropped and the earlier
            // delay stands; two calls for one hash with 0.5 and then 0.1 fire once, after 0.5
            // seconds.
            if (delay == 0)
            {
                m_animPlayer.SetTrigger(triggerNameHash);
            }
            else
            {
                // don't delay if we're already waiting for this trigger
                for (int i = 0; i < m_delayedTriggers.Count; ++i)
                {
                    if (m_delayedTriggers[i].Matches(triggerNameHash))
                    {
                        return;
                    }
                }
                m_delayedTriggers.Add(new DelayedTrigger(triggerNameHash, delay));
            }
        }

        public void PlayTrigger(AnimationTrigger triggerType)
        {
            m_animPlayer.SetTrigger(AnimationTriggerNames[(int)triggerType]);
        }

        public static Animator GetPrimaryAnimator(GameObject character)
        {
            // Prefers an Animator on the object itself and only then searches its children, so a
            // root Animator wins over any nested one; the result is null when neither exists.
            Animator anim = character.GetComponent<Animator>();
            if (anim)
            {
                return anim;
            }
            return character.GetComponentInChildren<Animator>();
        }
        #endregion

        #region Bind Components
        public void BindComponents()
        {
            // Skips only when already bound and an Animator is present; a lost Animator forces a
            // fresh lookup even without a rebind request.
            if (m_needsBinding == false && m_animPlayer.Avatar != null)
                return;

            Animator anim = GetPrimaryAnimator(gameObject);

            m_animPlayer.BindComponents(anim);
            m_needsBinding = false;

            // Initialize new avatar
            if (m_animPlayer.Avatar != null)
            {
                m_animPlayer.Avatar.logWarnings = false;

                if (m_animPlayer.Avatar.isHuman)
                {
                    InitBodyType();
                }

                // Re-inject stances
                SetPrimaryStance(m_primaryStance);
                SetSecondaryStance(m_secondaryStance);
            }

            // Reset caching flags
            m_movementSpeedCached = false;
            // Clearing every cache flag makes the next write of each cached value reach the new
            // Animator even when it equals the old one: a MovementSpeed of 2.0 set before the bind
            // is sent again when set to 2.0 afterwards.
            m_distanceToDestinationCached = false;
            m_targetDistanceCached = false;
            m_healthRatioCached = false;
            m_injuryCountCached = false;
            m_walkingCached = false;
            m_inCombatCached = false;
            m_isActionQueuedCached = false;
            m_turnRateCached = false;

            // The Mover is fetched again on each bind; UpdateMovement does nothing while it is
            // null.
            m_mover = GetComponent<Mover>();
        }
        #endregion

        #region Update Methods
        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            // Force a rebind
            if (m_needsBinding)
            {
                // Binds on the first update after enabling or a rebind request. RandomFixed is
                // drawn only here, so it stays constant until the next bind made by this method,
                // while RandomInterval is redrawn later on its timer.
                BindComponents();

                // initialize to random values on first bind.
                RandomFixed = UnityEngine.Random.Range(0f, 1f);
                RandomInterval = UnityEngine.Random.Range(0f, 1f);

                m_needsBinding = false;
            }

            // notify all delayed triggers
            for (int i = m_delayedTriggers.Count - 1; i >= 0; --i)
            {
                // Counting down from the end lets RemoveAt drop a fired entry without shifting
                // ones not yet visited. This runs before the Avatar check below, so delayed
                // triggers still count down and fire while no Animator is bound.
                m_delayedTriggers[i].Update();
                if (m_delayedTriggers[i].IsComplete)
                {
                    m_animPlayer.SetTrigger(m_delayedTriggers[i].TriggerNameHash);
                    m_delayedTriggers.RemoveAt(i);
                }
            }

            // reset event usage tracking
            m_eventUsed.SetAll(false);

            // Skip update if we aren't bound
            if (m_animPlayer.Avatar == null)
                return;

            // update time, use unscaledDeltaTime for paperDoll so they don't get paused
            if (m_isPaperDoll == true)
            {
                m_randomTimer -= Time.unscaledDeltaTime;
            }
            else
            {
                m_randomTimer -= Time.deltaTime;
            }

            // Randoms
            if (m_randomTimer <= 0.0f)
            {
                // Only RandomInterval is redrawn on the timer. Resetting to the full
                // RandomUpdateTime discards any overshoot, so a frame that lands at -0.02 still
                // waits a full period for the next draw.
                RandomInterval = UnityEngine.Random.Range(0f, 1f);

                m_randomTimer = RandomUpdateTime;
            }

            // UpdateMovement runs before m_animPlayer.Update, so this frame's speed and time-scale
            // writes precede that call.
            UpdateMovement();

            // A non-zero hash is the tag recorded by AnimEventEquipProps; once no playing
            // animation carries that tag, the props are removed and the hash reset to 0.
            if (m_currentPropAnimationHash != 0)
            {
                // The state the props are equipped to is no longer playing so clear the props
                if (!m_animPlayer.IsPlayingAnimationWithTag(m_currentPropAnimationHash))
                {
                    ClearProps();
                }
            }

            // Update animator
            m_animPlayer.Update();
        }

        protected override void OnyxLateUpdate()
        {
            // Reaction bookkeeping comes first and returns early, so while a reaction is playing
            // or layer 0 is in transition, the turn rate push and the hit-interrupt countdown
            // below are skipped for that frame.
            base.OnyxLateUpdate();

            // Check reaction ending then update loop flag
            if (m_currentReaction != ReactionType.None)
            {
                // Transitioning to a different animation
                if (m_animPlayer.Avatar.IsInTransition(0))
                {
                    // ReactionType not reset since animation transitions are not deterministic
                    return;
                }

                // Reaction is still playing
                if (IsPlayingAnimation(m_currentReaction))
                {
                    return;
                }

                // Revert to previous effect, reset loop flag
                m_currentReaction = ReactionType.None;
            }

            // Update turn rate if set
            if (m_updateTurnRate)
            {
                // The stored rate is sent and then zeroed, so later frames send 0 until TurnRate
                // receives a different value; since m_turnRate is now 0, assigning 0 again does
                // not count as a change.
                m_animPlayer.SetFloat(s_turnRateHash, m_turnRate);
                m_turnRate = 0.0f;
            }

            if (m_hitInterrupted)
            {
                if (m_interruptTimer > 0)
                {
                    m_interruptTimer -= Time.deltaTime;
                }
                else
                {
                    bool allClear = true;

                    // After the timer runs out, the interrupt ends only on a frame where every
                    // clip on layer 0 has full weight; any clip still blending in or out keeps it
                    // active. A null or empty clip list counts as clear.
                    AnimatorClipInfo[] animStates = m_animPlayer.Avatar.GetCurrentAnimatorClipInfo(0);

                    if (animStates != null)
                    {
                        for (int i = 0; i < animStates.Length; ++i)
                        {
                            if (animStates[i].weight < 1.0f)
                            {
                                allClear = false;
                            }
                        }
                    }

                    if (allClear == true)
                    {
                        m_hitInterrupted = false;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while a reaction is active. The Interrupt trigger is set before
        /// ClearAnimationTypes zeroes the animation types and resets the player, and the
        /// hit-interrupt window starts at HitInterruptTime.
        /// </summary>
        public void Interrupt()
        {
            // Cannot interrupt if animPlayer isn't initialized, or actively playing a reaction
            if (m_animPlayer != null && m_currentReaction == ReactionType.None)
            {
                m_hitInterrupted = true;
                m_interruptTimer = HitInterruptTime;

                PlayTrigger(AnimationTrigger.Interrupt);
                ClearAnimationTypes();
            }
        }

        /// <summary>
        /// Unlike Interrupt, this also runs during a reaction and leaves the animation-type
        /// parameters alone, while starting the same hit-interrupt window.
        /// </summary>
        public void CancelAction()
        {
            // Cannot interrupt if animPlayer isn't initialized
            if (m_animPlayer != null)
            {
                m_hitInterrupted = true;
                m_interruptTimer = HitInterruptTime;

                PlayTrigger(AnimationTrigger.CancelAction);
            }
        }

        public void ClearInterrupt()
        {
            // Cannot interrupt if animPlayer isn't initialized, or actively playing a reaction
            if (m_animPlayer != null && m_currentReaction == ReactionType.None)
            {
                // Withdraws the Interrupt trigger under the same no-reaction condition that
                // Interrupt uses.
                m_animPlayer.ClearTrigger(AnimationTriggerNames[(int)AnimationTrigger.Interrupt]);
            }
        }

        public void PlayFlinch()
        {
            // Status is read back from the animator, so the check sees whatever SetStatusEffect
            // last wrote.
            StatusEffectAnimType currentStatus = GetStatusEffect();

            // No flinch when owning character is in a fear state
            if (currentStatus == StatusEffectAnimType.Fear)
            {
                return;
            }

            PlayTrigger(AnimationTrigger.Flinch);
        }

        public void PlayDodge()
        {
            StatusEffectAnimType currentStatus = GetStatusEffect();

            // No dodge when owning character is in a fear state
            // Or if our reaction isn't set to something NONE
            // This second check fixes an issue where a pet could play dodge while
            // dying (or similar reaction animation) and not properly transition out.
            if (currentStatus == StatusEffectAnimType.Fear || CurrentReaction != ReactionType.None)
            {
                return;
            }

            PlayTrigger(AnimationTrigger.Dodge);
        }

        public void PlayParry(Weapon weaponToParry)
        {
            // The weapon is stored only when the trigger is actually sent, so a refused parry
            // leaves the previous weapon for OnEventParry.
            StatusEffectAnimType currentStatus = GetStatusEffect();

            // No parry when owning character is in a fear state
            // Or if any other reaction animation is playing
            if (currentStatus == StatusEffectAnimType.Fear || CurrentReaction != ReactionType.None)
            {
                return;
            }

            m_weaponToParry = weaponToParry;
            PlayTrigger(AnimationTrigger.Parry);
        }

        public void PlayEquip()
        {
            // Forces the active ambient to release its props even when its data would keep them,
            // which also blends back to the default controller; with no ambient only props are
            // cleared. The Equip trigger is sent in both cases.
            if (ActiveAmbient != null)
            {
                StopAmbientAnimation(ActiveAmbient, true);
            }
            else
            {
                ClearProps();
            }

            PlayTrigger(AnimationTrigger.Equip);
        }

        protected void UpdateMovement()
        {
            // Runs only while the current animation type is 0, the empty placeholder, and a Mover
            // is present. Speed always comes from the mover; the time scale follows CutsceneSpeed
            // when it is 0 or more, otherwise the mover's multiplier unless frozen, in which case
            // it drops to 0. This replaces any TimeScale value while those conditions hold.
            if (m_animPlayer.Avatar != null && m_animPlayer.CurrentAnimationType == 0)
            {
                if (m_mover != null)
                {
                    MovementSpeed = m_mover.AnimationSpeed;

                    float currentTimeScale = m_animPlayer.TimeScale;

                    if (CutsceneSpeed >= 0)
                    {
                        // Set to cutscene speed, no more changing it!
                        if (currentTimeScale != CutsceneSpeed)
                        {
                            m_animPlayer.TimeScale = CutsceneSpeed;
                        }
                    }
                    else if (!IsAnimationFrozen)
                    {
                        float speedMultiplier = m_mover.AnimSpeedMultiplier;
                        if (currentTimeScale != speedMultiplier)
                        {
                            m_animPlayer.TimeScale = speedMultiplier;
                        }
                    }
                    else if (currentTimeScale > float.Epsilon)
                    {
                        // Frozen
                        m_animPlayer.TimeScale = 0.0f;
                    }
                }
            }
        }
        #endregion

        #region Blend Methods
        public void ClearCurrentAnimation()
        {
            m_animPlayer.Clear();
        }

        public void PlayAnimation(AnimationType animation, int variation)
        {
            PlayAnimation(animation, variation, 1.0f, false);
        }

        public void PlayAnimation(AnimationType animation, int variation, float timeScale)
        {
            PlayAnimation(animation, variation, timeScale, false);
        }

        public void PlayAnimation(AnimationType animation, int variation, float timeScale, bool isOffhandAnimation)
        {
            // The offhand flag is only stored here; OnAnimationSet writes it when the player
            // reports the new animation. The name passed comes from the mixed-case AnimationTable.
            m_isOffhandAnimation = isOffhandAnimation;

            m_animPlayer.PlayAnimation((int)animation, AnimationTable[(int)animation], variation, timeScale);
        }

        public virtual void PlayReaction(ReactionType reaction)
        {
            // Does nothing without an Animator or when the same reaction is already current, so
            // repeated calls for one reaction send a single trigger until OnyxLateUpdate or
            // ClearReactions resets it.
            if (m_animPlayer.Avatar == null || m_currentReaction == reaction)
                return;

            // Dying while a Knockdown or GroundImpact reaction is playing sends the DeadProne
            // trigger instead, but m_currentReaction still records Dead.
            if (reaction == ReactionType.Dead && (IsPlayingAnimation(ReactionType.Knockdown) || IsPlayingAnimation(ReactionType.GroundImpact)))
            {
                m_animPlayer.SetTrigger(ReactionTable[(int)ReactionType.DeadProne]);
            }
            else
            {
                m_animPlayer.SetTrigger(ReactionTable[(int)reaction]);
            }

            m_currentReaction = reaction;

            // Must clear the pending flag to allow new information
            m_animPlayer.ClearPendingFlag();
        }

        public bool IsTransitioningToIdle()
        {
            // Tests against the "idle" tag hash, which is not registered in
            // s_AllAnimationParameters.
            return m_animPlayer != null && m_animPlayer.IsTransitioningToAnimationWithTag(s_idleHash);
        }

        public void SetPrimaryStance(int stance)
        {
            m_primaryStance = stance;

            if (m_animPlayer.Avatar != null)
            {
                m_animPlayer.SetInteger(s_primaryStanceHash, stance);
            }
        }

        public void SetSecondaryStance(int stance)
        {
            m_secondaryStance = stance;

            if (m_animPlayer.Avatar != null)
            {
                m_animPlayer.SetInteger(s_secondaryStanceHash, stance);
            }
        }

        // Rogue only
        public void SetFormVariation(int form)
        {
            // Unlike the stances, the form is not stored, so nothing writes it again after a bind
            // and a call made with no Animator bound is lost.
            if (m_animPlayer.Avatar != null)
            {
                m_animPlayer.SetInteger(s_formHash, form);
            }
        }

        public bool BlendToDefaultController()
        {
            // Controller swaps blend over ControllerBlendTime, 0.25 seconds, while
            // InstantBlendToController passes 0. The returned flag is whatever the player reports,
            // which PlayAmbientAnimation uses to decide whether the ambient took hold.
            return m_animPlayer.BlendToDefaultController(ControllerBlendTime);
        }

        public bool BlendToController(RuntimeAnimatorController controller)
        {
            return m_animPlayer.BlendToController(controller, ControllerBlendTime);
        }

        public bool InstantBlendToController(RuntimeAnimatorController controller)
        {
            return m_animPlayer.BlendToController(controller, 0f);
        }
        #endregion

        #region Ambient Animations
        /// <summary>
        /// Pairs an ambient's data with the controller loaded for it; entries are matched by
        /// reference to their AmbientAnimationGameData.
        /// </summary>
        public class AmbientAnimation
        {
            public AmbientAnimationGameData GameData;
            public RuntimeAnimatorController Controller;
        }

        /// <summary>
        /// Every ambient added and not yet removed, including ones that are not playing, so each
        /// controller is loaded once and reused by later adds.
        /// </summary>
        protected List<AmbientAnimation> m_ambientAnimations = new List<AmbientAnimation>();

        /// <summary>
        /// Set while an ambient owns the controller; set back to null when it stops or when its
        /// initial blend fails.
        /// </summary>
        public AmbientAnimation ActiveAmbient { get; private set; }

        /// <summary>
        /// Reuses the cached entry for the same data object or loads its controller and caches it,
        /// then tries to play it. The entry stays cached even when the blend fails and false is
        /// returned.
        /// </summary>
        public bool AddAmbientAnimation(AmbientAnimationGameData animData, bool startMidAnimation)
        {
            // Player AmbientAnimation from data
            AmbientAnimation ambientAnim = GetAmbientAnimationData(animData);
            if (ambientAnim == null)
            {
                ambientAnim = new AmbientAnimation();
                ambientAnim.GameData = animData;
                ambientAnim.Controller = ResourceManager.LoadAsset(animData.Controller, AssetBundleHint.Animation, false, RootObjectContainer.ContainerType.LocalScene) as RuntimeAnimatorController;
                m_ambientAnimations.Add(ambientAnim);
            }

            return PlayAmbientAnimation(ambientAnim, startMidAnimation);
        }

        public void RemoveAmbientAnimation(AmbientAnimationGameData animData)
        {
            // Stops the ambient only if it is the active one, clearing props only if its data
            // asks, then drops it from the cache; unknown data is ignored.
            AmbientAnimation ambientAnim = GetAmbientAnimationData(animData);
            if (ambientAnim == null)
            {
                return;
            }

            StopAmbientAnimation(ambientAnim, false);

            m_ambientAnimations.Remove(ambientAnim);
        }

        private AmbientAnimation GetAmbientAnimationData(AmbientAnimationGameData animData)
        {
            for (int i = 0; i < m_ambientAnimations.Count; ++i)
            {
                if (m_ambientAnimations[i].GameData == animData)
                {
                    return m_ambientAnimations[i];
                }
            }

            return null;
        }

        private bool PlayAmbientAnimation(AmbientAnimation ambientAnim, bool startMidAnimation)
        {
            // Stops any active ambient, equips props and hides weapons before blending, then rolls
            // them back if the blend is refused. The mid-animation path sets the Instant parameter
            // and may show prop slots at once; the normal path clears Instant.
            if (ActiveAmbient != null)
            {
                StopAmbientAnimation(ActiveAmbient, false);
            }

            // if we're starting mid-animation we already have the props
            if (startMidAnimation)
            {
                ClearProps();
            }

            ActiveAmbient = ambientAnim;

            // Prop and weapon changes need an Equipment component; without one only the controller
            // blend happens.
            Equipment equip = GetComponent<Equipment>();
            if (equip != null)
            {
                if (!ambientAnim.GameData.Props.IsEmpty())
                {
                    equip.PushAndEquipProps(ambientAnim.GameData.Props);
                }

                if (ambientAnim.GameData.HideWeapons != WeaponHideType.None)
                {
                    equip.ToggleHideWeapons(true, ambientAnim.GameData.HideWeapons);
                }
            }

            bool succeededOnInitialBlend = false;
            if (startMidAnimation)
            {
                // try to make an instant blend (will fail if controller lacks an instant blend path)
                if (InstantBlendToController(ambientAnim.Controller))
                {
                    Instant = true;
                    FastForwardAmbientAnimation(ambientAnim);
                    succeededOnInitialBlend = true;
                }
            }
            else
            {
                // graceful blend
                if (BlendToController(ambientAnim.Controller))
                {
                    Instant = false;
                    succeededOnInitialBlend = true;
                }
            }

            // Rollback pops the props and unhides all weapon types, not only the ones this ambient
            // hid, and clears ActiveAmbient so a later stop request for this ambient does nothing.
            if (!succeededOnInitialBlend)
            {
                if (equip != null)
                {
                    if (!ambientAnim.GameData.Props.IsEmpty())
                    {
                        equip.PopProp(ambientAnim.GameData.Props);
                    }

                    if (ambientAnim.GameData.HideWeapons != WeaponHideType.None)
                    {
                        // This may be ok for regular use, but when we break out of a cinematic we still need to unhide.
                        equip.ToggleHideWeapons(false, WeaponHideType.All);
                    }
                }

                ActiveAmbient = null;
            }

            return succeededOnInitialBlend;
        }

        private void StopAmbientAnimation(AmbientAnimation ambientAnim, bool forceClearProps)
        {
            // Acts only on the active ambient. Props and hidden weapons are restored when its data
            // sets ClearProps or the caller forces it, and the default controller is blended back
            // in either way.
            if (ActiveAmbient != ambientAnim)
                return;

            if (ambientAnim.GameData.ClearProps || forceClearProps)
            {
                Equipment equip = GetComponent<Equipment>();
                if (equip != null)
                {
                    if (!ambientAnim.GameData.Props.IsEmpty())
                    {
                        equip.PopProp(ambientAnim.GameData.Props);
                    }

                    if (ambientAnim.GameData.HideWeapons != WeaponHideType.None)
                    {
                        equip.ToggleHideWeapons(false, WeaponHideType.All);
                    }
                }
            }

            ActiveAmbient = null;
            
            BlendToDefaultController();
        }

        private void ClearProps()
        {
            // Clears every equipped prop, not just those of one ambient, and forgets the prop tag
            // so OnyxUpdate stops watching it.
            Equipment equip = GetComponent<Equipment>();
            if (equip != null)
            {
                equip.ClearEquippedProps();
            }

            m_currentPropAnimationHash = 0;
        }

        private void FastForwardAmbientAnimation(AmbientAnimation ambientAnim)
        {
            // Raises OnEventShowSlot directly with "PrimaryProp" and "SecondaryProp" for each prop
            // that is set, the same call AnimEventShowSlot makes from an animation event; only
            // done when the data's ShowPropsOnInstant is on and a handler is subscribed.
            if (ambientAnim.GameData.ShowPropsOnInstant && OnEventShowSlot != null)
            {
                if (!DataObject.IsNullOrEmpty(ambientAnim.GameData.Props.PrimaryProp))
                {
                    OnEventShowSlot("PrimaryProp", EventArgs.Empty);
                }
                if (!DataObject.IsNullOrEmpty(ambientAnim.GameData.Props.SecondaryProp))
                {
                    OnEventShowSlot("SecondaryProp", EventArgs.Empty);
                }
            }
        }

        public bool IsPlayingAmbient()
        {
            return ActiveAmbient != null;
        }

        #endregion

        #region AnimatorParamHelpers
        // Set Funcs

        public float MovementSpeed
        {
            get { return m_movementSpeed; }
            set
            {
                // UpdateMovement assigns this every frame its conditions hold; the cache check
                // keeps an unchanged speed from being resent.
                if (value != m_movementSpeed || m_movementSpeedCached == false)
                {
                    m_movementSpeed = value;
                    m_movementSpeedCached = true;

                    m_animPlayer.SetFloat(s_speedHash, value);
                }
            }
        }

        public bool Walk
        {
            get { return m_walking; }
            set
            {
                if (value != m_walking || m_walkingCached == false)
                {
                    m_walking = value;
                    m_walkingCached = true;

                    m_animPlayer.SetBool(s_walkHash, value);
                }
            }
        }

        public float Health
        {
            get { return m_healthRatio; }
            set
            {
                // The health value is passed through as given; no range is enforced here.
                if (value != m_healthRatio || m_healthRatioCached == false)
                {
                    m_healthRatio = value;
                    m_healthRatioCached = true;

                    m_animPlayer.SetFloat(s_healthHash, value);
                }
            }
        }

        public int InjuryCount
        {
            get { return m_injuryCount; }
            set
            {
                if (value != m_injuryCount || m_injuryCountCached == false)
                {
                    m_injuryCount = value;
                    m_injuryCountCached = true;
                
                    m_animPlayer.SetInteger(s_injuryCountHash, value);
                }
            }
        }

        public bool IsPlayingIdle
        {
            get { return m_animPlayer != null && m_animPlayer.IsPlayingAnimationWithTag(s_idleHash); }
        }

        // Get/Set Funcs
        public float ReloadTime
        {
            // Pass-through properties read and write the animator every time with no cached copy,
            // so BindComponents neither resets nor resends them.
            get { return m_animPlayer.GetFloat(s_reloadTimeHash); }
            set { m_animPlayer.SetFloat(s_reloadTimeHash, value); }
        }

        public float DistanceToDestination
        {
            // Written to the StopDistance parameter, not a parameter named after this property.
            get { return m_distanceToDestination; }
            set
            {
                if (value != m_distanceToDestination || m_distanceToDestinationCached == false)
                {
                    m_distanceToDestination = value;
                    m_distanceToDestinationCached = true;

                    m_animPlayer.SetFloat(s_stopDistanceHash, value);
                }
            }
        }

        public bool Loop
        {
            get { return m_animPlayer.GetBool(s_loopHash); }
            set { m_animPlayer.SetBool(s_loopHash, value); }
        }

        public bool Instant
        {
            get { return m_animPlayer.GetBool(s_instantHash); }
            set { m_animPlayer.SetBool(s_instantHash, value); }
        }

        public bool IsTalking
        {
            get { return m_animPlayer.GetBool(s_talkHash); }
            set { m_animPlayer.SetBool(s_talkHash, value); }
        }

        public bool HasFullHelm
        {
            get { return m_animPlayer.GetBool(s_hasFullHelmHash); }
            set { m_animPlayer.SetBool(s_hasFullHelmHash, value); }
        }

        public bool MoveEars
        {
            get { return m_animPlayer.GetBool(s_moveEarsHash); }
            set { m_animPlayer.SetBool(s_moveEarsHash, value); }
        }

        public float SlogWeight
        {
            // Maps to the Walk_Slog parameter.
            get { return m_animPlayer.GetFloat(s_walk_SlogHash); }
            set { m_animPlayer.SetFloat(s_walk_SlogHash, value); }
        }

        public float HitAngle
        {
            get { return m_animPlayer.GetFloat(s_hitAngleHash); }
            set { m_animPlayer.SetFloat(s_hitAngleHash, value); } 
        }
        

        public float TargetDistance
        {
            get { return m_targetDistance; }
            set
            {
                if (value != m_targetDistance || m_targetDistanceCached == false)
                {
                    m_targetDistance = value;
                    m_targetDistanceCached = true;

                    m_animPlayer.SetFloat(s_target_DistHash, value);
                }
            }
        }

        public int EmergeIndex
        {
            get { return m_animPlayer.GetInteger(s_emergeHash); }
            set { m_animPlayer.SetInteger(s_emergeHash, value); }
        }

        public int JumpVariation
        {
            get { return m_animPlayer.GetInteger(s_jumpTypeHash); }
            set { m_animPlayer.SetInteger(s_jumpTypeHash, value); }
        }

        public int DialogueVariation
        {
            get { return m_animPlayer.GetInteger(s_dialogueHash); }
            set { m_animPlayer.SetInteger(s_dialogueHash, value); }
        }

        public float TurnRate
        {
            // Write-only; the value reaches the animator in OnyxLateUpdate, not here.
            set
            {
                if (m_turnRate != value || m_turnRateCached == false)
                {
                    m_turnRate = value;
                    m_turnRateCached = true;

                    // Mark update flag
                    m_updateTurnRate = true;
                }
            }
        }

        public void SetSneaking(bool isSneaking)
        {
            // Besides the Sneak parameter, copies the state into ForceCombatIdle.
            m_animPlayer.SetBool(s_sneakHash, isSneaking);

            ForceCombatIdle = isSneaking;
        }

        public bool IsSneaking()
        {
            return m_animPlayer.GetBool(s_sneakHash);
        }

        // Animation randoms
        public float RandomFixed
        {
            // Not cached, so a new Animator starts without it; OnyxUpdate draws a new value only
            // when it performs the bind itself, and a bind through ResetBinding does not redraw
            // it.
            get { return m_animPlayer.GetFloat(s_randomFixedHash); }
            set { m_animPlayer.SetFloat(s_randomFixedHash, value); }
        }

        public float RandomInterval
        {
            get { return m_animPlayer.GetFloat(s_randomIntervalHash); }
            set { m_animPlayer.SetFloat(s_randomIntervalHash, value); }
        }
        #endregion

        #region Standard Animation Events
        /// <summary>
        /// While a hit interrupt is active, a Hit from a clip below full weight is dropped without
        /// using up the frame's Hit, so a full-weight clip can still send it.
        /// </summary>
        public virtual void AnimEventHit(AnimationEvent animEvent)
        {
            if (m_eventUsed.Get((int)AnimEvent.Hit) == true)
            {
                return;
            }

            if (m_hitInterrupted)
            {
                if (animEvent.animatorClipInfo.weight < 1.0f)
                {
                    return;
                }
            }
            m_eventUsed.Set((int)AnimEvent.Hit, true);
            
            if (OnEventHit != null)
            {
                OnEventHit(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventFootstep()
        {
            if (m_eventUsed.Get((int)AnimEvent.Footstep) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.Footstep, true);

            if (OnEventFootstep != null)
            {
                OnEventFootstep(gameObject, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The sound name is passed as the sender of OnEventAudio; only the first Audio event per
        /// update is forwarded, so a second sound in the same frame is dropped.
        /// </summary>
        public virtual void AnimEventAudio(string sound)
        {
            if (m_eventUsed.Get((int)AnimEvent.Audio) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.Audio, true);

            if (OnEventAudio != null)
            {
                OnEventAudio(sound, EventArgs.Empty);
            }
        }

        public virtual void AnimEventJostle()
        {
            if (m_eventUsed.Get((int)AnimEvent.Jostle) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.Jostle, true);

            if (OnEventJostle != null)
            {
                OnEventJostle(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventHitReact()
        {
            if (m_eventUsed.Get((int)AnimEvent.HitReact) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.HitReact, true);

            if (OnEventHitReact != null)
            {
                OnEventHitReact(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventCancelStart()
        {
            if (m_eventUsed.Get((int)AnimEvent.CancelStart) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.CancelStart, true);

            if (OnEventCancelStart != null)
            {
                OnEventCancelStart(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventCancelEnd()
        {
            if (m_eventUsed.Get((int)AnimEvent.CancelEnd) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.CancelEnd, true);

            if (OnEventCancelEnd != null)
            {
                OnEventCancelEnd(gameObject, EventArgs.Empty);
            }
        }

        public event EventHandler OnEventHit;
        public event EventHandler OnEventHitReact;      //Check if sound event should be played

        public event EventHandler OnEventCancelStart;   //Startup from forced cancel is complete
        public event EventHandler OnEventCancelEnd;     //Recovery from forced cancel is complete

        /// <summary>
        /// Sender is the sound name string rather than a game object.
        /// </summary>
        public event EventHandler OnEventAudio;
        public event EventHandler OnEventFootstep;
        public event EventHandler OnEventJostle;        //Notify surrounding characters to move

        public virtual void AnimEventTargetableToggle()
        {
            if (m_eventUsed.Get((int)AnimEvent.TargetableToggle) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.TargetableToggle, true);

            if (OnTargetableToggled != null)
            {
                OnTargetableToggled(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventPlayFX()
        {
            if (m_eventUsed.Get((int)AnimEvent.PlayFX) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.PlayFX, true);

            if (OnEventPlayFX != null)
            {
                OnEventPlayFX(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventShowSlot(string slot)
        {
            // Slot show and hide events are not guarded by m_eventUsed, so every call is
            // forwarded, with the slot name as sender.
            if (OnEventShowSlot != null)
            {
                OnEventShowSlot(slot, EventArgs.Empty);
            }
        }

        public virtual void AnimEventHideSlot(string slot)
        {
            if (OnEventHideSlot != null)
            {
                OnEventHideSlot(slot, EventArgs.Empty);
            }
        }

        public virtual void AnimEventSheathe() // Remove Weapons
        {
            if (m_eventUsed.Get((int)AnimEvent.Sheathe) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.Sheathe, true);

            // The Sheathe bit is already set when combat blocks the sheathe, so a second Sheathe
            // event in the same frame is ignored as well.
            if (InCombat == true)
            {
                return;
            }

            Equipment equipment = GetComponent<Equipment>();

            // The holster sound plays only when SheatheWeapons reports success.
            if (equipment && equipment.SheatheWeapons(true))
            {
                WeaponAudioManager.Instance.PlayEquip(equipment.CurrentItems.GetSelectedWeaponSet(), equipment.gameObject, WeaponAudioManager.EquipActionType.Holster);
            }

        }

        public virtual void AnimEventUnsheathe() // Equip Weapons
        {
            // Unlike AnimEventSheathe, this has no combat check.
            if (m_eventUsed.Get((int)AnimEvent.Unsheathe) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.Unsheathe, true);

            Equipment equipment = GetComponent<Equipment>();

            if (equipment && equipment.SheatheWeapons(false))
            {
                WeaponAudioManager.Instance.PlayEquip(equipment.CurrentItems.GetSelectedWeaponSet(), equipment.gameObject, WeaponAudioManager.EquipActionType.Equip);
            }
        }

        public virtual void AnimEventScreenShake(AnimationEvent animEvent)
        {
            //Unity bug: Always fires multiple times.
            if (m_eventUsed.Get((int)AnimEvent.ScreenShake) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.ScreenShake, true);

            // if particle effect isn't visible, don't shake
            if (FogOfWar.Instance != null && !FogOfWar.Instance.PointFullyVisible(transform.position))
            {
                return;
            }

            // The event's int parameter is clamped into 0..6 before the cast, so 9 becomes 6 and
            // -2 becomes 0; the float parameter is passed straight through with the looked-up
            // duration.
            int type = Mathf.Clamp(animEvent.intParameter, 0, 6);
            float duration = CameraControl.Instance.GetShakeDuration((ScreenShakeType)type);

            CameraControl.Instance.ScreenShake(duration, animEvent.floatParameter);
        }

        public virtual void AnimEventIncomingAttack()
        {
            if (m_eventUsed.Get((int)AnimEvent.IncomingAttack) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.IncomingAttack, true);

            //Received from EquipmentAttacker
            if (OnEventIncomingAttack != null)
            {
                OnEventIncomingAttack(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventExitController()
        {
            if (m_eventUsed.Get((int)AnimEvent.ExitController) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.ExitController, true);

            // Blends back to the default controller without clearing ActiveAmbient or any props.
            BlendToDefaultController();
        }

        public virtual void AnimEventGoVisible()
        {
            if (m_eventUsed.Get((int)AnimEvent.GoVisible) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.GoVisible, true);

            // Shows through AlphaControl when present, and raises OnEventGoVisible whether or not
            // one exists.
            AlphaControl alpha = GetComponent<AlphaControl>();
            if (alpha)
            {
                alpha.Show();
            }

            if (OnEventGoVisible != null)
            {
                OnEventGoVisible(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventGoInvisible()
        {
            if (m_eventUsed.Get((int)AnimEvent.GoInvisible) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.GoInvisible, true);

            AlphaControl alpha = GetComponent<AlphaControl>();
            if (alpha)
            {
                alpha.Hide();
            }

            if (OnEventGoInvisible != null)
            {
                OnEventGoInvisible(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventAttachTarget()
        {
            if (m_eventUsed.Get((int)AnimEvent.AttachTarget) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.AttachTarget, true);

            if (OnEventAttachTarget != null)
            {
                OnEventAttachTarget(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventDetachTarget()
        {
            if (m_eventUsed.Get((int)AnimEvent.DetachTarget) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.DetachTarget, true);

            if (OnEventDetachTarget != null)
            {
                OnEventDetachTarget(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventVFX(AnimationEvent animEvent)
        {
            if (m_eventUsed.Get((int)AnimEvent.VFX) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.VFX, true);

            if (OnEventVFX != null)
            {
                OnEventVFX(animEvent.intParameter, EventArgs.Empty);
            }
        }

        public virtual void AnimEventClearVFX(AnimationEvent animEvent)
        {
            // Clear events bypass the once-per-frame guard and pass the event's int parameter as
            // sender.
            if (OnEventClearVFX != null)
            {
                OnEventClearVFX(animEvent.intParameter, EventArgs.Empty);
            }
        }

        public virtual void AnimEventParry()
        {
            if (m_eventUsed.Get((int)AnimEvent.Parry) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.Parry, true);

            if (OnEventParry != null)
            {
                // Sends the weapon from the last accepted PlayParry, which can be null if none was
                // accepted.
                OnEventParry(m_weaponToParry, EventArgs.Empty);
            }
        }

        public virtual void AnimEventToggleOcclusion(AnimationEvent animEvent)
        {
            if (m_eventUsed.Get((int)AnimEvent.ToggleOcclusion) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.ToggleOcclusion, true);

            AlphaControl alpha = GetComponent<AlphaControl>();
            if (alpha != null)
            {
                // Any int parameter above 0 enables occlusion; 0 or a negative value disables it.
                alpha.EnableOcclusion(animEvent.intParameter > 0);
            }
        }

        public virtual void AnimEventEquipProps(AnimationEvent animEvent)
        {
            if (m_eventUsed.Get((int)AnimEvent.EquipProps) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.EquipProps, true);

            // Records the tag of the animation now playing; OnyxUpdate clears the props once that
            // tag stops playing.
            m_currentPropAnimationHash = m_animPlayer.GetCurrentAnimationTagHash();

            if (OnEventEquipProps != null)
            {
                OnEventEquipProps(animEvent.intParameter, EventArgs.Empty);
            }
        }

        public virtual void AnimEventPropVFX(AnimationEvent animEvent)
        {
            if (m_eventUsed.Get((int)AnimEvent.PropVFX) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.PropVFX, true);

            if (OnEventPropVFX != null)
            {
                OnEventPropVFX(animEvent, EventArgs.Empty);
            }
        }

        public virtual void AnimEventClearPropVFX(AnimationEvent animEvent)
        {
            if (OnEventClearPropVFX != null)
            {
                OnEventClearPropVFX(animEvent, EventArgs.Empty);
            }
        }

        public virtual void AnimEventGlobalScript(AnimationEvent animEvent)
        {
            if (m_eventUsed.Get((int)AnimEvent.GlobalScript) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.GlobalScript, true);

            // An empty, missing or badly formatted string leaves Guid.Empty, which is still passed
            // to the lookup; each script call found runs in list order with exceptions caught.
            Guid id = Guid.Empty;
            if (!string.IsNullOrEmpty(animEvent.stringParameter))
            {
                try
                {
                    id = new Guid(animEvent.stringParameter);
                }
                catch (FormatException)
                {
                    // null guid is valid
                }
            }

            GlobalScriptData script = ResourceManager.GlobalScriptDataManager.GetGlobalScriptData(id);
            if (script != null)
            {
                // execute the scripts in this global
                List<ScriptCall> scripts = script.ScriptCalls;
                for (int i = 0; i < scripts.Count; ++i)
                {
                    ScriptManager.ExecuteScript(scripts[i], ExceptionMode.Catch);
                }
            }
        }

        public virtual void AnimEventTriggerScript(AnimationEvent animEvent)
        {
            if (m_eventUsed.Get((int)AnimEvent.TriggerScript) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.TriggerScript, true);

            if (OnEventTriggerScript != null)
            {
                OnEventTriggerScript(animEvent.intParameter, EventArgs.Empty);
            }
        }

        public virtual void AnimEventJumpStart(AnimationEvent animEvent)
        {
            if (m_eventUsed.Get((int)AnimEvent.JumpStart) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.JumpStart, true);

            if (OnEventJumpStart != null)
            {
                OnEventJumpStart(animEvent.intParameter, EventArgs.Empty);
            }
        }

        public virtual void AnimEventOverrideTeleport()
        {
            if (m_eventUsed.Get((int)AnimEvent.OverrideTeleport) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.OverrideTeleport, true);

            if (OnEventTeleport != null)
            {
                OnEventTeleport(gameObject, EventArgs.Empty);
            }
        }


        public virtual void AnimEventGrappleHit()
        {
            if (m_eventUsed.Get((int)AnimEvent.GrappleHit) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.GrappleHit, true);

            if (OnEventGrappleHit != null)
            {
                OnEventGrappleHit(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventTargetableOn()
        {
            if (m_eventUsed.Get((int)AnimEvent.TargetableOn) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.TargetableOn, true);

            if (OnTargetableOn != null)
            {
                OnTargetableOn(gameObject, EventArgs.Empty);
            }
        }

        public virtual void AnimEventTargetableOff()
        {
            if (m_eventUsed.Get((int)AnimEvent.TargetableOff) == true)
            {
                return;
            }
            m_eventUsed.Set((int)AnimEvent.TargetableOff, true);

            if (OnTargetableOff != null)
            {
                OnTargetableOff(gameObject, EventArgs.Empty);
            }
        }

        public event EventHandler OnTargetableToggled;
        public event EventHandler OnEventPlayFX;
        /// <summary>
        /// Sender is the slot name string, from AnimEventShowSlot or FastForwardAmbientAnimation.
        /// </summary>
        public event EventHandler OnEventShowSlot;
        public event EventHandler OnEventHideSlot;
        public event EventHandler OnEventIncomingAttack;
        public event EventHandler OnEventGoVisible;
        public event EventHandler OnEventGoInvisible;

        public event EventHandler OnEventAttachTarget;
        public event EventHandler OnEventDetachTarget;

        /// <summary>
        /// Sender is the event's int parameter.
        /// </summary>
        public event EventHandler OnEventVFX;        //Received from CombatMove
        public event EventHandler OnEventClearVFX;   //Received from CombatMove

        /// <summary>
        /// Sender is the weapon stored by PlayParry.
        /// </summary>
        public event EventHandler OnEventParry;
        /// <summary>
        /// Sender is the event's int parameter; the tag of the playing animation is recorded before
        /// it is raised.
        /// </summary>
        public event EventHandler OnEventEquipProps;
        /// <summary>
        /// Sender is the AnimationEvent itself, so handlers can read all its parameters.
        /// </summary>
        public event EventHandler OnEventPropVFX;
        public event EventHandler OnEventClearPropVFX;

        /// <summary>
        /// Sender is the event's int parameter, as for OnEventJumpStart.
        /// </summary>
        public event EventHandler OnEventTriggerScript;
        public event EventHandler OnEventJumpStart;

        public event EventHandler OnEventTeleport;
        public event EventHandler OnEventGrappleHit;
        public event EventHandler OnTargetableOn;
        public event EventHandler OnTargetableOff;
        #endregion
    }
}
