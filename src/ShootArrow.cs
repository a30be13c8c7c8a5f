/*
 * Fires pooled arrows along Bézier paths and keeps shots in step across the network. Start builds
 * one pool per arrow type after Awake has read the player number, because each prefab is chosen
 * per player. Shoot sends the path and the send time to remote copies, fires locally, then counts
 * down power-up ammo. Remote copies rebuild the path and advance the arrow by its transit time.
 * Setting a non-normal arrow type refills power-up ammo, and running out reverts to Normal and
 * removes the hat.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShootArrow : MonoBehaviour, IShootable
{
   [HideInInspector]
   public GameObject arrow;
   public GameObject shootParticles;
   BaseCharacterInput input;
   private ArrowType _arrowType;
   /// <summary>
   /// Indexed by ArrowType, so the array order must match the enum values; NormalShoot picks its
   /// pool with (int)arrowType.
   /// </summary>
   public CharacterArrow[] arrowTypePrefabs;
   AimArcManager aimArcManager;
   public bool unlimitedAmmo;
   private int powerUpShotsLeft;
   public int maximumAmountOfArrowsInScene = 25;
   [HideInInspector]
   public int playerNumber;
   [HideInInspector]
   public ObjectPool[] arrowPools;
   PhotonView m_PhotonView;
   PlayerInput m_PlayerInput;
   private bool arrowsSpawned = false;

   public UnityEvent OnShoot;

   public int powerUpAmmo = 3;

   public ArrowType arrowType
   {
      get { return _arrowType; }
      // Any non-normal assignment, even of the current type, refills the shots to powerUpAmmo;
      // setting Normal leaves the count unchanged.
      set
      {
         if (value != ArrowType.Normal)
         {
            powerUpShotsLeft = powerUpAmmo;
         }
         _arrowType = value;
      }
   }

   public void Awake()
   {
      m_PlayerInput = GetComponent<PlayerInput>();
      if (m_PlayerInput)
      {
         playerNumber = m_PlayerInput.playerNumber;
      }
      else
      {
         playerNumber = 0;
      }
   }

   public void Start()
   {
      input = GetComponent<BaseCharacterInput>();
      aimArcManager = GetComponent<AimArcManager>();
      m_PhotonView = GetComponent<PhotonView>();

      SpawnArrows();
   }

   public void SpawnArrows()
   {
      if (!arrowsSpawned)
      {
         arrowPools = new ObjectPool[arrowTypePrefabs.Length];
         for (int i = 0; i < arrowTypePrefabs.Length; i++)
         {
            if (arrowTypePrefabs[i] != null)
            {
               arrowPools[i] = ObjectPool.GetObjectPool(arrowTypePrefabs[i].GetPrefab(playerNumber), maximumAmountOfArrowsInScene);
            }
         }
         arrowsSpawned = true;
      }
      else
      {
         Debug.LogWarning("Arrows already spawned.");
      }
   }

   /// <summary>
   /// Before the pools exist, this only swaps the prefab; afterwards pool 0 becomes the new
   /// prefab's pool and the old one is destroyed unless it is that same pool.
   /// </summary>
   public void OverrideStandardArrow (CharacterArrow arrowPrefab)
   {
      if (arrowPools == null || arrowPools.Length == 0)
      {
         arrowTypePrefabs[0] = arrowPrefab;
      }
      else
      {
         ObjectPool newPool = ObjectPool.GetObjectPool(arrowPrefab.GetPrefab(playerNumber), maximumAmountOfArrowsInScene);
         if (arrowPools[0] != null && arrowPools[0] != newPool)
         {
            Destroy(arrowPools[0].gameObject);
         }
         arrowPools[0] = newPool;
      }
   }

   public void Shoot(QuadBezierCurve movementPath, bool doubleSpeed, bool deflectable)
   {
      if (m_PhotonView)
      {
         // PhotonNetwork.time is sent so that receivers can work out how long ago the shot left.
         // Flushing the outgoing commands sends the RPC now rather than at the next scheduled
         // send.
         m_PhotonView.RPC("RPCNormalShoot", PhotonTargets.Others, movementPath.start, movementPath.curveCeiling, movementPath.end, doubleSpeed, deflectable, PhotonNetwork.time);
         PhotonNetwork.networkingPeer.SendOutgoingCommands();
      }

      NormalShoot(movementPath, doubleSpeed, deflectable);

      // With powerUpAmmo 3 the counter goes 3, 2, 1, and the third power-up shot removes the
      // power-up instead of decrementing. With unlimited ammo the counter only decrements, clamped
      // at 0, and the power-up is never removed.
      if (arrowType != ArrowType.Normal)
      {
         if (powerUpShotsLeft > 1 || unlimitedAmmo)
         {
            powerUpShotsLeft = Mathf.Clamp(powerUpShotsLeft - 1, 0, powerUpAmmo);
         }
         else
         {
            TakeAwayPowerUp();
         }
      }

      if (StatsManager.instance)
      {
         StatsManager.instance.GivePlayerArrowFired(playerNumber);
      }
   }

   public void TakeAwayPowerUp ()
   {
      //take away player hats
      if(ArcadeScoreKeeper.instance != null)
      {
         // Casts the arrow type directly to PowerUpType, so the two enums' values are paired.
         ArcadeScoreKeeper.instance.RemovePowerUp(playerNumber, (PowerUpType)arrowType);
      }

      // Removes a hat only when the input's exact type is PlayerInput.
      if(input && input.GetType() == typeof(PlayerInput))
      {
         input.GetComponent<PlayerInput>().RemoveHat();
      }

      arrowType = ArrowType.Normal;
   }

   #region Network

   [PunRPC]
   private void RPCNormalShoot(Vector3 start, Vector3 curveCeiling, Vector3 end, bool doubleSpeed, bool deflectable, double photonTime)
   {
      // The owning copy has already fired in Shoot, so it returns here.
      if (m_PhotonView.isMine)
      {
         return;
      }

      QuadBezierCurve path = new QuadBezierCurve();
      path.SetPoints(start, curveCeiling, end);

      NormalShoot(path, doubleSpeed, deflectable, photonTime);

      // Remote copies repeat the ammo bookkeeping so that their arrow type changes on the same
      // shot as the owner's.
      if (arrowType != ArrowType.Normal)
      {
         if (powerUpShotsLeft > 1 || unlimitedAmmo)
         {
            powerUpShotsLeft = Mathf.Clamp(powerUpShotsLeft - 1, 0, powerUpAmmo);
         }
         else
         {
            TakeAwayPowerUp();
         }
      }

      if (StatsManager.instance)
      {
         StatsManager.instance.GivePlayerArrowFired(playerNumber);
      }
   }

   #endregion

   private void NormalShoot (QuadBezierCurve movementPath, bool doubleSpeed, bool deflectable)
   {
      // A network time of 0 marks a local shot, which skips the transit adjustment.
      NormalShoot(movementPath, doubleSpeed, deflectable, 0);
   }

   private void NormalShoot (QuadBezierCurve movementPath, bool doubleSpeed, bool deflectable, double networkTimeShot)
   {
      GameObject arrowObject = arrowPools[(int)arrowType].ReturnObject();
      // Detaches the arrow from any parent so that it moves in world space.
      arrowObject.transform.SetParent(null);

      ArrowMovement arrowMovement = arrowObject.GetComponent<ArrowMovement>();
      if (!arrowMovement)
      {
         arrowMovement = arrowObject.AddComponent<ArrowMovement>();
      }
      arrowMovement.GetArrowId();
      arrowMovement.enabled = true;
               
      arrowMovement.playerThatShotArrow = playerNumber;
      arrowMovement.ignoreTarget = transform;
      arrowMovement.movementPath = movementPath;
      if (doubleSpeed)
      {
         arrowMovement.doubleSpeed = true;
      }

      arrowMovement.deflectable = deflectable;

      arrowObject.transform.position = arrowMovement.movementPath.GetPointAtTime(0);

      // Transit time is the Photon clock difference plus the ping in seconds. For example, a shot
      // sent at 10.00 and received at 10.08 with a 50 ms ping gives 0.13 s.
      if (networkTimeShot > 0)
      {
         float travelTime = (float)(PhotonNetwork.time - networkTimeShot);
         float ping = (PhotonNetwork.GetPing()) * 0.001f;

         travelTime += ping;

         arrowMovement.AdjustForNetworkTimeDifference(travelTime);
      }

      if (aimArcManager)
      {
         arrowMovement.CheckForTarget(aimArcManager.GetReticalPos());
      }

      arrowMovement.onShot?.Invoke();

      OnShoot?.Invoke();

      //shoot effect
      if (shootParticles)
      {
         // The effect faces the path direction just after the start, sampled at t=0.01.
         Instantiate(shootParticles, movementPath.start, Quaternion.LookRotation(movementPath.GetTangent(0.01f)));
      }      
   }

   /// <summary>
   /// QuadBezierCurve is a class, so this shifts the caller's curve in place and returns the same
   /// object.
   /// </summary>
   QuadBezierCurve StartOffsetToPath(QuadBezierCurve path, Vector3 modification)
   {
      path.start += modification;
      return path;
   }
}
