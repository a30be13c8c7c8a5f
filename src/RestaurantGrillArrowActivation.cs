/*
 * An arrow hit starts targetGrill at once, credited to the shooting player.
 */
using UnityEngine;

public class RestaurantGrillArrowActivation : MonoBehaviour, IArrowHitable 
{
    public RestaurantGrill targetGrill;

    public void ArrowHit(ArrowMovement arrow, Vector3 hitDir, int playerShotBy)
    {
        targetGrill.Activate(0, playerShotBy);
    }
}
