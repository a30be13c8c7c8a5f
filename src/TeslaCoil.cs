/*
 * Links each claimed coil to the coil claimed before it with animated lightning lines, and kills
 * whatever blocks the line between them. A static reference to the most recently claimed coil
 * forms the chain, so the first claim has no partner and only counts down. While shocking, a
 * coroutine runs each frame: it advances the timer, linecasts toward the partner, and redraws the
 * jittered lines. The coil destroys itself once the duration passes. An FMOD event plays while a
 * partner exists.
 */
using Chronos;
using UnityEngine;

public class TeslaCoil : ChronosEffectedBehaviour, IClaimable
{
   public OnPopUpEvent OnPopUp;
   public static Transform lastCoil;
   private int playerNumber;
   public Transform target;
   public float duration;
   private float timeShocking;
   private bool shocking;
   public Vector3 targetOffset;
   public int lineSegments = 7;
   public float distorion = 3f;
   public float tiling = 1;
   public float lightingShakeSpeed = 6f;
   public GameObject midlineExplosion;
   public LineRenderer[] lineDisplays;

   FMOD.Studio.EventInstance teslaActive;
   string teslaLine = "event:/Power Ups/Tesla VFX Line";

   /// <summary>
   /// The lines stay hidden until a claim starts drawing them.
   /// </summary>
   private void Awake()
   {
      teslaActive = FMODUnity.RuntimeManager.CreateInstance(teslaLine);
      for (int i = 0; i < lineDisplays.Length; i++)
      {
         lineDisplays[i].enabled = false;
      }

      OnPopUp?.Invoke();
   }

   public void Claim (int _playerNumber)
   {
      // A non-positive number keeps the previously stored claimant.
      if (_playerNumber > 0)
      {
         playerNumber = _playerNumber;
      }
      timeShocking = 0;
      // A coil never links to itself, so claiming the latest coil again neither picks a new target
      // nor starts the sound.
      if (lastCoil != null && lastCoil != transform)
      {
         target = lastCoil;
         teslaActive.start();
      }
      
      shocking = true;

      StartCoroutine(LineUpdate());

      lastCoil = transform;
   }

   void InitializeLine()
   {
      for (int i = 0; i < lineDisplays.Length; i++)
      {
         lineDisplays[i].enabled = true;
         lineDisplays[i].SetVertexCount(lineSegments);
      }
   }

   void UpdateLineDraw(Vector3 targetEnd)
   {
      float targetDistance = Vector3.Distance(transform.position, targetEnd);

      Vector3 targetDirection = (targetEnd - transform.position) / targetDistance;

      Vector3 lineLerpPosition;

      Vector3 lightningLerp;

      // A coil without a timeline shakes on the game's time.
      float shakeTime = (timeline != null ? timeline.time : Time.time) * lightingShakeSpeed;

      for (int i = 0; i < lineSegments; i++)
      {
         // Points are spaced evenly from the coil to targetEnd, so with 7 segments each step is a
         // sixth of the distance.
         lineLerpPosition = transform.position + targetDirection * (targetDistance / (lineSegments - 1)) * i;
         // Each axis samples Perlin noise at a different row, remapped from 0–1 to −1–1 and scaled
         // by distorion.
         lightningLerp = new Vector3(Mathf.Lerp(-1, 1, Mathf.PerlinNoise(i + 1, shakeTime)), Mathf.Lerp(-1, 1, Mathf.PerlinNoise(i + 2, shakeTime)), Mathf.Lerp(-1, 1, Mathf.PerlinNoise(i + 3, shakeTime))) * distorion;

         // Tapers the jitter so that both ends stay pinned: with 7 segments, the factors for i = 0
         // to 6 are 0, 1/6, 2/6, 1, 0.5, 0.2 and 0.
         if (i + 1 > lineSegments * 0.5f)
         {
            lightningLerp *= ((lineSegments - 1) / (float)i - 1);
         }
         else
         {
            lightningLerp *= (i / (float)(lineSegments - 1f));
         }

         for (int j = 0; j < lineDisplays.Length; j++)
         {
            lineDisplays[j].SetPosition(i, lineLerpPosition + lightningLerp);
         }
      }
   }

   System.Collections.IEnumerator LineUpdate ()
   {
      InitializeLine();

      while (shocking)
      {
         if (timeline != null)
         {
            timeShocking += timeline.deltaTime;
         }
         else
         {
            timeShocking += Time.deltaTime;
         }

         if (target != null && target.gameObject.activeInHierarchy)
         {
            for (int i = 0; i < lineDisplays.Length; i++)
            {
               lineDisplays[i].SetPosition(0, transform.position);
            }

            // Only the first collider on the segment counts, and it must be tagged Player or Hit
            // Effect and must not be the partner itself.
            if (Physics.Linecast(transform.position, target.position + targetOffset, out RaycastHit lineBlockHit))
            {
               if (lineBlockHit.collider.tag == "Player" || lineBlockHit.collider.tag == "Hit Effect")
               {
                  if (lineBlockHit.collider.transform != target)
                  {
                     DeathManager victimDeath = lineBlockHit.collider.GetComponent<DeathManager>();
                     if (victimDeath)
                     {
                        // A victim with player number 0 is tracked as an enemy kill for the
                        // claimant.
                        if (victimDeath.playerNumber == 0 && EnemyManager.instance)
                        {
                           EnemyManager.instance.EnemyKilledByTesla_AchievementStatTrack(playerNumber);
                        }
                        victimDeath.Die(lineBlockHit.normal * -1, playerNumber);

                        GameObject midlineStrikeExplosion = Instantiate(midlineExplosion);
                        midlineStrikeExplosion.transform.position = lineBlockHit.point;
                        midlineStrikeExplosion.GetComponent<ExplosionEffects>().OnSpawn();
                        // The kill sound plays unless the victim belongs to the claiming player.
                        if (victimDeath.playerNumber != playerNumber)
                        {
                           FMODUnity.RuntimeManager.PlayOneShot("event:/Power Ups/Tesla Enemy Kill");
                        }
                     }
                        
                  }
               }
            }
            

            float targetDistance = Vector3.Distance(target.position, transform.position);

            UpdateLineDraw(target.position + targetOffset);

            for (int i = 0; i < lineDisplays.Length; i++)
            {
               // Scaling texture tiling by the distance keeps the texture density constant as the
               // line length changes.
               lineDisplays[i].material.mainTextureScale = new Vector2(targetDistance * tiling, 1);
            }
         }
         else
         {
            // A missing or inactive partner silences the sound and hides the lines, but the timer
            // keeps running.
            teslaActive.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            for (int i = 0; i < lineDisplays.Length; i++)
            {
               lineDisplays[i].enabled = false;
            }
         }

         if (timeShocking > duration)
         {
            shocking = false;
         }

         yield return null;
      }

      Destroy(gameObject);
   }

   private void Destroy()
   {
      teslaActive.release();
      Destroy(gameObject);
   
   }

   private void OnDisable()
   {
      
      // Fades the sound out whenever the coil is disabled, which includes when it is destroyed.
      teslaActive.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
   }
}
