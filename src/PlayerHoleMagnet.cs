/*
 * Pulls the local player's ball toward the hole when it rolls slowly nearby, and kicks it upward
 * when it crosses the hole's center too fast. FixedUpdate does the work: after a chain of early
 * exits it measures the horizontal distance to the hole. On entering a small no-escape radius it
 * either brakes or launches the ball, and inside a larger inner radius, which grows with the
 * club's accuracy value, it applies a steady acceleration. A tagged tiny trigger gives an extra
 * pull to a ball that has almost stopped. Tuning values are reread from the game constants every
 * physics step, overwriting the field defaults.
 */
using UnityEngine;

public class PlayerHoleMagnet : MonoBehaviour
{
    /// <summary>
    /// Holds the force most recently applied; it is not read back to decide anything.
    /// </summary>
    private float currPower = 1.0f;

    Transform ballTransform;
    Rigidbody playerRigidBody;
    GolfPlayer player;

    const float REDUCTION_X = 0.5f;
    const float REDUCTION_Y = 0.5f;
    const float REDUCTION_Z = 0.5f;

    /// <summary>
    /// Makes the entry effect fire once per pass into the no-escape radius; it resets when the ball
    /// leaves that radius or the component is re-enabled.
    /// </summary>
    bool inTrigger = false;
    private float BaseInnerPower;

    private float ignoreDeltaAltitude = 3.5f;
    private float innerAttractionRadius = 0.4f;
    private float noEscapeAttractionRadius = 0.18f;
    private float maximumAllowedAngleInner = 120f;
    private float RepulsivePowerOut = 200;
    private float magnetInnerRadiusIncrementPerLevel = 0.4f;
    private float maxMagnetAttractSpeed = 5f;

    private Hole hole;
    private bool isInTinyTrigger = false;

    // Use this for initialization
    void Start()
    {
        playerRigidBody = this.GetComponent<Rigidbody>();
        ballTransform = transform;
        player = GetComponentInParent<GolfPlayer>();

        inTrigger = false;

        if (GameManager.Instance == null)
        {
            // Without a GameManager, the Hole found in the scene stands in for the player's
            // current hole when computing the hole position.
            hole = FindObjectOfType<Hole>();
        }

        ParseGameConstants();
        currPower = 0.0f;
    }

    void OnEnable()
    {
        inTrigger = false;
    }


    void OnTriggerEnterInternal(bool lowSpeed, Vector3 dir)
    {
        inTrigger = true;
        Vector3 v = playerRigidBody.velocity;
        if (lowSpeed)
        {
            // A slow entry halves every velocity component, e.g. (2, 0, 1) becomes (1, 0, 0.5).
            v.x *= REDUCTION_X;
            v.y *= REDUCTION_Y;
            v.z *= REDUCTION_Z;
            playerRigidBody.velocity = v;
        }
        else
        {
            //add a repulsive rocket jump
            currPower = RepulsivePowerOut;
            // An angle limit of 360 can never be reached, so the upward impulse applies whatever
            // the ball's heading.
            AddForce(playerRigidBody, Vector3.up, currPower, 360, ForceMode.Impulse);
        }
    }

    private void FixedUpdate()
    {
        Vector3 holePos = Vector3.zero;

        if (player == null)
        {
            return;
        }

        if (player.IsOpponent())
        {
            return;
        }

        if (playerRigidBody == null)
        {
            playerRigidBody = this.GetComponent<Rigidbody>();
        }

        if (player.IsInHole)
        {
            return;
        }

        if (StageManager.Instance == null)
        {
            return;
        }

        if (!StageManager.Instance.HoleLoaded)
        {
            return;
        }

        if (player.CurrentHole == null)
        {
            return;
        }

        if (GameManager.Instance != null)
        {
            holePos = player.CurrentHole.GetHolePos();
        }
        else
        {
            holePos = hole.GetHolePos();
        }

        // for performance, if we are too far, return
        if ((ballTransform.position - holePos).sqrMagnitude > 45.0f)
        {
            return;
        }

        bool lowSpeed = false;

        // Reading the constants each step lets changed values apply at once; without GameConstants
        // the field defaults stay in use.
        ParseGameConstants();
        // The ball is flattened to the hole's height so distance and direction ignore altitude:
        // with the hole at (0,1,0) and the ball at (3,2,4), distance2D is 5.
        Vector3 bPos = new Vector3(ballTransform.position.x, holePos.y, ballTransform.position.z);
        float distance2D = (Vector3.Distance(bPos, holePos));

        // check the ball's altitude difference
        float altDiff = (ballTransform.position.y - holePos.y);
        if (Mathf.Abs(altDiff) > ignoreDeltaAltitude)
        {
            return; // we are too far from it.. no need to update
        }

        // Speed is read from the player's ball rigidbody; below maxMagnetAttractSpeed (5 by
        // default) the ball counts as slow.
        if (player.BallRigidbody.velocity.magnitude < maxMagnetAttractSpeed)
        {
            lowSpeed = true;
        }

        Vector3 dir = (holePos - bPos).normalized;

        // if we are inside the small area, just do this to avoid escaping 
        if (distance2D < noEscapeAttractionRadius && !inTrigger)
        {
            OnTriggerEnterInternal(lowSpeed, dir);
        }
        else if (distance2D > noEscapeAttractionRadius)
        {
            inTrigger = false;
        }

        float value = player.PlayerClubStatHandler.AccuracyConfig.Value;
        // With the default values, an accuracy value of 2 gives a radius of 0.4 + 2 × 0.4 = 1.2.
        float radius = innerAttractionRadius + (value * magnetInnerRadiusIncrementPerLevel);

        // distance from the player from the target hole
        // we are near

        if ((distance2D <= radius) && lowSpeed && player.BallRigidbody.velocity.magnitude > 0.05f)
        {
            player.SetIsMagnetized(true);
            currPower = BaseInnerPower;
            AddForce(playerRigidBody, dir, currPower, maximumAllowedAngleInner, ForceMode.Acceleration);
        }
        else
        {
            // While the tiny trigger is holding the ball, the magnetized flag it set is left
            // alone.
            if (!isInTinyTrigger)
            {
                player.SetIsMagnetized(false);
            }
        }
    }

    private void ParseGameConstants()
    {
        if (GameConstants.Instance == null)
        {
            return;
        }

        BaseInnerPower = GameConstants.Instance.GameConstantsSO.BaseMagnetInnerForce;
        RepulsivePowerOut = GameConstants.Instance.GameConstantsSO.RepulsivePower;
        maximumAllowedAngleInner = GameConstants.Instance.GameConstantsSO.MaximumAllowedAngleInner;
        innerAttractionRadius = GameConstants.Instance.GameConstantsSO.InnerRadius;
        ignoreDeltaAltitude = GameConstants.Instance.GameConstantsSO.DeltaAltitude;
        magnetInnerRadiusIncrementPerLevel = GameConstants.Instance.GameConstantsSO.MagnetInnerRadiusIncrementPerLevel;
        maxMagnetAttractSpeed = GameConstants.Instance.GameConstantsSO.MaxMagnetAttractBallSpeed;
        noEscapeAttractionRadius = GameConstants.Instance.GameConstantsSO.NoEscapeRadius;

    }

    void AddForce(Rigidbody rb, Vector3 dir, float power, float maxAngle, ForceMode forceMode)
    {
        // check if the angle allowed!

        Vector3 forwardB = rb.velocity.normalized; // normalized forward

        float ang = Vector3.Angle(forwardB, dir);
        // The push is skipped when the angle between the current velocity and dir reaches
        // maxAngle. Vector3.Angle never exceeds 180, so a limit of 360 disables the check, and a
        // zero velocity gives an angle of 0, so the push applies.
        if (ang >= maxAngle)
        { // is inside the front area, or outside?
            return; // we are out the area..
        }

        rb.AddForce(dir * power, forceMode);
    }


    private void OnTriggerStay(Collider collider)
    {
        // this is for when the ball is slow, we make sure to tiny support it like last release
        if (collider.CompareTag("HoleMagnetTiny"))
        {
            // A squared speed of 0.01 or less means a speed of at most 0.1.
            if (playerRigidBody.velocity.sqrMagnitude <= 0.01f)
            {
                if (player == null || player.IsOpponent() || player.CurrentHole == null)
                {
                    return;
                }

                isInTinyTrigger = true;

                player.SetIsMagnetized(true);

                Vector3 holePos = player.CurrentHole.GetHolePos();
                Vector3 bPos = new Vector3(ballTransform.position.x, holePos.y, ballTransform.position.z);
                Vector3 dir = (holePos - bPos).normalized;

                AddForce(playerRigidBody, dir, BaseInnerPower, 360, ForceMode.Acceleration);
                return;
            }
        }

        // Any stay call that does not end in the pull, including one for another collider, clears
        // the flag.
        isInTinyTrigger = false;

    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("HoleMagnetTiny"))
        {
            isInTinyTrigger = false;
        }
    }


}
