/*
 * Starts the attached audio source when the main camera comes within its max distance and stops it
 * once out of range. It mutes the source every frame while sounds are off or time is paused.
 */
using UnityEngine;

public class WorldAmbientSound : MonoBehaviour
{
	protected AudioSource myAudioSource;
    protected Transform myListener;
	protected float maxDistance;

    // speed up the performance as sound won't be played all the time
    protected float nextUpdateTime = -1;

	// Use this for initialization
	void Start () {
		myAudioSource = gameObject.GetComponent<AudioSource>();
        // Throws if no object is tagged MainCamera.
        myListener = GameObject.FindGameObjectWithTag("MainCamera").transform;
		maxDistance = myAudioSource.maxDistance;
        nextUpdateTime = Time.time;
	}
    // Update is called once per frame
	void Update () {
        // Muting runs every frame, outside the throttled distance check.
        myAudioSource.mute = !GameAudioManager.Instance.SoundsEnabled || Time.timeScale <= 0;

        float timeNow = Time.time;
        if (timeNow > nextUpdateTime)
        {
            // Random.Range on ints returns 0 to 3, so the next check is 0.1 to 0.148 seconds away,
            // which spreads checks of different instances apart.
            nextUpdateTime = timeNow + 0.1f + UnityEngine.Random.Range(0, 4) * 0.016f;

            // Comparing squared values avoids a square root.
            float sqrDistance = Vector3.SqrMagnitude(myListener.position - transform.position);
            if (sqrDistance <= maxDistance * maxDistance)
            {
                if (!myAudioSource.isPlaying)
                {
                    myAudioSource.Play();
                }
            }
            else if (myAudioSource.isPlaying)
            {
                myAudioSource.Stop();
            }
        }
	}
}
