using System;
using System.Collections.Generic;
using UnityEngine;
using OEIFormats;
using OEIFormats.FlowCharts;

namespace Game
{
    [Serializable]
    public class CutsceneWaypoint
    {
        public Transform Location;
        public GameData.MovementType MoveType;
        public GameObject TeleportVFX;
        public bool SetFacingOnArrival;

        [HideInInspector] public GameObject owner;
    }

    [Serializable]
    public class SceneActor
    {
        public GameObject Actor;

        public bool ActivateAtStart = true;
        public CutsceneWaypoint SpawnLocation;
        public bool UseSpawnLocation;

        public CutsceneWaypoint MoveLocation;
        public bool UseMoveLocation;

        public bool DeactivateAtEnd;

        /// <summary>
        /// The default is true, so dead characters are skipped unless this is cleared.
        /// </summary>
        [Tooltip("If true, do not include this character in the cutscene if he is dead.")]
        public bool IgnoreIfDead = true;
    }

    [Serializable]
    public class Shot : ISerializationCallbackReceiver
    {
        public List<SceneActor> SceneActorList = new List<SceneActor>();

        public bool UsePartyStartLocation;
        public PartyWaypoint PartyStartLocation;
        public bool UsePartyMoveLocation;
        public PartyWaypoint PartyMoveLocation;
        public GameData.MovementType PartyMoveType = GameData.MovementType.Walk;
        public bool PartyFaceOnArrival;
        public bool UseCameraStartLookAtLocation;
        public Transform CameraStartLookAtLocation;
        /// <summary>
        /// Defaults set in field initializers are repeated in OnAfterDeserialize; change both
        /// together.
        /// </summary>
        public bool UseCameraEndLookAtLocation = true;
        public Transform CameraEndLookAtLocation;
        public float CameraMoveTime;
        public bool UseCameraZoom;
        /// <summary>
        /// Range limits only the inspector slider; scripts can assign values outside 0.75 to 1.5.
        /// </summary>
        [Range(0.75f, 1.5f)]
        public float CameraZoom;

        public Transform CameraFollowObject;
        public GameObject PanToSpeaker;

        public bool EndCenterCameraOnParty;
        public bool AutoFadeOnStart;
        public bool AutoFadeOnEnd;
        public float DelayOnEnd;
        public bool WaitForActors = true;

        //added so we know if we ever serialized this, since the defaults are not what we want, but are set in the constructor, meaning they do not serialize.
        //also, isSerialized is tricky in classes, so we can't just use it to see if there is something serialized to deserialize.
        [SerializeField] [HideInInspector] private bool m_hasBeenSerialized = false;

        public float FailsafeTimer = 5.0f;

        #region ISerializationCallbackReceiver Implementation

        public void OnAfterDeserialize()
        {
            // Data saved without the flag reads false, so it gets these defaults once. Setting the
            // flag makes later loads keep stored values.
            if(!m_hasBeenSerialized)//only apply defaults when never serialized
            {
                PartyMoveType = GameData.MovementType.Walk;
                UseCameraEndLookAtLocation = true;
                WaitForActors = true;
                // CameraZoom has no initializer, so 1.0 comes only from here.
                CameraZoom = 1.0f;
                FailsafeTimer = 5.0f;
                m_hasBeenSerialized = true;
            }

        }

        /// <summary>
        /// A shot being saved keeps its values, so the defaults are not applied when it loads.
        /// </summary>
        public void OnBeforeSerialize()
        {
            m_hasBeenSerialized = true;
        }

        #endregion // ISerializationCallbackReceiver Implementation

       
    }
}
