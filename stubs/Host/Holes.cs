// Stand-in for the environment and hole scenes Unity would load: blank placeholders, no art.
using UnityEngine;

namespace GolfHost
{
    public static class Holes
    {
        // The ground of an environment: one flat collider.
        public static void BuildEnvironment(string env)
        {
            GameObject ground = new GameObject(env + "_ground");
            BoxCollider box = ground.AddComponent<BoxCollider>();
            box.size = new Vector3(1000f, 1f, 1000f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
        }

        // A hole: spawn points in a row (seat 0 in the middle, facing the cup), the cup 10 m away, and a respawn volume below the ground.
        // The holes of a match load together, so each stands on its own strip, 50 m apart by the number in its name.
        public static void BuildHole(string name)
        {
            GameObject hole = new GameObject(name);
            hole.SetActive(false);
            int number;
            int.TryParse(new string(System.Array.FindAll(name.ToCharArray(), char.IsDigit)), out number);
            hole.transform.position = new Vector3(number * 50f, 0f, 0f);
            for (int i = 0; i < 6; i++)
            {
                GameObject spawn = new GameObject("spawn" + i);
                spawn.transform.SetParent(hole.transform, false);
                spawn.transform.localPosition = new Vector3((i + 1) / 2 * (i % 2 == 0 ? -0.5f : 0.5f), 0.1f, 0f);
                spawn.AddComponent<SpawnPoint>();
            }
            GameObject cup = new GameObject("cup");
            cup.transform.SetParent(hole.transform, false);
            cup.transform.localPosition = new Vector3(0f, 0f, 10f);
            SphereCollider cupTrigger = cup.AddComponent<SphereCollider>();
            cupTrigger.isTrigger = true;
            cupTrigger.radius = 0.3f;
            cup.AddComponent<HoleTrigger>();
            GameObject fall = new GameObject("respawn");
            fall.transform.SetParent(hole.transform, false);
            fall.transform.localPosition = new Vector3(0f, -10f, 0f);
            BoxCollider fallTrigger = fall.AddComponent<BoxCollider>();
            fallTrigger.isTrigger = true;
            fallTrigger.size = new Vector3(50f, 2f, 1000f);
            fall.AddComponent<RespawnTrigger>();
            hole.AddComponent<Hole>();
            hole.SetActive(true);
        }
    }
}
