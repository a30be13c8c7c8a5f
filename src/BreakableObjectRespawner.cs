/*
 * Brings a broken object back after a random whole-second delay on the Chronos timeline, growing
 * this object from a tenth of its size while sliding it in from startPosition.
 */
using UnityEngine;

public class BreakableObjectRespawner : ChronosEffectedBehaviour {

    public float minTimeBeforeRespawn;
    public float maxTimeBeforeRespawn;

    Vector3 finalScale = new Vector3(1f, 1f, 1f);
    Vector3 startingScale = new Vector3(.1f, .1f, .1f);

    float targetWaitTime = .3f;

    int respawnTime;
    Chronos.Occurrence objectRespawn;

    public Transform startPosition;

    public GameObject objectInstance;

    public void ReactiveBreakableObject()
    {
        objectInstance.SetActive(true);
        // Scale is set small first so ScaleTo grows it over 0.6 seconds, twice the 0.3-second
        // move.
        gameObject.transform.localScale = startingScale;
        iTween.MoveFrom(gameObject, startPosition.position, targetWaitTime);
        iTween.ScaleTo(gameObject, finalScale, targetWaitTime*2);
    }

    public void RespawnObject()
    {
        respawnTime = (int)Random.Range(minTimeBeforeRespawn, maxTimeBeforeRespawn);
        objectRespawn = timeline.Plan(respawnTime, ReactiveBreakableObject);
    }
	

}
