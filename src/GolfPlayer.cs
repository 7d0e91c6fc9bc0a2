/*
 * Drives one golf ball rigidbody for the local player, a bot or a remote opponent, and keeps that
 * participant's match data such as hole index, shot count, times and rank distance. Local and bot
 * balls are launched by OnShoot, remote ones by OnShootFromNetwork and Move; each frame Update
 * freezes a resting ball through StopMoving and sends throttled position updates. The rigidbody's
 * isKinematic and useGravity flags are the shared state meaning "in flight" or "at rest". The
 * playerType field and the MonkeyAgent together decide who owns the ball. Initialization should
 * run before shooting, and Start must resolve ballCollision before any property that reads it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using static golf.ownership_info;


/// <summary>
/// This component setups a player rigidbody and controls it movements.
/// <para>The Player component also serves as a storage for the player information.</para>
/// </summary>
public class GolfPlayer : MonoBehaviour
{
    public enum PlayerTypes
    {
        Player,
        Opponent,
    }

    /// <summary>
    /// Distance in world units at which a network position update teleports a remote ball instead
    /// of only setting its velocity.
    /// </summary>
    private const float SNAP_DISTANCE = 1.5f;
    /// <summary>
    /// Minimum seconds between two OnMove sends from an owned ball while it moves.
    /// </summary>
    private const float SEND_POSITION_RATE = 0.3f;

    public BallPowerHandler BallPowerHandler;
    public LayerMask AccuracyRayCastLayerMask;
    /// <summary>
    /// Match time taken when the current hole began, in the units GetMatchTime returns; OnReachHole
    /// subtracts it in standard mode to time the hole.
    /// </summary>
    private float matchTimeFromStartHole = 0f;

    [Header("Shoot parameter")]
    public float PowMultiplier = 34.2f;
    public float ShotAngleCalcDistance = 0.1f;
    public float HoleInTime = 0;
    public LayerMask GroundLayer;
    public LayerMask GodRayMask;

    [SerializeField]
    private Rigidbody ballRigidbody;
    [SerializeField]
    private Transform ballContainer;
    [SerializeField]
    private Transform shotCursorContainer;
    [SerializeField]
    private MeshRenderer BallMesh;

    private PlayerTypes playerType;
    private BallCollision ballCollision;
    private BallPhysics ballPhysics;
    private float startShootTime;
    private bool isMagnetized;
    private bool isInMovingArea;
    private bool lastHoleCompleted;
    /// <summary>
    /// Index of the hole being played; CurrentHole and PrevHole look holes up by it.
    /// </summary>
    private int holeCounter;
    private int currentPoints;
    private int shotsCount;
    /// <summary>
    /// Ball position when the last shot was taken; the respawn methods return the ball here.
    /// </summary>
    private Vector3 lastSavedPos;
    /// <summary>
    /// Time.time of the last OnMove send, used to throttle UpdateSendMovement.
    /// </summary>
    private float sendPositionTimer;
    public TrailRenderer trailRenderer;
    public GameObject trailsContainer;
    private ShotTrajectoryHandler shotTrajectoryHandler;
    private ShotTrajectoryPreviewParabolic shotTrajectoryPreviewParabolic;
    /// <summary>
    /// Countdown for a delayed teleport: above zero it is running, and -1 means nothing is pending.
    /// Shots, instant moves and respawns set it to -1 to cancel a pending move.
    /// </summary>
    private float moveAfterTime;
    private Vector3 posToMoveAfter;
    /// <summary>
    /// Path distance to the goal along the hole's AI graph, written by ActOnPathOnStop; it is set
    /// to infinity at init and when holed.
    /// </summary>
    public float DistanceFromGoal;
    public Vector3 PositionOnGraph;
    /// <summary>
    /// Last world position sampled for the graph distance; ActOnPathOnStop reads it once Dijkstra
    /// reports back.
    /// </summary>
    private Vector3 lastLookDirection;
    /// <summary>
    /// Bot driver looked up in Start; while it is null or disabled, IsBot is false.
    /// </summary>
    private MonkeyAgent monkeyAgent;

    public uint ID { get; set; }
    
    public string longUserId { get; private set; }

    public int ShotsCount { get { return shotsCount; } }

    public int StartPositionID { get; private set; }

    public string UserId { get; private set; }

    public string Nickname { get; private set; }

    public bool IsPlaying { get; private set; }

    public bool IsInHole { get; private set; }

    public bool IsKinematic
    {
        get
        {
            return ballRigidbody.isKinematic;
        }
    }        

    public bool IsRespawning { get; private set; }

    public float SlopeAngle { get { return ballCollision.SlopeAngle; } }

    public bool IsOnGround { get { return ballCollision.IsOnGround; } }

    public bool WasOnGround { get { return ballCollision.WasOnGround; } }

    public bool IsOnSand { get { return ballCollision.IsOnSand; } }

    public bool WasOnSand { get { return ballCollision.WasOnSand; } }

    public bool IsOnIce { get { return ballCollision.IsOnIce; } }

    public bool WasOnIce { get { return ballCollision.WasOnIce; } }

    public bool IsOnGrass { get { return ballCollision.IsOnGrass; } }

    public bool WasOnGrass { get { return ballCollision.WasOnGrass; } }

    public bool CameFromHeaven { get { return ballCollision.CameFromHeaven; } }

    [HeaderAttribute(" ")]
    public PlayerUiObject uiObjects;

    public golf.ownership_info.level_type BotLevel { get; private set; }

    public int HoleCounter
    {
        get { return holeCounter; }
    }

    public bool hasReachHoleDelayed;

    public bool IsMagnetized
    {
        get { return isMagnetized; }
    }

    public bool IsInMovingArea
    {
        get { return isInMovingArea; }
    }

    public Rigidbody BallRigidbody
    {
        get { return ballRigidbody; }
    }

    public string PlayerDisplayName
    {
        // Falls back to UserId when no nickname was given, which is the case for the local player,
        // who only gets a UserId.
        get  { return string.IsNullOrEmpty(Nickname) ? UserId : Nickname; }
    }

    public Vector3 CurrentVelocity { get; private set; }

    public bool LastHoleCompleted 
    {
        get { return this.lastHoleCompleted; }
    }

    public ClubStatHandler PlayerClubStatHandler;
    public ShadowManager ShadowManager { get; private set; }

    /// <summary>
    /// Occurs when the player is added to the board.
    /// </summary>
    public event Action<Vector3> Spawned;

    public event Action<int> RankChanged;

    /// <summary>
    /// Occurs when the player score is changed.
    /// </summary>
    public event Action<int> ScoreChanged;

    /// <summary>
    /// Occurs when the player goes from hole x to hole x+1 and begin new hole. (Fist frame on trigger)
    /// </summary>
    public event Action BeginHoleReached;
    /// <summary>
    /// Occurs when the player goes from hole x to hole x+1 and end previus hole. ( Second Trigger 
    /// </summary>
    public event Action EndHoleReached;

    public Hole CurrentHole
    {
        // Null when no StageManager exists; otherwise the hole whose id matches holeCounter.
        get
        {
            if( StageManager.Instance)
            return StageManager.Instance.CurrentHoleById(this.HoleCounter);
            return null;
        }
    }

    public Hole PrevHole
    {
        get
        {
            // Null on the first hole (counter 0) or without a StageManager.
            if( StageManager.Instance && this.HoleCounter-1>=0 )
            return StageManager.Instance.CurrentHoleById(this.HoleCounter - 1);
            return null;
        }
    }

    /// <summary>
    /// Occurs when the player strike along the board.
    /// </summary>
    public event Action Shot;    

    public event Action Stopped;


    private void Awake()
    {
        // Lookups include inactive children, so the trajectory previews can be switched on later
        // by SetShotTrajectory; the ClubStatHandler lookup is the only one that skips inactive
        // objects.
        shotTrajectoryHandler = GetComponentInChildren<ShotTrajectoryHandler>(true);
        shotTrajectoryPreviewParabolic = GetComponentInChildren<ShotTrajectoryPreviewParabolic>(true);
        BallPowerHandler = GetComponentInChildren<BallPowerHandler>(true);
        ShadowManager = GetComponentInChildren<ShadowManager>(true);
        PlayerClubStatHandler = GetComponentInChildren<ClubStatHandler>();
    }

    private void Start()
    {
        // monkeyAgent is only found here, so IsBot, IsPlayer and IsPlayerOrBot treat the ball as a
        // non-bot until Start has run.
        monkeyAgent = GetComponent<MonkeyAgent>();
        ballCollision = ballRigidbody.GetComponent<BallCollision>();
        ballPhysics = ballRigidbody.GetComponent<BallPhysics>();

        // Only the local human listens for hole assignment here. InitializeThePlayer and
        // OnReachEndingHole remove the handler and add it again, so it is never attached twice.
        if (IsPlayer() && StageManager.Instance!=null)
        {
            StageManager.Instance.CurrentHoleAssigned += OnStageManager_CurrentHoleAssigned;
        }
        
        // With a GameManager present, every ball starts with its bot AI disabled; EnableBotAI
        // turns it back on.
        ResetAll();
    }

    private void Update()
    {
        #region Move After Timer
        // Counts down a move scheduled by MoveInstantlyAfter. Setting -1 before moving keeps the
        // teleport from firing again next frame.
        if (moveAfterTime > 0f)
        {
            moveAfterTime -= Time.deltaTime;

            if (moveAfterTime <= 0f)
            {
                moveAfterTime = -1f;
                MoveInstantly(posToMoveAfter);
            }
        }
        #endregion Move After Timer

        #region BotClamping
        // An owned ball that has slowed below the IsMoving threshold on the ground while still
        // under gravity is frozen every frame. StopMoving may still refuse on steep slopes, in
        // moving areas or while magnetized, so the ball keeps rolling in those cases.
        if (IsPlayerOrBot() &&
            !IsMoving() &&
            ballCollision.IsOnGround &&
            ballRigidbody.useGravity &&
            !IsRespawning)
        {
            StopMoving();
        }
        #endregion BotClamping

        #region UpdateMovementAndSendToNetwork
        if (IsMoving())
        {
            UpdateSendMovement();
        }
        #endregion UpdateMovementAndSendToNetwork

        // Ranking runs every frame. In Rush mode it pauses once this ball is in the hole; in every
        // other state it always runs.
        if (GameManager.Instance)
        {
            bool updateRank = false;
            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
            {
                updateRank = !IsInHole;
            }
            else
            {
                updateRank = true;
            }

            if (updateRank)
                UpdateRanking();
        }
    }

    private void OnDestroy()
    {
        if (StageManager.Instance != null)
        {
            StageManager.Instance.CurrentHoleAssigned -= OnStageManager_CurrentHoleAssigned;
        }
    }



    public void SetShotTrajectory(ShotTrajectoryType type)
    {
        // Balls other than the local human never show a trajectory preview. For the human, an
        // unknown type leaves both previews as they were.
        if (!IsPlayer())
        {
            shotTrajectoryHandler.gameObject.SetActive(false);
            shotTrajectoryPreviewParabolic.gameObject.SetActive(false);
            return;
        }

        switch (type)
        {
            case ShotTrajectoryType.Simple:
                shotTrajectoryHandler.gameObject.SetActive(true);
                shotTrajectoryPreviewParabolic.gameObject.SetActive(false);
                break;
            case ShotTrajectoryType.Parabolic:
                shotTrajectoryHandler.gameObject.SetActive(false);
                shotTrajectoryPreviewParabolic.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Prepare data for player
    /// </summary>
    public void InitializeThePlayer(uint id, string userId)
    {
        // Resets the local participant for a new match. It fires ScoreChanged with 0 and
        // RankChanged with 1 so listeners start from a known state.
        this.IsPlaying = true;

        this.ID = id;
        this.UserId = userId;
        this.longUserId = PlayerData.Instance.CoreDetails.Id;

        this.playerType = PlayerTypes.Player;

        this.holeCounter = 0;
        this.matchTimeFromStartHole = 0;

        this.lastHoleCompleted = false;
        this.HoleInTime = 0;
        this.DistanceFromGoal = float.PositiveInfinity;
        this.shotsCount = 0;
        this.TotalScore = 0;

        if (ScoreChanged != null)
        {
            ScoreChanged(TotalScore);
        }

        if (RankChanged != null)
        {
            RankChanged(1);
        }
        
        if (IsPlayer())
        {
            if (StageManager.Instance != null)
            {
                // Remove-then-add prevents a second subscription on top of the one made in Start.
                StageManager.Instance.CurrentHoleAssigned -= OnStageManager_CurrentHoleAssigned;
                StageManager.Instance.CurrentHoleAssigned += OnStageManager_CurrentHoleAssigned;
            }
        }

        // Picks up the trail currently under trailsContainer, since the one in the serialized
        // field can be replaced; a null lookup keeps the old reference.
        TrailRenderer trailRenderer = trailsContainer.GetComponentInChildren<TrailRenderer>();
        if (trailRenderer != null)
        {
            this.trailRenderer = trailRenderer;
        }
    }
    

    public void InitializeOpponentData(uint id, string nickname, bool resetHoleCounter,string longUserId="")
    {
        // Marks the ball as a remote opponent and activates it. Unlike InitializeThePlayer, it
        // leaves HoleInTime and DistanceFromGoal untouched, and it resets holeCounter only on
        // request.
        this.longUserId = longUserId;
        this.IsPlaying = true;
        this.ID = id;
        this.Nickname = nickname;

        this.playerType = PlayerTypes.Opponent;

        gameObject.SetActive(true);

        this.matchTimeFromStartHole = 0;

        this.lastHoleCompleted = false;
        this.shotsCount = 0;
        this.TotalScore = 0;
        if (resetHoleCounter)
        {
            holeCounter = 0;
        }

        TrailRenderer trailRenderer = trailsContainer.GetComponentInChildren<TrailRenderer>();
        if (trailRenderer != null)
        {
            this.trailRenderer = trailRenderer;
        }

        // Opponents never show the aiming cursor.
        shotCursorContainer.gameObject.SetActive(false);
    }

    public void ResetAll()
    {
        if (GameManager.Instance)
        {
            this.DisableBotAI();
        }
    }

    private void OnStageManager_CurrentHoleAssigned(bool success)
    {
        // On a successful assignment, the spawn point's forward becomes the facing reported to
        // Spawned. In every case, a pending switch to the aerial camera from the last hole is
        // cancelled.
        if (success)
        {
            var spawnPoint = CurrentHole.GetSpawnPoint(this.StartPositionID);
            lastLookDirection = spawnPoint.transform.forward;
        }

        if (OnReachHoleDelayedCoroutine != null)
        {
            StopCoroutine(OnReachHoleDelayedCoroutine);
            OnReachHoleDelayedCoroutine = null;
        }
    }

    /// <summary>
    /// Returns true if the player is moving.
    /// </summary>
    public bool IsMoving()
    {
        // The speed threshold depends on slope: 0.1 on any slope and 0.45 on flat ground. A ball
        // at 0.3 therefore counts as moving on a slope but as stopped on flat ground. A kinematic
        // ball is never moving.
        bool isDynamic = !ballRigidbody.isKinematic;
        bool isMoving = false;

        if (ballCollision.SlopeAngle > 0)
            isMoving = ballRigidbody.velocity.magnitude >= 0.1f;
        else
            isMoving = ballRigidbody.velocity.magnitude >= 0.45f;

        return isDynamic && isMoving;
    }


    public bool SpeedCheckForStopForGartenor()
    {
        // Returns true only in Rush mode, on the ground, at or below the configured tap-enable
        // speed, with no upward velocity and no slope; every other case gives false.
        if (!IsOnGround)
        {
            return false;
        }
        if (GameManager.Instance != null && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
        {
            if (ballRigidbody.velocity.magnitude <= GameConstants.Instance.GameConstantsSO.SpeedThresholdForInputEnableOnTapInRush)
            {
                if (ballRigidbody.velocity.y <= 0 && SlopeAngle <= 0 && IsOnGround)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void StopMoving(bool forceStop = false)
    {
        // The UI club info is refreshed for the terrain under the ball on every call, even when
        // the stop is refused below.
        SetupClubInfoForTerrain();

        // A forced stop skips the three refusals. A non-forced stop is refused on slopes above
        // MaxSlopeForRolling (unless respawning), inside a moving area, or while magnetized, and
        // the ball keeps its physics.
        if (!forceStop)
        {
            if (SlopeAngle > GameConstants.Instance.GameConstantsSO.MaxSlopeForRolling && !IsRespawning)
            {
                return;
            }

            if (isInMovingArea)
            {
                return;
            }

            if (IsMagnetized)
            {
                return;
            }
        }

        // Only the owning side reports the stop, and only while the ball was still physically
        // active. The position is sent as "x_y_z" with two decimals, in the invariant culture.
        if (IsPlayerOrBot() && ballRigidbody.useGravity && !isMagnetized)
        {
            string positions = string.Empty;

            positions += ballRigidbody.transform.position.x.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "_";
            positions += ballRigidbody.transform.position.y.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "_";
            positions += ballRigidbody.transform.position.z.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);

            OnStopMoving.Send(ID+string.Empty, positions);
        }

        // Freezing means turning gravity off and making the body kinematic with zero linear and
        // angular velocity. IsMoving then reports false until a shot or Move re-enables physics.
        ballRigidbody.useGravity = false;
        ballRigidbody.isKinematic = true;
        ballRigidbody.velocity = Vector3.zero;
        ballPhysics.AngularVelocity = Vector3.zero;

        if (Stopped != null)
        {
            Stopped();
        }
    }


    public void Move(Vector3 velocity, Vector3 position, float rtt = -1.0f)
    {
        // Applies a network movement update. For a remote ball outside the hole, a gap of 1.5
        // units or more (for example 2.0) first teleports it, which also freezes it through
        // MoveInstantly.
        float distanceFromNetPos = Vector3.Distance(position, ballRigidbody.position);

        if (!IsPlayerOrBot() && !IsInHole && distanceFromNetPos >= SNAP_DISTANCE)
        {
            MoveInstantly(position);
        }

        if (!IsPlaying)
        {
            return;
        }

        // The physics flags are set again after any teleport so the ball keeps moving with the
        // received velocity; a ball not playing stays frozen.
        this.ballRigidbody.isKinematic = false;
        this.ballRigidbody.useGravity = true;
        this.ballRigidbody.velocity = velocity;
    }

    public void MoveInstantlyAfter(Vector3 position, float time)
    {
        // Schedules a teleport that Update performs once `time` seconds have passed; a later call
        // replaces the pending one.
        this.posToMoveAfter = position;
        this.moveAfterTime = time;
    }

    public void MoveInstantly(Vector3 position, bool forceStop=false)
    {
        // The trail is cleared and hidden so no streak is drawn across the jump. It stays hidden
        // until a shot, a respawn or MoveToSpawnPoint turns it back on.
        if (trailRenderer != null)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = false;
            trailRenderer.gameObject.SetActive(false);
        }

        this.moveAfterTime = -1f;
        this.ballRigidbody.transform.position = position;
        this.StopMoving(forceStop);
    }

    public void SetStartPosition(int spawnPointIndex)
    {
        this.StartPositionID = spawnPointIndex;
        // Negative spawn indices are clamped, so -3 becomes 0.
        if (this.StartPositionID < 0)
        {
            this.StartPositionID = 0;
        }
    }

    public void ResetLastHoleCompleted()
    {
        this.lastHoleCompleted = false;
    }

    public bool IsOpponent()
    {
        return this.playerType == PlayerTypes.Opponent;
    }

    public bool IsPlayer()
    {
        // A local human is a Player-type ball with no enabled bot. IsPlayerOrBot also covers
        // enabled bots of any type, so it means the ball whose physics this client owns.
        return this.playerType == PlayerTypes.Player && IsBot() == false;
    }

    public bool IsPlayerOrBot()
    {
        return this.playerType == PlayerTypes.Player || this.IsBot() == true;
    }

    public bool IsBot()
    {
        return monkeyAgent != null && monkeyAgent.enabled == true;
    }



    public void MoveToSpawnPoint()
    {
        SpawnPoint spawnPoint = null;
        // Without a current hole or spawn point, nothing is reset and the ball stays where it is.
        if( CurrentHole != null )
            spawnPoint = CurrentHole.GetSpawnPoint(StartPositionID);

        if (spawnPoint == null)
        {
            return;
        }

        // Clears every in-hole, magnet and moving-area flag and shows the ball again before
        // placing it.
        this.ShadowManager.Enable();
        hasReachHoleDelayed = false;
        this.isMagnetized = false;
        this.isInMovingArea = false;
        this.IsInHole = false;
        this.ballContainer.gameObject.SetActive(true);
        this.ballContainer.eulerAngles = Vector3.zero;

        SphereCollider sphereCollider = GetComponentInChildren<SphereCollider>();
        // The ball's own collider is switched off during the downward ray so the ball itself
        // cannot be the surface found.
        sphereCollider.enabled = false;

        Vector3 upVector = new Vector3(0f, sphereCollider.radius, 0f);
        
        // The ray starts 100 units above the spawn point and ignores triggers. The ball's center
        // is placed one collider radius above the hit, so it rests on the ground.
        Vector3 uPosition = new Vector3(0, 100, 0);
        Ray ray = new Ray(spawnPoint.transform.position + uPosition, Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, GodRayMask, QueryTriggerInteraction.Ignore))
        {
            BallRigidbody.transform.position = hit.point + upVector;
        }
        else
        {
            Debug.LogError("God Raycast FAILED!");
            // Without a hit, the ball is placed a radius above the spawn point itself.
            BallRigidbody.transform.position = spawnPoint.transform.position + upVector;
        }
        sphereCollider.enabled = true;

        this.BallRigidbody.velocity = Vector3.zero;

        if (Spawned != null)
        {
            Spawned(this.lastLookDirection);
        }

        if (IsPlayerOrBot())
        {
            // The local human's camera snaps to the ball instead of easing there. Remote balls
            // re-read their trail from trailsContainer.
            if (IsPlayer())
            {
                Manager<CameraManager>.Instance.GameCamera.CameraPosition.SnapInstantly = true;
                Manager<CameraManager>.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Gameplay);
            }
        }
        else
        {
            TrailRenderer trailRenderer = trailsContainer.GetComponentInChildren<TrailRenderer>();
            if (trailRenderer != null)
            {
                this.trailRenderer = trailRenderer;
            }
        }

        // Freezes the ball at the spawn, then shows a fresh trail only when
        // SetGraphicElementsEnabled has left the player visible.
        this.StopMoving();
        if (trailRenderer != null && isPlayerVisible)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = true;
            trailRenderer.gameObject.SetActive(true);
        }
    }



    private void UpdateSendMovement()
    {
        if (!IsPlaying)
        {
            return;
        }

        if (IsInHole)
        {
            return;
        }

        // Sends at most once per SEND_POSITION_RATE seconds. The timestamp is Time.time in
        // milliseconds, rounded, so 12.3456 s is sent as 12346.
        if (IsPlayerOrBot() && (Time.time - sendPositionTimer > SEND_POSITION_RATE))
        {
            this.sendPositionTimer = Time.time;

            int networkSendTimestamp = Mathf.RoundToInt(sendPositionTimer * 1000.0f);
            OnMove.Send(this.ID, ballRigidbody.transform.position, ballRigidbody.velocity, networkSendTimestamp);
        }
    }



    /// <summary>
    /// Occurs when the player enter in a hole. (Why: called actually when all ball stops so is delayed a bit..)
    /// </summary>
    public void OnReachHole()
    {
        // Runs the hole-in sequence: event, timing, end effect, sound, flyers, network report,
        // then hiding the ball. Without a GameManager, only the event, the completed flag and
        // disabling the shadow happen.
        if (BeginHoleReached != null)
        {
            BeginHoleReached();
        }

        this.lastHoleCompleted = true;
        ShadowManager.Disable();
        if (!GameManager.Instance)
        {
            return;
        }

        #region MatchTimeOnHole
        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
        {
            // Rush stores the absolute match time scaled by 0.001, so 83500 becomes 83.5. Standard
            // adds only the span since the hole began, as recorded by UpdateHoleCounter.
            HoleInTime = GameManager.Instance.GetMatchTime() * 0.001f;
        }
        else if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
        {
            float matchTimeSpanShot = (GameManager.Instance.GetMatchTime() - this.matchTimeFromStartHole) * 0.001f;
            this.HoleInTime += matchTimeSpanShot;
        }

        if (IsPlayer())
        {
            GolfAnalytics.Instance.OnHoleReached();
        }
        #endregion MatchTimeOnHole
        #region End hole particle effect
        Hole holeToShowEndGreenParticle = null;
        // In rush gameplay a remote ball uses PrevHole for the effect, other cases use
        // CurrentHole; with no hole, no effect is shown.
        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush && !IsPlayerOrBot())
        {
            holeToShowEndGreenParticle = PrevHole;
        }
        else { holeToShowEndGreenParticle = CurrentHole; }
        
            if (holeToShowEndGreenParticle != null)
            {
                List<CustomizationItemData> endHolFX = null;

                if (IsPlayer())
                {
                    // Uses the first equipped item of type 6 from customization slot 1: the local
                    // player's own, or the opponent's entry indexed by ID.
                    endHolFX = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItemsOfType(6);
                }
                else
                {
                    endHolFX = Manager<GolfOpponentsCustomizationManager>.Get().opponentCustomizationManagers[(int)ID].GetCustomizationHandlerForSlot(1).GetEquippedItemsOfType(6);
                }

                // Balls set to Optimized never spawn the end-hole effect.
                if (!Optimized && endHolFX != null && endHolFX.Count > 0)
                {
                    EffectsManager.Instance.AddEffect(endHolFX[0].OtherModel.apparence, holeToShowEndGreenParticle.GetHolePos(), 1.0f, endHolFX[0].OtherModel.duration, true);
                }
            }
        #endregion End hole particle effect
        #region Audio
        // A single shot counts as a hole in one. The local human hears the 2D sound and everyone
        // else a 3D sound at the hole. The gain is capped at 0.9 for the local human and 1 for
        // others.
        float maxGain = IsPlayer() ? 0.9f : 1f;
        if (ShotsCount == 1) // Hole in one            
        {
            if (IsPlayer())
            {
                if (GameAudioManager.Instance)
                {
                    GameAudioManager.Instance.PlaySound("hole_in_one", false);
                }
            }
            else
            {
                if (AudioRequestsManager.Instance != null && CurrentHole != null)
                {
                    AudioRequestsManager.Instance.Request3DSound(CurrentHole.GetHoleTrans(), "hole_in_one", 0, 1, maxGain);
                }
            }
        }
        else
        {
            if (IsPlayer())
            {
                GameAudioManager.Instance.PlaySound("hole_in", maxGain);
            }
            else
            {
                if (AudioRequestsManager.Instance != null && CurrentHole != null)
                {
                    AudioRequestsManager.Instance.Request3DSound(CurrentHole.GetHoleTrans(), "hole_in", 0, 1, maxGain);
                }
            }
        }
        #endregion Audio
        #region Effects and Delays
        if (IsPlayer())
        {

            // The tutorial always shows the rush score flyer. Otherwise a hole in one or Rush
            // shows its flyer, and standard mode adds the classic score flyer as well, so a
            // standard hole in one shows two flyers.
            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingTutorial)
            {
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerScoreRush>();
            }else if(shotsCount == 1)
            {
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerHoleInOne>();
            }
            else if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
            {
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerScoreRush>();
            }
            
            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
            {
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerScoreClassic>();
            }

            // Only the local human schedules the later switch to the aerial camera; the handle is
            // kept so a new hole or the ending hole can cancel it.
            OnReachHoleDelayedCoroutine = StartCoroutine(OnReachHoleDelayed());
        }
        //feedback        
        if (IsPlayerOrBot())
        {
            // Owned balls report completion with their points and the current hole's id.
            OnHoleCompleted.Send(this.ID, currentPoints, CurrentHole.Id);
        }
        #endregion Effects and Delays
        // IsInHole stops network sends, shooting and, in Rush, rank updates until the ball is
        // placed again.
        this.IsInHole = true;
        this.DistanceFromGoal = float.PositiveInfinity;
        

        ballContainer.gameObject.SetActive(false);
        
        if (trailRenderer != null)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = false;
            trailRenderer.gameObject.SetActive(false);
        }
    }

    private Coroutine OnReachHoleDelayedCoroutine;
    private IEnumerator OnReachHoleDelayed()
    {
        // Waits the configured delay and then switches the camera to aerial. Clearing the stored
        // handle afterwards makes later cancel calls do nothing.
        yield return new WaitForSeconds(GameConstants.Instance.GameConstantsSO.GoToAirAfterHole_WaitTime );
        
        Manager<CameraManager>.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Aereal);

        if (OnReachHoleDelayedCoroutine != null)
        {
            StopCoroutine(OnReachHoleDelayedCoroutine);
            OnReachHoleDelayedCoroutine = null;
        }
    }
    public void UpdateHoleCounter()
    {
        // Moves to the next hole: the shot count is reset, the start time for standard hole timing
        // is recorded, and EndHoleReached fires. It needs a GameManager instance.
        holeCounter++;
        ResetShotsCount();

        matchTimeFromStartHole = GameManager.Instance.GetMatchTime();

        if (EndHoleReached != null)
        {
            EndHoleReached();
        }
    }

    public void SetIsMagnetized(bool magnetized)
    {
        // Turning the magnet on gives the ball physics so it can be pulled. Turning it off only
        // clears the flag, and a later StopMoving can then freeze the ball.
        isMagnetized = magnetized;

        if (magnetized)
        {
            ballRigidbody.useGravity = true;
            ballRigidbody.isKinematic = false;
        }
    }

    public void SetIsInMovingObjArea(bool inMovingArea)
    {
        // Same rule as the magnet: entering a moving area restores physics, and leaving it only
        // clears the flag.
        isInMovingArea = inMovingArea;

        if (inMovingArea)
        {
            ballRigidbody.useGravity = true;
            ballRigidbody.isKinematic = false;
        }
    }

    public void OnReachEndingHole()
    {
        // Remote balls attach the hole-assigned handler here, removing it first so it is attached
        // at most once.
        if (!IsPlayer() && StageManager.Instance!=null)
        {
            StageManager.Instance.CurrentHoleAssigned -= OnStageManager_CurrentHoleAssigned;
            StageManager.Instance.CurrentHoleAssigned += OnStageManager_CurrentHoleAssigned;
        }
        
        if (!IsPlayerOrBot())
        {
            return;
        }

        // Owned balls are frozen at the end, and the local human's pending aerial camera switch is
        // cancelled.
        this.StopMoving();

        if (IsPlayer() && OnReachHoleDelayedCoroutine != null)
        {
            StopCoroutine(OnReachHoleDelayedCoroutine);
            OnReachHoleDelayedCoroutine = null;
        }
    }



    public void SetTotalScore(int points)
    {
        // Replaces the score outright and notifies listeners.
        TotalScore = points;

        if (ScoreChanged != null)
        {
            ScoreChanged(TotalScore);
        }
    }

    public Vector3 CalculateShotSlope(Vector3 dir)
    {
        RaycastHit hit;
        float slopeAngle = 0f;
        var shotDirection = dir;
        Vector3 pos1 = Vector3.zero, pos2 = Vector3.zero;
        // Measures the slope under the ball with a 0.5-unit downward ray. On ground that is not
        // flat, it probes a point ShotAngleCalcDistance ahead, first downward and then upward
        // within 1 unit, and aims along the line between the two ground points so the shot follows
        // the terrain.
        if (Physics.Raycast(BallRigidbody.position, Vector3.down, out hit, 0.5f))
        {
            float angle = Vector3.Angle(Vector3.up, hit.normal);
            slopeAngle = angle;
            pos1 = hit.point;
        }

        float longDist = ShotAngleCalcDistance;
        if (slopeAngle > 0f)
        {
            if (Physics.Raycast(BallRigidbody.position + dir * longDist, Vector3.down, out hit, 1.0f))
            {
                pos2 = hit.point;
            }
            else if (Physics.Raycast(BallRigidbody.position + dir * longDist, Vector3.up, out hit, 1.0f))
            {
                pos2 = hit.point;
            }

            // A zero pos2 means neither probe hit, and the given direction is kept.
            if (pos2 != Vector3.zero)
            {
                
                shotDirection = (pos2 - pos1).normalized;

                Debug.DrawLine(pos1, pos2, Color.blue);
            }
        }
        else
        {

        }
        return shotDirection;
    }

    public bool CanShoot()
    {
        if (GameManager.Instance)
        {
            // The local human also needs no countdown running and input enabled. Without a
            // GameManager, only the ball-state checks apply.
            return !IsRespawning && !IsMoving() && !IsInHole && !IsMagnetized && !isInMovingArea && !GameManager.Instance.IsInCountDown && InputsManager.Instance.IsInputEnable;
        }

        return !IsRespawning && !IsMoving() && !IsInHole && !IsMagnetized && !isInMovingArea;
    }

    public bool BotCanShoot()
    {
        if (GameManager.Instance)
        {
            // Bots are also blocked once the sudden death timer has ended; they do not depend on
            // the input switch.
            return !IsRespawning && !IsMoving() && !IsInHole && !IsMagnetized && !isInMovingArea && !GameManager.Instance.IsInCountDown && !GameManager.Instance.SuddenDeathTimerEnded;
        }
        
        return !IsRespawning && !IsMoving() && !IsInHole && !IsMagnetized && !isInMovingArea;
    }

    /// <summary>
    /// Puts the player in motion, with the given shot power and shot direction.
    /// </summary>
    public void OnShoot(float shotPower, Vector3 shotDirection)
    {
        // Dispatch shoot event.
        if (Shot != null)
        {
            Shot();
        }

        if (AudioRequestsManager.Instance)
        {
            
            // The hit sound depends on terrain and power: sand always uses sand_hit, and otherwise
            // power below 0.4 is green, 0.4 up to 0.8 is yellow, and 0.8 to 1 is red. A power
            // above 1 off sand plays no sound. Other balls play at 0.6 gain.
            float maxGain = IsPlayer() ? 1 : 0.6f;
            if (AudioRequestsManager.Instance != null)
            {
                if (IsOnSand)
                {
                    AudioRequestsManager.Instance.Request3DSound(BallRigidbody.transform, "sand_hit",0,1,maxGain);
                }
                else if (shotPower < 0.4f)
                {
                    AudioRequestsManager.Instance.Request3DSound(BallRigidbody.transform, "hit_green",0, 1, maxGain);
                }
                else if (shotPower >= 0.4f && shotPower < 0.8f)
                {
                    AudioRequestsManager.Instance.Request3DSound(BallRigidbody.transform, "hit_yellow",0, 1, maxGain);
                }
                else if (shotPower >= 0.8f && shotPower <= 1f)
                {
                    AudioRequestsManager.Instance.Request3DSound(BallRigidbody.transform, "hit_red" ,0, 1, maxGain);
                }
            }
        }

        this.moveAfterTime = -1f;
        if (Manager<CameraManager>.Instance)
        {
            // The camera's facing is saved and given to Spawned if the ball is later respawned.
            this.lastLookDirection = Manager<CameraManager>.Instance.CameraContainer.forward;
        }
        this.startShootTime = Time.time;
        
        // On grass the direction is bent to the slope: the local human's is written back into the
        // input so the accuracy step below uses it, and the bot's is adjusted in place. Off grass,
        // the local human gets a spin scaled by shot power.
        if (IsOnGrass)
        {
            if (IsPlayer())
            {
                InputsManager.Instance.InputBall.CurrentDirection = CalculateShotSlope(shotDirection);
            }
            else if (IsBot())
            {
                shotDirection = CalculateShotSlope(shotDirection);
            }
        }
        else if (IsPlayer())
        {
            InputsManager.Instance.InputBall.CurrentDirection = shotDirection;

            ballPhysics.AngularVelocity = Vector3.Cross((shotDirection + ballRigidbody.transform.forward).normalized * 10f, Vector3.up) * shotPower;
        }
        
        this.shotsCount++;

        this.isMagnetized = false;
        this.isInMovingArea = false;

        Vector3 velocity = Vector3.zero;

        // Bots launch with the power and direction passed in. The local human ignores both
        // arguments and reads power and direction from the input after the accuracy help; any
        // other ball gets zero velocity.
        if (IsBot())
        {
            velocity = GetInitialVelocity(shotPower, shotDirection);
        }
        else if (IsPlayer())
        {
            float power = InputsManager.Instance.InputBall.CurrentShootPower;
            Vector3 hintedDirection = ComputeDirectionBasedOnAccuracy(InputsManager.Instance.InputBall.CurrentDirection);
            velocity = GetInitialVelocity(power, hintedDirection);
        }

        Vector3 angularVelocity = Vector3.zero;

        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;
        ballRigidbody.velocity = velocity;
        ballRigidbody.AddTorque(angularVelocity, ForceMode.VelocityChange);

        if (trailRenderer != null)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = true;
            trailRenderer.gameObject.SetActive(true);
        }
        
        // The ball has not moved yet in this call, so this records the shot origin that respawns
        // return to.
        this.lastSavedPos = BallRigidbody.transform.position;
        if (IsPlayer() && GolfAnalytics.Instance)
            GolfAnalytics.Instance.OnMatchShot();

        // The launch position and velocity are sent so remote clients can replay the shot through
        // OnShootFromNetwork.
        if( GolfNetworkManager.Instance)
            OnShotTaken.Send(this.ID, BallRigidbody.transform.position, velocity);
    }

    private Vector3 ComputeDirectionBasedOnAccuracy(Vector3 currentDirection)
    {
        Hole currentHole;

        if (CurrentHole != null)
            currentHole = CurrentHole;
        else
        {
            // Without a current hole, the first Hole in the scene is used; with none at all, the
            // aim is left unchanged.
            currentHole = GameObject.FindObjectOfType<Hole>();
            if (currentHole == null)
                return currentDirection;
        }

        Vector3 holeCenter = currentHole.GetHolePos();
        // The hole center is lowered or raised to ball height so the connection is horizontal to
        // the ball. Closer than TooCloseToHelpDistance, no help is given.
        holeCenter.y = ballRigidbody.position.y;

        Vector3 connection = holeCenter - ballRigidbody.transform.position;
        if (connection.magnitude <= GameConstants.Instance.GameConstantsSO.TooCloseToHelpDistance)
        {
            return currentDirection; // extra distance
        }

        //Check if the shot is ON the hole. using raycast
        RaycastHit hit;

        // Help applies only when a 40-unit ray along the aim hits a collider tagged HoleMagnet
        // within AccuracyRayCastLayerMask.
        if (Physics.Raycast(ballRigidbody.transform.position, currentDirection, out hit, 40, AccuracyRayCastLayerMask) && hit.collider.CompareTag("HoleMagnet"))
        {
            float currentDirectionAngleWithConnection = Vector3.Angle(currentDirection, connection.normalized);
            // holeLeftRight is the connection turned a quarter turn, and the two edge points lie
            // half of a 0.24 diameter to either side of the center.
            var holeLeftRight = Vector3.RotateTowards(connection.normalized, -connection.normalized, Mathf.PI * 0.5f, 2);

            float holeDiameter = 0.24f;
            var leftPoint = holeCenter + holeLeftRight * (holeDiameter / 2.0f);
            var rightPoint = holeCenter - holeLeftRight * (holeDiameter / 2.0f);

            var leftPointNormalized = (rightPoint - ballRigidbody.transform.position).normalized;
            var rightPointNormalized = (leftPoint - ballRigidbody.transform.position).normalized;

            float lrAngleLeftPoint = Vector3.Angle(leftPointNormalized, currentDirection);
            float lrAngleRightPoint = Vector3.Angle(rightPointNormalized, currentDirection);

            // Each flag is set when the aim is closer in angle to that edge than to the center
            // line. Help continues only when exactly one flag is set; with both or neither, the
            // aim is kept.
            bool isLeft = (lrAngleLeftPoint - currentDirectionAngleWithConnection) < 0.0f; //left
            bool isRight = (lrAngleRightPoint - currentDirectionAngleWithConnection) < 0.0f; //right

            if (isLeft && (!isRight) || ((!isLeft) && isRight))
            {
            }
            else
            {
                return currentDirection;
            }

            Vector3 connectionToNormalized = isLeft ? leftPointNormalized : rightPointNormalized;
            var normalizedVectorConnecToHole = isLeft ? Vector3.Angle(leftPointNormalized, connection) : Vector3.Angle(rightPointNormalized, connection);

            // The help limit is DegreePerLevel times the club's accuracy level; for example, 0.5
            // per level at level 4 gives 2 degrees.
            float unitDegree = GameConstants.Instance.GameConstantsSO.DegreePerLevel;
            float playerAccLevel = PlayerClubStatHandler.AccuracyConfig.Value;
            float maxAccuracy = unitDegree * playerAccLevel;

            // When the edge's angle from the center line is at or below the trigger, or below the
            // limit, the aim is rotated toward that edge direction by a random angle between the
            // edge angle and the limit. For example, with an edge angle of 1.2 and a limit of 2,
            // it turns by 1.2 to 2 degrees, converted to radians.
            if (normalizedVectorConnecToHole <= GameConstants.Instance.GameConstantsSO.MinimumHelpingAngleTrigger || normalizedVectorConnecToHole < maxAccuracy)
            {
                float randomValuePalla = UnityEngine.Random.Range(normalizedVectorConnecToHole, maxAccuracy);
                float angle = randomValuePalla * Mathf.PI / 180;
                return Vector3.RotateTowards(currentDirection, connectionToNormalized, angle, 2f).normalized;
            }
        }
        return currentDirection;
    }

    public Vector3 GetInitialVelocity(float shotPower, Vector3 direction)
    {
        float amplitude = PlayerClubStatHandler.PowerConfig.Amplitude;
        AnimationCurve powerCurve = PlayerClubStatHandler.PowerConfig.AnimationCurve;

        // Speed is (power + curve(power) × amplitude) × PowMultiplier. For power 0.5, curve 0.4
        // and amplitude 2, that is 1.3 × 34.2 = 44.46. The direction is not normalized here, so
        // its length scales the result.
        float normalClubShootPowerValue = powerCurve.Evaluate(shotPower);
        float finalShootPowerAmp = normalClubShootPowerValue * amplitude;
        Vector3 velocity = direction * (shotPower + finalShootPowerAmp) * PowMultiplier;
        if (IsOnSand)
        {
            // On sand, the vertical part is dropped, leaving the horizontal velocity. That is
            // tilted upward by ShootAngleOnSand around the sideways axis and scaled by the
            // parabolic power curve at the same power.
            Vector3 rightVelocityDir = Vector3.Cross(velocity, Vector3.up);
            Vector3 velocityLocalZUp = Vector3.Cross(Vector3.up, rightVelocityDir);
           
            velocity = Quaternion.AngleAxis(GameConstants.Instance.GameConstantsSO.ShootAngleOnSand, rightVelocityDir) * velocityLocalZUp;
            velocity *= PlayerClubStatHandler.ParabolicPowerConfig.AnimationCurve.Evaluate(shotPower);
        }
        return velocity;
    }

    /// <summary>
    /// Puts the player in motion, with the given shot power and shot direction.
    /// </summary>
    public void OnShootFromNetwork(Vector3 velocity, Vector3 position, float rtt = -1.0f)
    {
        // Replays a remote shot. The start position is applied even when the ball is not playing;
        // after that, trigger detection is refreshed and physics is restored with the received
        // velocity.
        BallRigidbody.transform.position = position;

        if (!IsPlaying)
        {
            return;
        }

        ballCollision.UpdateTriggerDetectionCycle();

        if (Shot != null)
        {
            Shot();
        }

        this.isMagnetized = false;
        this.isInMovingArea = false;
        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;
        ballRigidbody.velocity = velocity;

        if (trailRenderer != null)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = true;
            trailRenderer.gameObject.SetActive(true);
        }

        ballRigidbody.AddTorque(Vector3.zero, ForceMode.VelocityChange);
    }

    public void ResetShotsCount()
    {
        shotsCount = 0;
    }



    public bool RecentlyShot()
    {
        // True for 0.09 seconds after OnShoot, measured from startShootTime.
        if (Time.time - startShootTime < 0.09f)
        {
            return true;
        }

        return false;
    }

    public void OnQuit()
    {
        BallPowerHandler.OnGameEnded();
    }

    public void OnGameEnded()
    {
        BallPowerHandler.OnGameEnded();
    }

    public void OverrideTerrainBehaviour()
    {
        ballCollision.OverrideTerrainBehaviour();
    }

    private Coroutine respawnRoutine;

    public void RespawnToLastShootPointDelayed(float delay = 0f)
    {
        // IsRespawning is set only where the coroutine that clears it starts, so remote balls,
        // which start none, are never flagged as respawning.
        if (IsRespawning)
        {
            return;
        }

        if (respawnRoutine != null)
        {
            return;
        }

        if (!IsPlayerOrBot())
        {
            return;
        }

        this.IsRespawning = true;

        respawnRoutine = StartCoroutine(RespawnCoroutine(delay));
    }

    private IEnumerator RespawnCoroutine(float delay = 0f)
    {
        float t = 0f;
        // Waits `delay` seconds frame by frame; a delay of 0 continues on the first frame.
        while (t < delay)
        {
            t += Time.deltaTime;
            yield return null;
        }

        // The local human gets the out-of-bounds sound and an instant white fade that
        // RespawnToPosition then fades out over 0.5 seconds.
        if (IsPlayer())
        {
            if (GameAudioManager.Instance)
            {
                GameAudioManager.Instance.PlaySound("outbound", 0.25f);
            }
            
            if(UIManager.Instance.Fader != null)
            {
                UIManager.Instance.Fader.FadeIn(0f, Color.white);
            }

        }
        RespawnToPosition(lastSavedPos);

        // IsRespawning stays set until the end of the frame. During RespawnToPosition this makes
        // StopMoving ignore the slope limit, so the ball freezes even on a steep spot, and
        // Update's stop check is skipped meanwhile.
        yield return new WaitForEndOfFrame();

        IsRespawning = false;
        respawnRoutine = null;
    }

    public void RespawnToPosition(Vector3 position)
    {
        // The trail is hidden before the jump and shown fresh afterwards when visible. Only owned
        // balls are moved and reset; remote balls only get the trail refresh and the Spawned
        // event.
        if (trailRenderer != null && isPlayerVisible)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = false;
            trailRenderer.gameObject.SetActive(false);
        }

        this.moveAfterTime = -1f;

        if (IsPlayerOrBot())
        {            
            BallRigidbody.transform.position = position;
            IsInHole = false;
            ballContainer.gameObject.SetActive(true);
            ballContainer.eulerAngles = Vector3.zero;
            isMagnetized = false;
            isInMovingArea = false;
            StopMoving();

            if (IsPlayer())
            {
                Manager<CameraManager>.Instance.GameCamera.CameraPosition.SnapInstantly = true;
                if (UIManager.Instance.Fader != null)
                {
                    UIManager.Instance.Fader.FadeOut(0.5f, Color.white);
                }

            }
        }

        if (trailRenderer != null && isPlayerVisible)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = true;
            trailRenderer.gameObject.SetActive(true);
        }

        if (Spawned != null)
        {
            Spawned(this.lastLookDirection);
        }
    }

    public void RespawnToLastShootPoint()
    {
        // The white fade-in runs even for remote balls, but only owned ones are moved. The trail
        // that RespawnToPosition just showed is hidden again at the end.
        if (UIManager.Instance.Fader != null)
        {
            UIManager.Instance.Fader.FadeIn(0f, Color.white);
        }

        if (IsPlayerOrBot())
        {
            RespawnToPosition(lastSavedPos);
        }

        if (trailRenderer != null && isPlayerVisible)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = false;
            trailRenderer.gameObject.SetActive(false);
        }
    }

    private void SetupClubInfoForTerrain()
    {
        // Grass is the default; only trigger MeshColliders within 0.1 of the ball can change it. A
        // tag containing "Sand" gives sand and one containing "Ice" gives ice, with later
        // colliders overriding earlier ones and ice winning when a tag contains both.
        TerrainType terrainType = TerrainType.Grass;
 
        Collider[] hitColliders = Physics.OverlapSphere(ballRigidbody.position, 0.1f);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            MeshCollider meshCollider =  hitColliders[i].GetComponent<MeshCollider>();
            if (meshCollider==null)
            {
                continue;
            }

            if (meshCollider.isTrigger)
            {
                if (meshCollider.tag.Contains("Sand"))
                {
                    terrainType = TerrainType.Sand;
                }

                if (meshCollider.tag.Contains("Ice"))
                {
                    terrainType = TerrainType.Ice;
                }
            }
        }

        // Only the local human's club UI is updated; for other balls the scan has no effect.
        if (IsPlayer())
        {
            UIManager.Instance.Get<UIIngame>().SetupClubInfo(terrainType);
        }
    }

    /// <summary>
    /// Read by the spawn and respawn code, which turns the trail back on only when this is true.
    /// </summary>
    private bool isPlayerVisible = true;

    public void SetGraphicElementsEnabled(bool isEnabled)
    {
        BallMesh.enabled = isEnabled;

        trailRenderer.enabled = isEnabled;
        trailRenderer.gameObject.SetActive(isEnabled);

        uiObjects.gameObject.SetActive(isEnabled);

        isPlayerVisible = isEnabled;
    }

    #region Rank

    /// <summary>
    /// Starts at 6 until SetRank assigns a rank.
    /// </summary>
    public int CurrentRank = 6;

    public int GetCurrentRank()
    {
        return CurrentRank;
    }

    public float GetDistanceFromCurrentHole()
    {
        // Straight-line distance to the hole, or 0 without a hole or rigidbody.
        if (CurrentHole == null || BallRigidbody==null)
        {
            return 0f;
        }

        float distance = Vector3.Distance(BallRigidbody.transform.position, CurrentHole.GetHolePos());

        return distance;
    }

    public void ComputeDistanceOnCurrentGraph()
    {
        if (CurrentHole == null)
        {
            return;
        }

        if (BallRigidbody == null)
        {
            return;
        }

        AIGraph graph = CurrentHole.GetComponentInChildren<AIGraph>();
        if (graph == null)
        {
            return;
        }

        PositionOnGraph = BallRigidbody.transform.position;

        // Starts from the non-goal node nearest the ball and runs Dijkstra to the goal; the result
        // arrives in ActOnPathOnStop.
        List<POI> nodesOrderedByDistance = graph.Graph.Nodes.Where(x => x.Type != POI.NodeType.Goal).OrderBy(x => Vector3.Distance(x.Position, PositionOnGraph)).ToList();
        POI startingPoint = nodesOrderedByDistance[0];

        graph.Graph.Dijkstra(startingPoint, graph.Goal, ActOnPathOnStop);
    }

    private void ActOnPathOnStop(List<POI> path)
    {
        POI p0;
        POI p1;
        // Uses the second node of the path, or the only node when the path has one. Heights are
        // flattened to that node's height. The result is the distance from the ball to that node
        // plus the node's own DistanceFromGoal; for example, 3 units plus 20 gives 23.
        if (path.Count > 1)
        {
            p0 = path[0];
            p1 = path[1];
        }
        else
        {
            p0 = p1 = path[0];
        }

        Vector3 p0pos = p0.Position;
        Vector3 p1pos = p1.Position;

        p0pos.y = p1pos.y;

        Vector3 posOnGraph = PositionOnGraph;
        posOnGraph.y = p1pos.y;

        DistanceFromGoal = (posOnGraph - p1pos).magnitude + p1.DistanceFromGoal;
    }

    public void SetRank(int rank)
    {
        CurrentRank = rank;

        if (RankChanged != null)
        {
            RankChanged(rank);
        }
    }

    public void UpdateRanking()
    {
        // Skipped without a rank manager or current hole. Every ball refreshes its own graph
        // distance, but only the local human asks the rank manager to re-rank everyone.
        if (GameManager.Instance.rankManager == null)
        {
            return;
        }

        if (CurrentHole == null)
        {
            return;
        }

        ComputeDistanceOnCurrentGraph();

        if (IsPlayer())
        {
            GameManager.Instance.rankManager.UpdateUsersRank();
        }
    }

    #endregion
    public int TotalScore { get; private set; }
    public bool FirstTime { get; set; }

    public void EnableBotAI(golf.ownership_info.level_type botLevel)
    {
        // Turns this ball into a playing bot. The level is clamped to 2 through 4, so a level of 1
        // becomes 2 and 6 becomes 4.
        monkeyAgent.enabled = true;
        monkeyAgent.Mode = MonkeyMode.Playing;
        
        int botLevelValue = Mathf.Clamp((int)botLevel,2,4);
        monkeyAgent.Type = (golf.ownership_info.level_type)botLevelValue;
        
    }

    public void DisableBotAI()
    {
        monkeyAgent.enabled = false;
    }

    public void SimulateFuturePosition(int allMiniminizedTimer)
    {
        // A holed ball is not simulated.
        if (IsInHole)
        {
            return;
        }

        monkeyAgent.SimulateFuturePosition(allMiniminizedTimer);
    }
    public bool Optimized { get; set; }
    public void OptimizeForEditor()
    {
        // Strips this ball down: the mesh stays on, and the trail, customization, cursor,
        // trajectory and UI children are turned off. Optimized also suppresses the end-hole effect
        // in OnReachHole.
        this.Optimized = true;
        this.BallMesh.enabled = true;
        this.trailRenderer.enabled = false;
        this.trailRenderer.gameObject.SetActive(false);
        GetComponent<CharacterCustomizationHandler>().enabled = false;
        transform.Find("ShotCursorArrow").gameObject.SetActive(false);
        transform.Find("ShotTrajectoryHandler").gameObject.SetActive(false);
        uiObjects.gameObject.SetActive(false);
    }
}
