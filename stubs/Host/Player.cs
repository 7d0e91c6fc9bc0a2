// Stand-in for the player prefab Unity would load: the GolfPlayer with its handlers and its ball, no art.
using System.Linq;
using UnityEngine;

namespace GolfHost
{
    /// <summary>
    /// Builds a player object while it is inactive, giving it a ball with a rigidbody and ball
    /// components, one child per handler type, and a shot cursor. It then adds GolfPlayer, passes
    /// it the ball's rigidbody, the ball's transform and the cursor's transform through Game.Set,
    /// and activates the object.
    /// </summary>
    public static class Player
    {
        public static GameObject Build(string name, Transform parent)
        {
            GameObject player = new GameObject(name);
            player.SetActive(false);
            player.transform.SetParent(parent, false);
            GameObject ball = new GameObject("Ball");
            ball.transform.SetParent(player.transform, false);
            // The players' balls pass through each other (the project's collision matrix).
            ball.layer = LayerMask.NameToLayer("Ball");
            Physics.IgnoreLayerCollision(ball.layer, ball.layer);
            Rigidbody body = ball.AddComponent<Rigidbody>();
            ball.AddComponent<SphereCollider>().radius = 0.1f;
            ball.AddComponent<BallCollision>();
            ball.AddComponent<BallPhysics>();
            ball.AddComponent<PlayerHoleMagnet>();
            foreach (System.Type part in new[] { typeof(BallPowerHandler), typeof(ClubStatHandler), typeof(ShadowManager), typeof(PlayerUiObject), typeof(ShotTrajectoryHandler), typeof(ShotTrajectoryPreviewParabolic) })
            {
                GameObject child = new GameObject(part.Name);
                child.transform.SetParent(player.transform, false);
                child.AddComponent(part);
            }
            GameObject cursor = new GameObject("ShotCursorArrow");
            cursor.transform.SetParent(player.transform, false);
            cursor.AddComponent<ShotCursor>();
            GolfPlayer golfPlayer = player.AddComponent<GolfPlayer>();
            player.AddComponent<MonkeyAgent>();
            Game.Set(golfPlayer, "ballRigidbody", body);
            Game.Set(golfPlayer, "ballContainer", ball.transform);
            Game.Set(golfPlayer, "shotCursorContainer", cursor.transform);
            player.SetActive(true);
            return player;
        }
    }
}
