/*
 * Tracks which terrain a golf ball is on and reacts to its contacts. Update probes the ground with
 * short raycasts to set SlopeAngle and IsOnGround. Collision callbacks send spin to BallPhysics
 * and reflect, damp or override bounces. Trigger callbacks switch the terrain type, drag, shot
 * trajectory, trail particles and sounds. The GolfPlayer's Shot, Stopped and Spawned events are
 * hooked only once StageManager reports all holes loaded, or at once when there is no
 * StageManager; those handlers reset per-shot state. Drag is written from triggers, shots, stops,
 * spawns and OverrideTerrainBehaviour, so the most recent writer decides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class BallCollision : MonoBehaviour
{
    private GolfPlayer player;
    private Rigidbody playerRigidbody;
    private BallPhysics ballphysics;
    /// <summary>
    /// terrainType is the ground the ball is on now. prevTerrainType is a snapshot taken in
    /// OnPlayerStopped or UpdateTriggerDetectionCycle, or set directly when a spawned ball enters a
    /// terrain trigger. The Was* properties read that snapshot.
    /// </summary>
    private TerrainType terrainType = TerrainType.Grass;
    private TerrainType prevTerrainType = TerrainType.Grass;

    /// <summary>
    /// Filled in OnAllHolesLoaded. They stay null when the player is Optimized or an effect could
    /// not be created, and SetupVfx and Update both tolerate null.
    /// </summary>
    private ParticleSystem[] iceTrailVfx = null;
    private ParticleSystem[] iceBrakerTrailVfx = null;
    private ParticleSystem[] sandTrailVfx = null;
    private ParticleSystem[] highGrassTrailVfx = null;

    /// <summary>
    /// Kept so a looping sound can be checked with isPlaying, restarted when it has finished,
    /// rescaled or stopped, instead of requested again every frame.
    /// </summary>
    private AudioSource iceBreakerAudioSource;
    private AudioSource woodRollAudioSource;

    /// <summary>
    /// Counts ground-trigger entries ignored because their tag matched the current terrain.
    /// OnTriggerExit consumes one count per ground exit before it would reset to grass, so leaving
    /// one of two overlapping same-type volumes keeps the terrain.
    /// </summary>
    private int skipTrigger = 0;

    /// <summary>
    /// Degrees between world up and the ground under the ball; it is only written on frames when
    /// one of Update's raycasts hits.
    /// </summary>
    public float SlopeAngle { get; private set; }
    public bool IsOnGround { get; private set; }
    public bool WasOnGround { get; private set; }
    public bool IsOnSand => terrainType == TerrainType.Sand;
    public bool WasOnSand => prevTerrainType == TerrainType.Sand;
    public bool IsOnIce => terrainType == TerrainType.Ice;
    public bool WasOnIce => prevTerrainType == TerrainType.Ice;
    public bool IsOnGrass => terrainType == TerrainType.Grass;
    public bool WasOnGrass => prevTerrainType == TerrainType.Grass;
    public bool IsOnHighGrass => terrainType == TerrainType.HighGrass;
    public bool WasOnHighGrass => prevTerrainType == TerrainType.HighGrass;
    /// <summary>
    /// Set by a hard downward impact in OnCollisionEnter and cleared in OnPlayerStopped. It picks
    /// the bouncing rather than the rolling sand sound on sand entry.
    /// </summary>
    public bool CameFromHeaven { get; private set; } = false;

    /// <summary>
    /// Captured in FixedUpdate, before the physics step resolves contacts, so the collision
    /// callbacks see the velocity from before the impact instead of the already bounced one.
    /// </summary>
    public Vector3 LastVelocity { get; private set; }

    /// <summary>
    /// True from a spawn until the next shot or the first terrain trigger entered. While set,
    /// Update forces IsOnGround, and a terrain trigger also becomes prevTerrainType without playing
    /// entry effects.
    /// </summary>
    bool spawned = false;
    /// <summary>
    /// True for one second after a spawn (see WaitForRespawn); it keeps the ice trail from
    /// switching on during that time.
    /// </summary>
    bool isRespawning = false;
    /// <summary>
    /// Set when a sand collision already produced the large impact effect, so OnTriggerEnter skips
    /// its own fixed-size one; it is cleared while the player has recently shot.
    /// </summary>
    bool thereWasASandImpact = false;
    /// <summary>
    /// Armed when a shot starts on sand. The first hard bounce on grass afterwards halves the
    /// ball's velocity and clears it.
    /// </summary>
    bool isFirstBounceAfterSand = false;

    /// <summary>
    /// Squared speed when the wood roll sound started. Volume is the current squared speed divided
    /// by it plus volumeBaseOffset, e.g. start 4 and now 1 gives 0.25 + 0.2 = 0.45.
    /// </summary>
    float startSqrVelocity;
    /// <summary>
    /// Last contact point from OnCollisionStay. Update aims its fallback ray at it when the
    /// downward ray misses.
    /// </summary>
    Vector3 lastCollisionPoint = Vector3.zero;
    /// <summary>
    /// Ramp sound cooldown: after the sound plays, this stays false until
    /// ballRampSoundremainingTime, counted down from ballRampSoundWaitTime (5 s) in Update, reaches
    /// zero.
    /// </summary>
    bool canPlayRampSound = true;

    float ballRampSoundremainingTime;
    float volumeBaseOffset = 0.2f;
    float ballRampSoundWaitTime = 5f;

    /// <summary>
    /// Bounce-override state for one shot. firstImpactOnGround is armed in OnPlayerShot,
    /// bounceCount counts hard Ground-layer bounces, and canOverride can be turned off by a weak
    /// first bounce; OnPlayerStopped resets the last two.
    /// </summary>
    bool firstImpactOnGround = false;
    float bounceCount = 0;
    bool canOverride = false;

    public TerrainType TerrainType => terrainType;
    public TerrainType PrevTerrainType => prevTerrainType;

    /// <summary>
    /// One cached one-second wait, reused by every respawn coroutine.
    /// </summary>
    WaitForSeconds waitForRespawnCoroutine = new WaitForSeconds(1);

    /// <summary>
    /// Looks up the player, the Rigidbody and BallPhysics, and starts the ball at base drag. It
    /// then defers the rest of setup to OnAllHolesLoaded, or runs it at once with success when no
    /// StageManager exists.
    /// </summary>
    void Start()
    {
        player = GetComponentInParent<GolfPlayer>();
        playerRigidbody = GetComponent<Rigidbody>();
        ballphysics = GetComponent<BallPhysics>();
        playerRigidbody.drag = GameConstants.Instance.GameConstantsSO.BallBaseDrag;

        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded += OnAllHolesLoaded;
        }
        else
        {
            OnAllHolesLoaded(true);
        }
    }

    /// <summary>
    /// Runs once per rendered frame. The order matters: grounding is decided first, then a spawned
    /// ball is forced grounded, and only then are the trail particles switched by terrain and
    /// grounding.
    /// </summary>
    void Update()
    {
        // Counts down in frame time; once zero, the ramp sound may play again.
        if (canPlayRampSound == false)
        {
            ballRampSoundremainingTime -= Time.deltaTime;

            if (ballRampSoundremainingTime <= 0)
            {
                canPlayRampSound = true;
            }
        }

        // A 0.12-unit ray straight down against GodRayMask, ignoring triggers, decides grounding.
        // The slope is the angle between the hit normal and up, so flat ground gives 0 and a 30°
        // incline gives 30.
        if (Physics.Raycast(playerRigidbody.transform.position, Vector3.down, out var raycastHit, 0.12f, player.GodRayMask, QueryTriggerInteraction.Ignore))
        {
            float rayAngle = Vector3.Angle(Vector3.up, raycastHit.normal);

            SlopeAngle = rayAngle;
            IsOnGround = true;
        }
        else if (Physics.Raycast(playerRigidbody.transform.position, (lastCollisionPoint- playerRigidbody.transform.position).normalized, out var perpRaycastHit, 0.11f, player.GodRayMask, QueryTriggerInteraction.Ignore))
        {
            // Fallback when nothing is directly below: a 0.11-unit ray toward the last contact
            // point. Here the slope is taken from the contact-to-ball vector, so a contact
            // directly below gives 0° and one level beside the ball gives 90°.
            float rayAngle = Vector3.Angle(Vector3.up, playerRigidbody.transform.position - lastCollisionPoint);

            SlopeAngle = rayAngle;
            WasOnGround = IsOnGround;
            IsOnGround = true;
        }
        else
        {
            // Airborne. The ramp sound needs the frame of leaving the ground (WasOnGround true,
            // IsOnGround now false), non-sand terrain, an ended cooldown, upward velocity.y above
            // the threshold, and no ball_ramp sound already playing.
            WasOnGround = IsOnGround;
            IsOnGround = false;

            if(WasOnGround && !IsOnGround && !IsOnSand && canPlayRampSound)
            {
                if (playerRigidbody.velocity.y > GameConstants.Instance.GameConstantsSO.BallRampSoundSqrMagnetudeThreshold)
                {
                    if(GameAudioManager.Instance != null && GameAudioManager.Instance.IsPlayingSound("ball_ramp") == false)
                    {
                        canPlayRampSound = false;
                        ballRampSoundremainingTime = ballRampSoundWaitTime;
                        AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "ball_ramp", 0, 1, 0.3f);
                    }
                }
            }
        }

        // A freshly spawned ball counts as grounded whatever the rays found, until a shot or a
        // terrain trigger clears spawned.
        if (spawned)
        {
            IsOnGround = true;
        }

        // Update only turns the sand and high-grass trails off; OnTriggerEnter turns them on. The
        // ice trail is turned on here too while grounded on ice and not respawning, and leaving
        // ice also stops the ice-breaker trail and sound.
        if (player.Optimized == false)
        {
            if (!IsOnIce || !IsOnGround)
            {
                SetupVfx(iceTrailVfx, false);
                SetupVfx(iceBrakerTrailVfx, false);

                if(iceBreakerAudioSource != null && iceBreakerAudioSource.isPlaying)
                {
                    iceBreakerAudioSource.Stop();
                }
            }

            else if (!isRespawning)
            {
                SetupVfx(iceTrailVfx, true);
            }

            if (!IsOnSand || !IsOnGround)
            {
                SetupVfx(sandTrailVfx, false);
            }

            if (!IsOnHighGrass || !IsOnGround)
            {
                SetupVfx(highGrassTrailVfx, false);
            }

            // Only the first particle system of each array is moved to the ball each frame.
            if (iceTrailVfx != null && iceTrailVfx[0] != null)
            {
                iceTrailVfx[0].transform.position = playerRigidbody.transform.position;
            }

            if (iceBrakerTrailVfx != null && iceBrakerTrailVfx[0] != null)
            {
                iceBrakerTrailVfx[0].transform.position = playerRigidbody.transform.position;
            }

            if (sandTrailVfx != null && sandTrailVfx[0] != null)
            {
                sandTrailVfx[0].transform.position = playerRigidbody.transform.position;
            }

            if (highGrassTrailVfx != null && highGrassTrailVfx[0] != null)
            {
                highGrassTrailVfx[0].transform.position = playerRigidbody.transform.position;
            }
        }

        // While the player has recently shot, the sand impact flag is cleared so the next sand
        // landing can produce its effect again.
        if (player.RecentlyShot())
        {
            thereWasASandImpact = false;
        }
    }

    void FixedUpdate()
    {
        LastVelocity = playerRigidbody.velocity;
    }

    void OnDestroy()
    {
        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded -= OnAllHolesLoaded;
        }

        player.Shot -= OnPlayerShot;
        player.Stopped -= OnPlayerStopped;
        player.Spawned -= OnPlayerSpawned;
    }

    /// <summary>
    /// Handles a new contact: respawn on the Environment layer, spin, redirection and sounds for
    /// impulses above 1, then bounce override, sand snapping and sand effects for hard ground hits.
    /// The steps run one after another, so one contact can trigger several of them.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        // shouldBounceOnGround compares the pre-impact downward speed, e.g. LastVelocity.y = -3
        // against a threshold of 2. isCollidingWithGround passes when the first contact normal is
        // within GroundRecognitionAngle of up: its dot with up is the cosine of its tilt, so 45°
        // accepts dots above 0.707.
        bool shouldBounceOnGround = LastVelocity.y * -1 > GameConstants.Instance.GameConstantsSO.BounceOnGroundRecognitionThreshold;
        bool isCollidingWithGround = Vector3.Dot(collision.contacts[0].normal, Vector3.up) > Mathf.Cos(GameConstants.Instance.GameConstantsSO.GroundRecognitionAngle * Mathf.Deg2Rad);

        // The respawn is only scheduled 0.6 s ahead; the rest of this method still runs for this
        // contact.
        if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Environment"))
        {
            player.RespawnToLastShootPointDelayed(0.6f);
        }

        // Spin is recomputed only on ice and grass, from the pre-impact velocity; sand and high
        // grass keep their current spin.
        if (IsOnIce)
        {
            ballphysics.ResolveCollision(LastVelocity, (Vector3)collision.contacts[0].normal, GameConstants.Instance.GameConstantsSO.BallAngularDragOnIce);
        }

        if (IsOnGrass)
        {
            ballphysics.ResolveCollision(LastVelocity, (Vector3)collision.contacts[0].normal);
        }

        // For impacts with an impulse above 1, the travel direction is mirrored about the contact
        // normal while the speed physics produced is kept. For example, moving (1,-1,0)/√2 onto
        // flat ground leaves along (1,1,0)/√2.
        if (collision.impulse.magnitude > 1)
        {
            Vector3 newDirection = Vector3.Reflect(LastVelocity.normalized, collision.contacts[0].normal);

            playerRigidbody.velocity = playerRigidbody.velocity.magnitude * newDirection;
            if (AudioRequestsManager.Instance)
            {
                // Bounce sound by collider tag; Grass and Untagged share the green sound, and
                // other tags play none.
                if (collision.collider.gameObject.tag == "Grass" || collision.collider.gameObject.tag == "Untagged")
                {
                    AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "bounce_green", 0, 1, 1.5f);
                }

                if (collision.collider.gameObject.tag == "Wood")
                {
                    AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "bounce_wood", 0, 1, 1.5f);
                }

                if (collision.collider.gameObject.CompareTag("Ice"))
                {
                    AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "bounce_ice", 0, 1, 1.5f);
                }
            }

            // A hard downward hit sets CameFromHeaven. The first such hit on grass after a shot
            // from sand halves the velocity once.
            if (shouldBounceOnGround)
            {
                CameFromHeaven = true;

                if(IsOnGrass && WasOnSand && isFirstBounceAfterSand)
                {
                    playerRigidbody.velocity *= 0.5f;
                    isFirstBounceAfterSand = false;
                }
            }
        }

        // The following steps run only for fast downward hits on surfaces flat enough to count as
        // ground.
        if (shouldBounceOnGround && isCollidingWithGround)
        {
            // The override applies only to the Ground layer and only while the constant enables
            // it.
            if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Ground") && GameConstants.Instance.GameConstantsSO.EnableBounceOverride)
            {
                bounceCount += 1;

                // First landing after a shot: an upward impulse above the threshold zeroes drag so
                // later bounces keep speed. A weaker one turns the override off until the ball
                // next stops.
                if (firstImpactOnGround)
                {
                    if (collision.impulse.y > GameConstants.Instance.GameConstantsSO.ImpulseOnBounceThreshold)
                    {
                        if (player.IsPlayer())
                        {
                            Debug.LogError("<color=red>DRAG 0</color>");
                        }

                        //This will allow the player to bounce well
                        player.BallRigidbody.drag = 0;
                    }
                    else
                    {
                        canOverride = false;
                    }
                }

                // Horizontal speed is scaled from the second bounce on, because
                // firstImpactOnGround is still true during the first. With values 0.9 and 0.1, the
                // second bounce multiplies x and z by 0.9 - 0.2 = 0.7 and the third by 0.6, and y
                // is left untouched.
                if (canOverride)
                {
                    Vector3 playerVelocity = player.BallRigidbody.velocity;

                    if (!firstImpactOnGround)
                    {
                        playerVelocity.z *= (GameConstants.Instance.GameConstantsSO.VelocityMagnitudeOnFirstBounce - (GameConstants.Instance.GameConstantsSO.VelocityMultiplierOnEachBounce * bounceCount));
                        playerVelocity.x *= (GameConstants.Instance.GameConstantsSO.VelocityMagnitudeOnFirstBounce - (GameConstants.Instance.GameConstantsSO.VelocityMultiplierOnEachBounce * bounceCount));
                    }

                    player.BallRigidbody.velocity = playerVelocity;
                    
                    if (player.IsPlayer())
                    {
                        Debug.LogError($"<color=yellow>BOUNCE OVERRIDE => </color> Vel:{player.BallRigidbody.velocity.magnitude}\t | Dot: {Vector3.Dot(collision.contacts[0].normal, Vector3.up)}\t | Cos: {Mathf.Cos(GameConstants.Instance.GameConstantsSO.GroundRecognitionAngle * Mathf.Deg2Rad)}\t | Imp: {collision.impulse.y}");
                    }
                }

                // Cleared after every overriding bounce, so only the first landing runs the
                // impulse check.
                firstImpactOnGround = false;
            }

            // Casts 0.2 units down from 0.12 above the ball, including triggers. If any hit is a
            // Sand-tagged trigger, the ball is moved to 0.11 above the contact; every sand hit
            // gives the same move, so stopping at the first one found is enough.
            Ray ray = new Ray(player.BallRigidbody.transform.position + 0.12f * Vector3.up, Vector3.down);
            var allHits = Physics.RaycastAll(ray, 0.2f, player.GodRayMask, QueryTriggerInteraction.Collide);

            foreach (var hit in allHits)
            {
                if (hit.collider.isTrigger && hit.collider.tag == "Sand")
                {
                    player.MoveInstantly(collision.contacts[0].point + new Vector3(0f, 0.11f, 0f), true);
                    break;
                }
            }

            // Sand impact strength maps the impulse from -5..10 to 0..1, so an impulse of 5 gives
            // 0.67 and 10 or more gives 1.
            if (player.Optimized == false && IsOnSand)
            {
                thereWasASandImpact = true;
                
                float impactLevel = Mathf.InverseLerp(-5, 10, collision.impulse.magnitude);
                EffectsManager.Instance.AddEffect("Fx_SandImpactBig", playerRigidbody.transform.position, impactLevel);
            }
        }
    }

    /// <summary>
    /// Keeps spin in step with the contact on every physics step the ball touches something, and
    /// records the contact point that Update's fallback ray aims at.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (IsOnIce)
        {
            ballphysics.ResolveCollision(LastVelocity, (Vector3)collision.contacts[0].normal, GameConstants.Instance.GameConstantsSO.BallAngularDragOnIce);
        }

        if (IsOnGrass)
        {
            ballphysics.ResolveCollision(LastVelocity, (Vector3)collision.contacts[0].normal);
        }

        // Dont move last collision point if player just shot the ball.
        if (player.RecentlyShot())
            return;

        lastCollisionPoint = collision.contacts[0].point;
    }

    /// <summary>
    /// Terrain volumes are triggers on the Ground layer whose tag names the terrain; wood is
    /// detected separately by tag for its roll sound.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            // The tag is compared with the enum name, e.g. "Ice". Entering a second volume of the
            // current terrain, including a Grass-tagged one while on grass, only adds to
            // skipTrigger.
            if (collider.tag == terrainType.ToString())
            {
                skipTrigger++;
                return;
            }

            string terrain = collider.gameObject.tag;

            float dragCoeff = GameConstants.Instance.GameConstantsSO.GrassDragCoeff;
            switch (terrain)
            {
                case "Ice":
                    SetupTerrainBehaviour(TerrainType.Ice);
                    player.SetShotTrajectory(ShotTrajectoryType.Simple);
                    dragCoeff = GameConstants.Instance.GameConstantsSO.IceDragCoeff;
                    // For a spawned ball, the terrain it was placed in also becomes
                    // prevTerrainType, so the Was* checks agree with it; this clears spawned.
                    if (spawned)
                    {
                        spawned = false;
                        prevTerrainType = TerrainType.Ice;
                    }
                    if (!isRespawning)
                    {
                        SetupVfx(iceTrailVfx, true);
                    }
                    break;
                case "Sand":
                    SetupTerrainBehaviour(TerrainType.Sand);
                    player.SetShotTrajectory(ShotTrajectoryType.Parabolic);
                    dragCoeff = GameConstants.Instance.GameConstantsSO.SandDragCoeff;
                    if (spawned)
                    {
                        spawned = false;
                        prevTerrainType = TerrainType.Sand;
                    }
                    else
                    {
                        // Entry effects and sound play only for a ball that arrived moving, not
                        // for one spawned onto sand.
                        SetupVfx(sandTrailVfx, true);
                        if(AudioRequestsManager.Instance != null)
                        {
                            if (CameFromHeaven)
                            {
                                AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "sand_ball_bounce", 0, 1, 1);
                            }
                            else
                            {
                                AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "sand_ball", 0, 1, 1);
                            }
                        }
                    }
                    // Fallback impact effect with a fixed strength of InverseLerp(-5, 10, 1) =
                    // 0.4, used when no collision already produced one for this landing.
                    if (player.Optimized == false && !thereWasASandImpact)
                    {
                        float impactLevel = Mathf.InverseLerp(-5, 10, 1);
                        EffectsManager.Instance.AddEffect("Fx_SandImpactBig", playerRigidbody.transform.position, impactLevel);
                    }
                    break;
                case "HighGrass":
                    SetupTerrainBehaviour(TerrainType.HighGrass);
                    player.SetShotTrajectory(ShotTrajectoryType.Simple);
                    dragCoeff = GameConstants.Instance.GameConstantsSO.HighGrassDragCoeff;
                    if (spawned)
                    {
                        spawned = false;
                        prevTerrainType = TerrainType.HighGrass;
                    }
                    else
                    {
                        SetupVfx(highGrassTrailVfx, true);
                    }
                    break;
            }

            // Drag is the base drag times the terrain coefficient, e.g. base 0.5 and coefficient 3
            // give 1.5.
            playerRigidbody.drag = GameConstants.Instance.GameConstantsSO.BallBaseDrag * dragCoeff;
        }

        // Starts a wood roll sound when none exists or the last one finished, recording the
        // starting squared speed; otherwise the volume follows the speed.
        if (collider.gameObject.CompareTag("Wood"))
        {
            if(AudioRequestsManager.Instance != null)
            {
                if (woodRollAudioSource == null)
                {
                    woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "wood_ball_roll", 0f, 1, 1f);
                    startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                }

                else if (!woodRollAudioSource.isPlaying)
                {
                    woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "wood_ball_roll", 0f, 1, 1f);
                    startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                }

                else
                {
                    float sqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                    woodRollAudioSource.volume = (sqrVelocity / startSqrVelocity) + volumeBaseOffset;
                }
            }
        }
    }

    /// <summary>
    /// Same wood roll handling while the ball stays in the trigger, but only above a squared speed
    /// of 0.1 (about 0.32 units per second); slower than that, the sound is stopped.
    /// </summary>
    void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject.CompareTag("Wood"))
        {
            if(playerRigidbody.velocity.sqrMagnitude > 0.1f)
            {
                if (AudioRequestsManager.Instance != null)
                {
                    if (woodRollAudioSource == null)
                    {
                        woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "wood_ball_roll", 0f, 1, 1f);
                        startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                    }

                    else if (!woodRollAudioSource.isPlaying)
                    {
                        woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "wood_ball_roll", 0f, 1, 1f);
                        startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                    }

                    else
                    {
                        float sqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                        woodRollAudioSource.volume = (sqrVelocity / startSqrVelocity) + volumeBaseOffset;
                    }
                }
            }

            else
            {
                if (woodRollAudioSource != null && woodRollAudioSource.isPlaying)
                {
                    woodRollAudioSource.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Any Ground-layer exit first consumes a pending skip, whatever its tag; only when none is
    /// pending does the terrain fall back to grass.
    /// </summary>
    private void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            if (skipTrigger > 0)
            {
                skipTrigger--;
                return;
            }

            ResetTerrainBehaviour();
        }

        if (collider.gameObject.CompareTag("Wood"))
        {
            if(woodRollAudioSource != null && woodRollAudioSource.isPlaying)
            {
                woodRollAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// On failure nothing is subscribed, so the shot, stop and spawn handlers never run for this
    /// ball.
    /// </summary>
    void OnAllHolesLoaded(bool success)
    {
        if (!success)
        {
            return;
        }

        // Starts the ball on grass before the player's events are hooked.
        ResetTerrainBehaviour();

        player.Shot += OnPlayerShot;
        player.Stopped += OnPlayerStopped;
        player.Spawned += OnPlayerSpawned;

        // Each trail effect is created once at the origin, and all its particle systems, including
        // inactive ones, are collected. Every emission starts off; Update and the trigger handlers
        // switch them on later.
        if (player.Optimized == false)
        {
            var iceTrail = EffectsManager.Instance.AddEffect("Fx_IceTrail", Vector3.zero);
            if (iceTrail)
            {
                iceTrailVfx = iceTrail.GetComponentsInChildren<ParticleSystem>(true);
            }

            var iceBrakerTrail = EffectsManager.Instance.AddEffect("Fx_IceBrakerTrail", Vector3.zero);
            if (iceBrakerTrail)
            {
                iceBrakerTrailVfx = iceBrakerTrail.GetComponentsInChildren<ParticleSystem>(true);
            }

            var sandTrail = EffectsManager.Instance.AddEffect("Fx_SandTrail", Vector3.zero);
            if (sandTrail)
            {
                sandTrailVfx = sandTrail.GetComponentsInChildren<ParticleSystem>(true);
            }

            var highGrassTrail = EffectsManager.Instance.AddEffect("Fx_HighGrassTrail", Vector3.zero);
            if (highGrassTrail)
            {
                highGrassTrailVfx = highGrassTrail.GetComponentsInChildren<ParticleSystem>(true);
            }

            SetupVfx(iceTrailVfx, false);
            SetupVfx(iceBrakerTrailVfx, false);
            SetupVfx(sandTrailVfx, false);
            SetupVfx(highGrassTrailVfx, false);
        }
    }

    /// <summary>
    /// Enables or disables emission on every non-null system in the array. Optimized players force
    /// disabling, and a null array does nothing.
    /// </summary>
    void SetupVfx(ParticleSystem[] vfx, bool enabled)
    {
        if(vfx == null)
        {
            return;
        }

        if(player.Optimized)
        {
            enabled = false;
        }

        foreach (var system in vfx)
        {
            if (system != null)
            {
                // The emission module is a struct that writes through to its particle system, so
                // setting enabled on this copy changes the system.
                var emission = system.emission;
                emission.enabled = enabled;
            }
        }
    }

    /// <summary>
    /// spawned is set before the reset so that ResetTerrainBehaviour uses grass drag rather than
    /// the zero drag kept for leaving sand.
    /// </summary>
    private void OnPlayerSpawned(Vector3 direction)
    {
        spawned = true;
        ResetTerrainBehaviour();

        isRespawning = true;
        StartCoroutine(WaitForRespawn());
    }

    /// <summary>
    /// After one second, ends the respawn window and turns the ice trail on. Update switches it off
    /// again on the next frame when the ball is not grounded on ice.
    /// </summary>
    IEnumerator WaitForRespawn()
    {
        yield return waitForRespawnCoroutine;

        isRespawning = false;

        SetupVfx(iceTrailVfx, true);
    }

    /// <summary>
    /// Arms the bounce override, plays shot effects by power, clears spawned and the sand trail,
    /// and prepares a shot out of sand.
    /// </summary>
    void OnPlayerShot()
    {
        firstImpactOnGround = true;
        Vector3 effectsPosition = player.BallRigidbody.transform.position + Vector3.up * 0.15f;
        if (player.Optimized == false && EffectsManager.Instance && GameManager.Instance)
        {
            if (player.IsOnSand)
            {
                // The sand burst scales with power, clamped to 0.5..1, e.g. power 1.6 gives 0.8
                // and power 0.6 gives 0.5. This test uses the player's own IsOnSand, not this
                // component's.
                EffectsManager.Instance.AddEffect("Fx_SandImpactBig", playerRigidbody.transform.position, Mathf.Clamp(Manager<InputsManager>.Instance.InputBall.CurrentShootPower * 0.5f, 0.5f, 1));
            }
            else if (player.IsPlayer())
            {
                // Only the local player gets power effects: above 0.8 the power effect, above 0.6
                // the normal one, and none otherwise.
                if (Manager<InputsManager>.Instance.InputBall.CurrentShootPower > 0.8f)
                {
                    EffectsManager.Instance.AddEffect("Fx_ShotPower", effectsPosition, 1);
                }
                else if (Manager<InputsManager>.Instance.InputBall.CurrentShootPower > 0.6f)
                {
                    EffectsManager.Instance.AddEffect("Fx_ShotNormal", effectsPosition, 1);
                }
            }
        }

        spawned = false;

        SetupVfx(sandTrailVfx, false);

        // A shot from sand starts with zero drag and arms the grass-bounce halving.
        if (IsOnSand)
        {
            playerRigidbody.drag = 0;
            isFirstBounceAfterSand = true;
        }
    }

    /// <summary>
    /// Ends a shot. The terrain the ball rests on becomes prevTerrainType, which
    /// ResetTerrainBehaviour and the next shot's sand checks rely on. Ice-breaker effects and
    /// looping sounds stop, and the bounce override is rearmed.
    /// </summary>
    void OnPlayerStopped()
    {
        prevTerrainType = terrainType;
        CameFromHeaven = false;

        if(IsOnIce && !isRespawning)
        {
            SetupVfx(iceTrailVfx, true);
        }

        // Grass drag is restored only when the ball rests grounded on grass.
        if (IsOnGround && IsOnGrass)
        {
            playerRigidbody.drag = GameConstants.Instance.GameConstantsSO.BallBaseDrag * GameConstants.Instance.GameConstantsSO.GrassDragCoeff;
        }

        SetupVfx(iceBrakerTrailVfx, false);

        SetupVfx(sandTrailVfx, false);

        if(iceBreakerAudioSource != null && iceBreakerAudioSource.isPlaying)
        {
            iceBreakerAudioSource.Stop();
        }

        if (woodRollAudioSource != null && woodRollAudioSource.isPlaying)
        {
            woodRollAudioSource.Stop();
        }

        bounceCount = 0;
        canOverride = true;
    }

    /// <summary>
    /// Falls back to grass with a simple trajectory. If the ball last stopped on sand and was not
    /// just spawned, drag stays zero so a ball shot out of sand is not slowed as it leaves the sand
    /// volume.
    /// </summary>
    void ResetTerrainBehaviour()
    {
        SetupTerrainBehaviour(TerrainType.Grass);
        player.SetShotTrajectory(ShotTrajectoryType.Simple);

        if (WasOnSand && !spawned)
        {
            playerRigidbody.drag = 0;
        }
        else
        {
            playerRigidbody.drag = GameConstants.Instance.GameConstantsSO.BallBaseDrag * GameConstants.Instance.GameConstantsSO.GrassDragCoeff;
        }
    }

    /// <summary>
    /// Besides storing the terrain, for the local player this passes it to ClubsManager.UtilizeClub
    /// when that manager exists.
    /// </summary>
    void SetupTerrainBehaviour(TerrainType type)
    {
        terrainType = type;

        if (player.IsPlayer() && Manager<ClubsManager>.Instance)
        {
            Manager<ClubsManager>.Instance.UtilizeClub(type);
        }
    }

    /// <summary>
    /// On ice, swaps the ice trail for the ice-breaker trail, starts the icebreaker sound unless
    /// one is playing, and sets drag to base times IceBrakerCoeff. Anywhere else it only sets grass
    /// drag. The effects last until the ball stops or leaves icy ground.
    /// </summary>
    public void OverrideTerrainBehaviour()
    {
        if (IsOnIce)
        {
            SetupVfx(iceTrailVfx, false);
            SetupVfx(iceBrakerTrailVfx, true);

            if(AudioRequestsManager.Instance != null)
            {
                if (iceBreakerAudioSource == null)
                {
                    iceBreakerAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "icebreaker", 0, 1, 1);
                }

                else if (!iceBreakerAudioSource.isPlaying)
                {
                    iceBreakerAudioSource = AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "icebreaker", 0, 1, 1);
                }
            }

            playerRigidbody.drag = GameConstants.Instance.GameConstantsSO.BallBaseDrag * GameConstants.Instance.GameConstantsSO.IceBrakerCoeff;
        }

        else
        {
            playerRigidbody.drag = GameConstants.Instance.GameConstantsSO.BallBaseDrag * GameConstants.Instance.GameConstantsSO.GrassDragCoeff;
        }
    }

    /// <summary>
    /// Makes the Was* properties report the current terrain from now on.
    /// </summary>
    public void UpdateTriggerDetectionCycle()
    {
        prevTerrainType = terrainType;
    }
}
