/*
 * A Player entering the trigger becomes the target, replacing any earlier one, and starts the
 * AimUpdate coroutine, which runs once per frame until aiming is cleared. Each frame it turns
 * toward the target and counts aiming time. It then moves through three phases: charging
 * (chargeObject grows, charging particles play, a fading aim line shows), shooting for timeToShoot
 * seconds with a laser line that stuns players it hits, and StopAiming, which hides every effect
 * and tweens back to the start rotation. Time comes from the timeline when there is one, else from
 * Time.deltaTime.
 */
using UnityEngine;
using System.Collections;

//Aims at players, then shoots out a laser. Aiming is tracked with colliders
public class LazerEye : ChronosEffectedBehaviour
{
    public float timeUntilShoot; //the amount of time, once a player is in range, until it lasers the player
    public float timeToShoot; //the amount of time shooting the laser. After that it will stop shooting until the player is in aiming range again
    public Vector3 aimOffset;

    /// <summary>
    /// Full scale of chargeObject, read in Start before the object is hidden. The charge phase
    /// grows the object from zero back toward this size.
    /// </summary>
    Vector3 chargeSize;
    public GameObject chargeObject;
    public ParticleSystem hitParticles;
    public ParticleSystem chargingParticles;
    public float aimingSpeed = 5;
    public float aimingViewRange = 150; //in degrees
    LineRenderer lineDrawer;
    Transform target;
    /// <summary>
    /// Euler angles at Start; both the return tween and the view-range check measure against this
    /// rotation.
    /// </summary>
    Vector3 startRotation;

    public Color aimLineColor;
    public Texture aimLineTexture;
    public Texture lazerTexture;
    public Color laserColor;
    public float tiling = 1;

    public OnShotEvent onShoot;

    float shootTime;
    float timeAiming;
    bool aiming;
    bool shooting;
    Coroutine aimRoutine;

    /// <summary>
    /// Length of the aim and laser lines when the forward raycast hits nothing.
    /// </summary>
    float maxLineDrawDistance = 50;

    void Start()
    {
        if (chargeObject)
        {
            chargeSize = chargeObject.transform.localScale;
            chargeObject.SetActive(false);
        }
        if (chargingParticles)
        {
            chargingParticles.Pause();
        }
        lineDrawer = GetComponent<LineRenderer>();
        startRotation = transform.rotation.eulerAngles;
    }

    void OnTriggerEnter(Collider entered)
    {
        if (entered.tag == "Player")
        {
            // Cancels a return-to-start rotation tween from an earlier StopAiming so it does not
            // fight the aiming rotation.
            iTween.Stop(gameObject);
            target = entered.transform;
            // Resetting both timers means a player who re-enters, or a second player who enters,
            // restarts the charge from zero.
            timeAiming = 0;
            shootTime = 0;
            aiming = true;

            if (chargeObject)
            {
                chargeObject.transform.localScale = Vector3.zero;
                chargeObject.SetActive(true);
            }

            if (aimLineTexture)
                lineDrawer.material.SetTexture("_MainTex", aimLineTexture);

            // The aim line fades from aimLineColor at the eye to transparent white at its far end.
            lineDrawer.SetColors(aimLineColor, new Color(1, 1, 1, 0));

            // A new coroutine starts on each player entry; any older one is stopped first.
            if (aimRoutine != null)
                StopCoroutine(aimRoutine);
            aimRoutine = StartCoroutine(AimUpdate());
        }
    }

    void OnTriggerExit(Collider exited)
    {
        // Only the current target's exit ends aiming; any other player leaving the trigger is
        // ignored.
        if (exited.transform == target)
        {
            StopAiming();
        }
    }

    void StopAiming()
    {
        // Clearing aiming makes AimUpdate leave its loop at the next check, after the current
        // frame's yield.
        aiming = false;
        target = null;
        iTween.RotateTo(gameObject, iTween.Hash("rotation", startRotation, "time", 1, "easetype", iTween.EaseType.easeInOutCirc));

        if (lineDrawer)
        {
            lineDrawer.enabled = false;
        }

        if (hitParticles)
        {
            hitParticles.Stop();
        }

        if (chargingParticles)
        {
            chargingParticles.Stop();
        }

        if(chargeObject)
        {
            chargeObject.SetActive(false);
        }

        shooting = false;
    }

    IEnumerator AimUpdate()
    {
        while (aiming)
        {
            if (target)
            {
                if(timeline)
                {
                    timeAiming += timeline.deltaTime;
                    // Lerp covers aimingSpeed × deltaTime of the remaining turn each frame, e.g. 5
                    // × 0.02 = 0.1, a tenth of the gap.
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target.position + aimOffset - transform.position), aimingSpeed * timeline.deltaTime);
                }

                else
                {
                    timeAiming += Time.deltaTime;
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target.position + aimOffset - transform.position), aimingSpeed * Time.deltaTime);
                }
            }
            //shoot
            if (timeAiming >= timeUntilShoot && shootTime < timeToShoot)
            {
                if(chargingParticles)
                    chargingParticles.Stop();
                // shooting stays false until the first shooting frame of a burst, so onShoot and
                // the laser sound fire once per burst while Shoot runs every frame.
                if(!shooting && onShoot != null)
                {
                    onShoot.Invoke();
                    FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Laser_Eye");
                }
                if (!shooting)
                {
                    shooting = true;
                }

                if(timeline)
                {
                    shootTime += timeline.deltaTime;
                }

                else 
                {
                    shootTime += Time.deltaTime;
                }
                
                Shoot(target);
            }

            //After shooting has stopped
            else if (shootTime > timeToShoot)
            {
                // StopAiming clears target and aiming, so a new burst needs a fresh trigger entry.
                StopAiming();
            }
           
            else
            {
                if(chargeObject)
                {
                    if(timeline)
                    {
                        // Each frame closes 1 / timeUntilShoot × deltaTime of the gap to
                        // chargeSize. With timeUntilShoot 2 and a 0.02 s frame that is 1%, so
                        // growth slows as the object nears full size.
                        chargeObject.transform.localScale = Vector3.Lerp(chargeObject.transform.localScale, chargeSize, 1f / timeUntilShoot * timeline.deltaTime);
                    }

                    else 
                    {
                        chargeObject.transform.localScale = Vector3.Lerp(chargeObject.transform.localScale, chargeSize, 1f / timeUntilShoot * Time.deltaTime);
                    }
                }
                if (chargingParticles && !chargingParticles.isPlaying)
                {
                    chargingParticles.Play();
                }
                DrawAimLine();
            }

            // With aimingViewRange 150, aiming stops once the eye is more than 75 degrees from its
            // start rotation.
            if (Quaternion.Angle(transform.rotation, Quaternion.Euler(startRotation)) > aimingViewRange / 2)
            {
                StopAiming();
            }
            yield return null;
        }
    }

    void DrawAimLine()
    {
        if (lineDrawer)
        {
            RaycastHit checkHit;
            //Shoot a raycast
            Vector3 rayEnd;
            //then set where the endpoint is
            if (Physics.Raycast(transform.position, transform.forward, out checkHit))
            {
                rayEnd = checkHit.point;
            }
            else
            {
                rayEnd = transform.position + transform.forward * maxLineDrawDistance;
            }
            if (lineDrawer)
            {
                lineDrawer.enabled = true;
                lineDrawer.SetPosition(0, transform.position);
                lineDrawer.SetPosition(1, rayEnd);

                if (aimLineTexture)
                {
                    float distance = Vector3.Distance(rayEnd, transform.position);
                    // The texture repeats once per unit of length times tiling, e.g. a 12-unit
                    // line with tiling 1 shows 12 repeats.
                    lineDrawer.material.mainTextureScale = new Vector2(distance * tiling, 1);
                }
            }
        }
    }

    void Shoot(Transform victim)
    {
        RaycastHit checkHit;
        Vector3 rayEnd;

        if (Physics.Raycast(transform.position, transform.forward, out checkHit))
        {
            // The ray follows the eye's current forward direction. A Player collider with a
            // DashManager gets StunPlayer(1) on every shooting frame it is hit.
            if (checkHit.collider.tag == "Player")
            {
                DashManager pm = checkHit.collider.GetComponent<DashManager>();
                if (pm)
                {
                    pm.StunPlayer(1);
                }
            }
            
            rayEnd = checkHit.point;
            //spawn particles at endpoint
            if(hitParticles)
            {
                if(!hitParticles.isPlaying)
                {
                    hitParticles.Play();
                }

                hitParticles.transform.position = checkHit.point;
                // Hit particles sit at the hit point and point straight up, whatever the angle of
                // the surface.
                hitParticles.transform.rotation = Quaternion.LookRotation(Vector3.up);
            }
        }

        else
        {
            rayEnd = transform.position + transform.forward * maxLineDrawDistance;
        }

        //draw line shoot
        if (lineDrawer)
        {
            lineDrawer.material.SetTexture("_MainTex", null);
            if (aimLineTexture)
            {
                lineDrawer.material.SetTexture("_MainTex", lazerTexture);
            }
            lineDrawer.SetColors(laserColor, laserColor);
            lineDrawer.enabled = true;
            lineDrawer.SetPosition(0, transform.position);
            lineDrawer.SetPosition(1, rayEnd);
        }
    }
}
