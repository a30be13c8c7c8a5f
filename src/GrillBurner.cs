/*
 * Swaps the burner's material on and off in a loop scheduled with Invoke, starting 4 seconds plus
 * or minus randomness after Awake.
 */
using UnityEngine;

public class GrillBurner : MonoBehaviour {

    public float frequency;
    public float duration;
    public float randomness;
    [Range(0, 10)]
    public float chanceOfQuickNext;
    public float quickNextTime;

    

    public Material flickerMaterial;

    private MeshRenderer rend;
    private Material originalMat;

    private void Awake()
    {
        rend = GetComponent<MeshRenderer>();
        originalMat = rend.material;

        float r = Random.Range(-randomness, randomness);
        Invoke("FlickerOn", 4.0f + r);
    }

    void FlickerOn()
    {
        rend.material = flickerMaterial;

        // The on time lies between a third of duration and all of it; duration 3 gives 1 to 3
        // seconds.
        float r = Random.Range(0, duration / 1.5f);
        Invoke("FlickerOff", duration - r);
    }

    void FlickerOff()
    {
        rend.material = originalMat;

        int i = Random.Range(0, 10);
        // i runs 0 to 9, so chanceOfQuickNext 3 relights quickly 4 times in 10, after half to all
        // of quickNextTime.
        if (i <= chanceOfQuickNext)
        {
            float t = Random.Range(0, quickNextTime / 2);
            Invoke("FlickerOn", quickNextTime - t);
        }
        else
        {
            float r = Random.Range(-randomness, randomness);
            Invoke("FlickerOn", frequency + r);
        }
    }

}
