/*
 * Applies one of four per-player colour profiles to a character's effects, UI sprites and
 * materials, choosing the profile by the PlayerInput player number. When a
 * CustomizationApplication is present, the update waits for its OnCustomizationApplied event,
 * which is subscribed only while enabled; without one, the update runs immediately in Awake.
 * Several setters push profile values into sibling components such as the aim arc, the spawn
 * effect and the shot particles. Child swapper components then recolour themselves from the player
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPlayerColors : MonoBehaviour
{
   public PlayerColorProfile player1ColorProfile;
   public PlayerColorProfile player2ColorProfile;
   public PlayerColorProfile player3ColorProfile;
   public PlayerColorProfile player4ColorProfile;

   public ParticleSystem[] particleTargets;

   public Image playerCircleTarget;
   public Image[] playerCircleChargeTargets;

   public Image playerReticleTarget;
   public Image playerReticleChargedTarget;

   CustomizationApplication customizationApplication;

   PlayerDependantMaterialSwapper[] playerDependantMaterialSwappers;

   /// <summary>
   /// Set as soon as an update starts, even when no profile ends up applied; other code reads it
   /// through HasBeenUpdated.
   /// </summary>
   bool hasBeenUpdated = false;

   /// <summary>
   /// Awake runs before OnEnable, so the reference is already in place when OnEnable subscribes.
   /// </summary>
   private void Awake()
   {
      customizationApplication = GetComponent<CustomizationApplication>();
      if(!customizationApplication)
      {
         UpdatePlayerColours();
      }
   }

   private void OnEnable()
   {
      if(customizationApplication)
      {
         customizationApplication.OnCustomizationApplied += UpdatePlayerColours;
      }  
   }

   private void OnDisable()
   {
      if (customizationApplication)
      {
         customizationApplication.OnCustomizationApplied -= UpdatePlayerColours;
      }
   }

   public bool HasBeenUpdated ()
   {
      return hasBeenUpdated;
   }

   public void UpdatePlayerColours()
   {
      hasBeenUpdated = true;
      PlayerInput playerInput = GetComponent<PlayerInput>();

      if (playerInput)
      {
         PlayerColorProfile playerColorProfile = null;
         // Only player numbers 1 to 4 select a profile; any other number leaves it null, and
         // nothing beyond the flag changes.
         switch (playerInput.playerNumber)
         {
            case 1: playerColorProfile = player1ColorProfile; break;
            case 2: playerColorProfile = player2ColorProfile; break;
            case 3: playerColorProfile = player3ColorProfile; break;
            case 4: playerColorProfile = player4ColorProfile; break;
         }

         if (playerColorProfile != null)
         {
            SetAimLineColor(playerColorProfile.aimLine, playerColorProfile.aimLineFullyCharged);

            SetSpawnEffect(playerColorProfile.playerSpawnEffect);

            SetParticleSystemColor(playerColorProfile.particleColor, particleTargets);
            // Stores the prefab on ShootArrow, which instantiates it at the start of each shot.
            SetShootParticles(playerColorProfile.arrowShootParticles);
            

            // Swappers are fetched again on every update, so children added since the last update
            // are included.
            GetPlayerDependantMaterialSwappers();
            CheckAndActivateParticleSwappers(playerInput.playerNumber);

            //set the placed UI sprites
            SwapImageSprite(playerCircleTarget, playerColorProfile.playerCircleBase);
            // Every image slot here needs to be assigned, because SwapImageSprite writes to it
            // directly.
            SwapImageSprite(playerCircleChargeTargets, playerColorProfile.playerCircleCharge);

            SwapImageSprite(playerReticleTarget, playerColorProfile.playerReticleBase);
            SwapImageSprite(playerReticleChargedTarget, playerColorProfile.playerReticleCharged);

            //set material colors
            for (int i = 0; i < playerDependantMaterialSwappers.Length; i++)
            {
               playerDependantMaterialSwappers[i].ChangeColorBasedOnPlayerNumber(playerInput.playerNumber);
            }
         }
      }
   }

   /// <summary>
   /// Unlike the other updates, this looks for PlayerInput on this object or any parent. Instead of
   /// recolouring, it gives every target renderer of every swapper definition the profile's
   /// Invulnerable material.
   /// </summary>
   public void SetInVulnerableMaterial()
   {
      PlayerInput playerInput = GetComponentInParent<PlayerInput>();

      if (playerInput)
      {
         PlayerColorProfile playerColorProfile = null;
         switch (playerInput.playerNumber)
         {
            case 1: playerColorProfile = player1ColorProfile; break;
            case 2: playerColorProfile = player2ColorProfile; break;
            case 3: playerColorProfile = player3ColorProfile; break;
            case 4: playerColorProfile = player4ColorProfile; break;
         }

         GetPlayerDependantMaterialSwappers();

         if (playerDependantMaterialSwappers != null && playerDependantMaterialSwappers.Length > 0)
         {
            for (int i = 0; i < playerDependantMaterialSwappers.Length; i++)
            {
               for(int j = 0; j < playerDependantMaterialSwappers[i].materialSwapDefinitions.Length; j++)
               {
                  SetMaterials(playerColorProfile.Invulnerable, playerDependantMaterialSwappers[i].materialSwapDefinitions[j].targetRenderers);
               }
            }
         }
      }
   }

   /// <summary>
   /// Overwrites PlayerInput's spawn prefab only when the profile supplies one.
   /// </summary>
   private void SetSpawnEffect(GameObject spawnEffect)
   {
      PlayerInput playerInput = GetComponent<PlayerInput>();
      if(playerInput && spawnEffect)
      {
         playerInput.spawnEffectPrefab = spawnEffect;
      }
   }

   /// <summary>
   /// Only the start colour changes, so particles that were already emitted keep their old colour.
   /// </summary>
   private void SetParticleSystemColor(Color newColor, ParticleSystem[] particles)
   {
      if(particles.Length > 0)
      {
         for(int i = 0; i < particles.Length; i++)
         {
            particles[i].startColor = newColor;
         }
      }
   }

   private void SetShootParticles(GameObject newParticles)
   {
      ShootArrow shootArrow = GetComponent<ShootArrow>();
      if(shootArrow)
      {
         shootArrow.shootParticles = newParticles;
      }
   }

   private void SetUIColor(Color newColor, Image[] images)
   {
      if(images.Length > 0)
      {
         for(int i = 0; i < images.Length; i++)
         {
            images[i].color = newColor;
         }
      }
   }

   /// <summary>
   /// Assigns both gradients on a sibling AimArcManager, and does nothing if there is none.
   /// </summary>
   private void SetAimLineColor(Gradient newColor, Gradient fullyCharged)
   {
      AimArcManager aimArcManager = GetComponent<AimArcManager>();
      if (aimArcManager)
      {
         aimArcManager.defaultLineGradient = newColor;
         aimArcManager.fullyChargedGradient = fullyCharged;
      }
   }

   /// <summary>
   /// Null or destroyed renderers are skipped.
   /// </summary>
   void SetMaterials(Material newMaterial, Renderer[] renderers)
   {
      if(renderers.Length > 0)
      {
         for (int i = 0; i < renderers.Length; i++)
         {
            if (renderers[i] != null)
            {
               renderers[i].material = newMaterial;
            }
         }
      }
   }

   void GetPlayerDependantMaterialSwappers()
   {
      playerDependantMaterialSwappers = GetComponentsInChildren<PlayerDependantMaterialSwapper>();
   }

   void SwapImageSprite(Image target, Sprite newSprite)
   {
      target.sprite = newSprite;
   }

   void SwapImageSprite(Image[] target, Sprite newSprite)
   {
      for(int i = 0;i < target.Length;i++)
      {
         SwapImageSprite(target[i], newSprite);
      }
   }

   /// <summary>
   /// Each child particle swapper takes its colour from the player number, not from the chosen
   /// profile.
   /// </summary>
   void CheckAndActivateParticleSwappers(int playerNumber)
   {
      PlayerDependantParticleColorSwapper[] particleSwappers = GetComponentsInChildren<PlayerDependantParticleColorSwapper>();

      if(particleSwappers != null && particleSwappers.Length > 0)
      {
         for(int i=0;i<particleSwappers.Length;i++)
         {
            particleSwappers[i].ChangeColorBasedOnPlayerNumber(playerNumber);
         }
      }
   }
}
