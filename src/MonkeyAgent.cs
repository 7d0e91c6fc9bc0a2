using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays a bot's shots on the client that owns the bot. While enabled the GolfPlayer on the same
/// object counts as a bot: its shots, stops and holes are sent to the server like the local
/// player's. Level and timing come from the "bots" configuration of its level.
/// </summary>
public class MonkeyAgent : MonoBehaviour
{
    public MonkeyMode Mode { get; set; }

    public golf.ownership_info.level_type Type { get; set; }

    private GolfPlayer player;
    private float shotTime = -1f;

    void Awake()
    {
        player = GetComponent<GolfPlayer>();
        // Only the client the server hands the bot to turns the agent on.
        enabled = false;
    }

    void OnDisable()
    {
        shotTime = -1f;
    }

    void Update()
    {
        if (Mode != MonkeyMode.Playing || GameManager.Instance == null || GameManager.Instance.IsOffgame || !player.BotCanShoot())
        {
            shotTime = -1f;
            return;
        }

        BotConfig config = ConfigurationManager.Instance.BotConfigs.Get(Type);
        if (shotTime < 0f)
        {
            // A bot waits a while at rest before each shot, like a player would.
            shotTime = Time.time + Random.Range(config.WaitTimeMin, config.WaitTimeMax);
        }
        else if (Time.time >= shotTime)
        {
            shotTime = -1f;
            Shoot(config);
        }
    }

    /// <summary>
    /// Shoots at the next point of the hole's path (the cup when there is no path graph) with the
    /// power that carries the ball there. The level's shot error (a fraction) spoils the length by
    /// that much and the aim by ten times as many degrees; an easy, normal or hard shot, picked by
    /// the level's chances, caps the power.
    /// </summary>
    private void Shoot(BotConfig config)
    {
        Vector3 ballPos = player.BallRigidbody.transform.position;
        Vector3 toTarget = GetTarget(ballPos) - ballPos;
        toTarget.y = 0;

        float error = Random.Range(config.ShotErrorMin, config.ShotErrorMax);
        float side = Random.Range(0, 2) == 0 ? -1f : 1f;
        Vector3 direction = Quaternion.AngleAxis(error * 10f * side, Vector3.up) * toTarget.normalized;

        float power = GetPowerForDistance(toTarget.magnitude, direction) * (1f + error * side);
        player.OnShoot(Mathf.Clamp(power, 0.01f, GetMaxPower(config)), direction);
    }

    private Vector3 GetTarget(Vector3 ballPos)
    {
        Hole hole = player.CurrentHole;
        Vector3 target = hole.GetHolePos();
        AIGraph graph = hole.GetComponentInChildren<AIGraph>();
        if (graph != null && graph.Goal != null)
        {
            List<POI> nodes = graph.Graph.Nodes.Where(x => x.Type != POI.NodeType.Goal).OrderBy(x => Vector3.Distance(x.Position, ballPos)).ToList();
            if (nodes.Count > 0)
            {
                graph.Graph.Dijkstra(nodes[0], graph.Goal, path =>
                {
                    target = path.Count > 1 ? path[1].Position : path[0].Position;
                });
            }
        }
        return target;
    }

    /// <summary>
    /// The ball loses speed to its drag, so it rolls about speed / drag; this finds the power
    /// whose launch speed covers the distance.
    /// </summary>
    private float GetPowerForDistance(float distance, Vector3 direction)
    {
        float neededSpeed = distance * Mathf.Max(player.BallRigidbody.drag, 0.01f);
        float low = 0f;
        float high = 1f;
        for (int i = 0; i < 12; i++)
        {
            float mid = (low + high) * 0.5f;
            if (player.GetInitialVelocity(mid, direction).magnitude < neededSpeed)
            {
                low = mid;
            }
            else
            {
                high = mid;
            }
        }
        return high;
    }

    private float GetMaxPower(BotConfig config)
    {
        float roll = Random.Range(0f, config.EasyShotChance + config.NormalShotChance + config.HardShotChance);
        if (roll < config.EasyShotChance)
        {
            return config.ShotPowerMaxEasy;
        }
        if (roll < config.EasyShotChance + config.NormalShotChance)
        {
            return config.ShotPowerMaxNormal;
        }
        return config.ShotPowerMaxHard;
    }

    /// <summary>
    /// After the app was in the background for that many seconds, moves the bot's ball toward
    /// the cup by the distance its level covers in that time (at most onto the cup's edge).
    /// </summary>
    public void SimulateFuturePosition(int allMiniminizedTimer)
    {
        BotConfig config = ConfigurationManager.Instance.BotConfigs.Get(Type);
        Vector3 ballPos = player.BallRigidbody.transform.position;
        Vector3 toHole = player.CurrentHole.GetHolePos() - ballPos;
        toHole.y = 0;
        float covered = allMiniminizedTimer * Random.Range(config.BackGroundSpeedMin, config.BackGroundSpeedMax);
        float distance = Mathf.Max(0f, toHole.magnitude - 0.5f);
        if (covered < distance)
        {
            distance = covered;
        }
        player.MoveInstantly(ballPos + toHole.normalized * distance);
    }
}
