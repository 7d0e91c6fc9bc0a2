/*
 * Sets up one golf hole. On wake it places a flag prefab under the flag placeholder, collects the
 * hole's spawn points and its trigger, and registers the object with the stage manager. Initialize
 * then attaches the HoleConfig that Id and Par read from. Other code asks the hole for its cup
 * position and for spawn points, by index or at random.
 */
using UnityEngine;
using System.Linq;

public class Hole : MonoBehaviour
{

    public bool ConsiderDistanceError = true;
    public int ParForMonkeys;
    public bool HasSandForMonkeys;
    public bool HasIceForMonkeys;

    public Transform FlagPlaceholder;
    public Light DirLight;

    private SpawnPoint[] spawnPoints;

    private HoleConfig holeConfig;

    private HoleTrigger holeTrigger;

    public float CurrentLevelOffset
    {
        get
        {
            // World height of the hole's root, used as the level's vertical offset.
            return this.transform.position.y;
        }
    }

    public int Id
    {
        get { return holeConfig.ID; }
    }

    public int Par
    {
        get { return holeConfig.Par; }
    }

    public int MaxShotsCount
    {
        get { return holeConfig.Par; }
    }

    public void Awake()
    {
        if (StageManager.Instance && FlagPlaceholder != null)
        {
            //setup flag
            GameObject flag = GameObject.Instantiate(StageManager.Instance.FlagPrefab);
            // Passing false keeps the flag's local values, and the three lines after reset them so
            // the flag sits exactly on the placeholder.
            flag.transform.SetParent(FlagPlaceholder, false);
            flag.transform.localScale = Vector3.one;
            flag.transform.localPosition = Vector3.zero;
            flag.transform.localRotation = Quaternion.identity;
        }



        // Sorting by GameObject name fixes which index each spawn point gets, and string order
        // puts Spawn10 before Spawn2.
        spawnPoints = this.transform.GetAllComponents<SpawnPoint>().OrderBy(x => x.name).ToArray();
        holeTrigger = this.transform.GetComponentInChildren<HoleTrigger>();

        //register the prefab
        if (StageManager.Instance)
        {
            StageManager.Instance.RegisterPrefab(gameObject);
        }
    }

    public Vector3 GetHolePos()
    {
        return holeTrigger.transform.position;
    }



    public Transform GetHoleTrans()
    {
        return holeTrigger.transform;
    }

    public void Initialize(HoleConfig config)
    {
        holeConfig = config;
    }

    public SpawnPoint GetRandomSpawnPoint()
    {
        return spawnPoints.Random();
    }

    public SpawnPoint GetSpawnPoint(int id)
    {
        SpawnPoint result;

        try
        {
            // Out-of-range ids are clamped: with four points, -3 gives index 0 and 9 gives 3. With
            // no points the index is still invalid, so the catch logs it and null is returned.
            result = spawnPoints[Mathf.Clamp(id, 0, spawnPoints.Length - 1)];
        }
        catch (System.Exception e)
        {
            result = null;

            Debug.LogError("spawnPoint with id" + id + " not found!" + e);
        }

        return result;
    }
}
