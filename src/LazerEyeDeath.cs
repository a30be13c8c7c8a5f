/*
 * A spawned object with KillRadiusOnSpawn is credited to the arrow shooter with the LaserEye
 * source. Any other spawned object gets the plain IClaimable claim used by the base class.
 */
using UnityEngine;

public class LazerEyeDeath : SpawnObjectOnArrowHit
{
    protected override void CheckForClaimableObject(GameObject target)
    {
        KillRadiusOnSpawn krs = target.GetComponent<KillRadiusOnSpawn>();
        if(krs)
        {
            krs.Claim(player, KillRadiusOnSpawn.Source.LaserEye);
        }

        else
        {
            IClaimable claimableObject = target.GetComponent<IClaimable>();
            if (claimableObject != null)
            {
                claimableObject.Claim(player);
            } 
        }
    }
}
