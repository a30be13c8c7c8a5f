/*
 * Each frame, activates only the entry of targetDisplayObjects whose index equals the integer
 * value of payoutSettings.payoutOptionsType and deactivates the others. If no index matches, all
 * are inactive.
 */
using UnityEngine;

public class ArcadeBackendDisplayDependingOnOptionType : MonoBehaviour
{
    public GameObject[] targetDisplayObjects;

    void Update()
    {
        for(int i = 0; i < targetDisplayObjects.Length; i++)
        {
            if(i == (int)ArcadeBackendSettings.payoutSettings.payoutOptionsType)
            {
                targetDisplayObjects[i].SetActive(true);
            }
            else
            {
                targetDisplayObjects[i].SetActive(false);
            }
        }
    }
}
