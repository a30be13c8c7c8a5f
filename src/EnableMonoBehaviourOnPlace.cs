/*
 * At Start, enables every listed component when targetPlayer's place equals targetPlace and
 * disables them otherwise, skipping null entries.
 */
using UnityEngine;

public class EnableMonoBehaviourOnPlace : MonoBehaviour {


    public UI_PostMatch_Display targetPlayer;

    [Range(1,4)]
    public int targetPlace = 1;

    public MonoBehaviour[] placeDependantMonoBehaviours;



    void Start()
    {
        int place = targetPlayer.GetPlace();

        bool canActivate = false;
        if(place == targetPlace)
        {
            canActivate = true;
        }

        for (int i = 0; i < placeDependantMonoBehaviours.Length; i ++)
        {
            if(placeDependantMonoBehaviours[i] != null)
            {
                placeDependantMonoBehaviours[i].enabled = canActivate;
            }
            
        }
    }
}
