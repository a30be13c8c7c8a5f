/*
 * Keeps a hidden ragdoll copy lined up with a live character and swaps the two on demand. At start
 * and after each applied customization, the ragdoll is parented here, coloured and briefly
 * activated, so that both skeletons' active joints can be collected in depth-first order.
 * ActivateRagdoll is also callable as an RPC. It copies the live pose joint by joint onto the
 * ragdoll, decides what the flop controller does, releases the ragdoll into the world and hides
 * the live character. Objects can later be pinned to the nearest ragdoll joint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RagdollManager : MonoBehaviour
{
   public GameObject self;
   public GameObject ragdoll;
   public List<PhotonView> ragdollPhotonViews;
   [HideInInspector]
   public GameObject mySkeletonRoot;
   [HideInInspector]
   public GameObject ragdollSkeletonRoot;

   List<Transform> skeletonJoints;
   List<Transform> ragdollJoints;

   CustomizationApplication customizationApplication;
   int playerNumber;

   public bool activateForPlayerFlop = true;

   /// <summary>
   /// The player number is read before Start so that ActivateRagdoll can decide whether the flop
   /// controller gets a player; without a PlayerInput it stays 0.
   /// </summary>
   void Awake()
   {
      PlayerInput playerInput = GetComponent<PlayerInput>();
      if(playerInput)
      {
         playerNumber = playerInput.playerNumber;
      }
   }

   /// <summary>
   /// On the first enable, OnEnable runs before Start while customizationApplication is still null,
   /// so the first subscription happens here. Later re-enables subscribe in OnEnable after
   /// OnDisable has removed the handler.
   /// </summary>
   void Start()
   {
      customizationApplication = GetComponent<CustomizationApplication>();
      SetReferences();

      if(customizationApplication)
      {
         customizationApplication.OnCustomizationApplied += SetReferences;
      }
   }

   /// <summary>
   /// Checks each frame until a ragdoll is assigned, then retries the setup.
   /// </summary>
   IEnumerator WaitForThenSetReferences()
   {
      yield return new WaitUntil(() => ragdoll != null);
      SetReferences();
   }

   private void OnEnable()
   {
      if (customizationApplication)
      {
         customizationApplication.OnCustomizationApplied += SetReferences;
      }  
   }

   private void OnDisable()
   {
      if (customizationApplication)
      {
         customizationApplication.OnCustomizationApplied -= SetReferences;
      }
   }

   private void SetReferences()
   {
      if (ragdoll == null)
      {
         StartCoroutine(WaitForThenSetReferences());
      }
      else
      {
         ragdoll.transform.SetParent(this.transform);
         ragdoll.transform.localPosition = Vector3.zero;
         ragdoll.transform.localRotation = Quaternion.identity;

         // GetJoints skips inactive objects, so the ragdoll must be active while its joints are
         // collected; it is hidden again at the end.
         ragdoll.SetActive(true);

         SetRagdollColors();

         skeletonJoints = new List<Transform>();
         ragdollJoints = new List<Transform>();

         FindSkeleton(self.transform, ref mySkeletonRoot);
         FindSkeleton(ragdoll.transform, ref ragdollSkeletonRoot);

         GetJoints(mySkeletonRoot.transform, skeletonJoints);
         GetJoints(ragdollSkeletonRoot.transform, ragdollJoints);

         ragdoll.SetActive(false);
      }
   }

   public void SetRagdollColors()
   {
      //set the ragdoll placed colors
      IPlayerColorDependant[] iPlayerColorDependants = ragdoll.GetComponentsInChildren<IPlayerColorDependant>();

      PlayerInput playerInput = GetComponent<PlayerInput>();

      if (iPlayerColorDependants != null && playerInput && iPlayerColorDependants.Length > 0)
      {
         for(int i=0;i<iPlayerColorDependants.Length;i++)
         {
            iPlayerColorDependants[i].ChangeColorBasedOnPlayerNumber(playerInput.playerNumber);
         }
      }
   }

   /// <summary>
   /// Searches depth-first for a Rig-tagged transform. It does not descend below a match but keeps
   /// scanning siblings, so the last match wins, and storage is left unchanged if there is no
   /// match.
   /// </summary>
   public void FindSkeleton(Transform target, ref GameObject storage)
   {
      if (target.tag == "Rig")
      {
         storage = target.gameObject;
      }
      else if (target.childCount > 0)
      {
         for (int i = 0; i < target.childCount; i++)
         {
            FindSkeleton(target.GetChild(i), ref storage);
         }
      }
   }

   //activateRagdoll
   [PunRPC]
   public void ActivateRagdoll()
   {
      ragdoll.transform.position = this.transform.position;
      // Relies on both joint lists lining up index by index, which holds when the two skeletons
      // have the same active hierarchy.
      SetPositions(ragdollJoints, skeletonJoints);

      PlayerFlopController playerFlop = ragdollSkeletonRoot.GetComponent<PlayerFlopController>();
      // With flop enabled and a positive player number, the flop controller is activated, using
      // the arcade variant when the shared animator's isArcadeMachine flag is set. Otherwise the
      // controller is told to disappear.
      if (activateForPlayerFlop && playerFlop && playerNumber > 0)
      {
         if(!GameFlow.animator.GetBool("isArcadeMachine"))
         {
            playerFlop.Activate(playerNumber);
         }
         else
         {
            playerFlop.ArcadeMachine_Activate(playerNumber);
         }
         
      }
      else if (playerFlop)
      {
         playerFlop.Disappear();
      }
      ragdoll.transform.parent = null;
      ragdoll.SetActive(true);

      this.self.SetActive(false);
   }

   public void AttachObjectToRagdoll(Transform target)
   {
      // Distances are compared squared, so 10000 limits the search to Rig-tagged joints closer
      // than 100 units. If none qualifies, target keeps its current parent.
      float dist = 10000;
      Transform closestJoint = target;

      for(int i = 0; i< ragdollJoints.Count; i++)
      {
         if(ragdollJoints[i].tag == "Rig")
         {
            float jointDist = (target.position - ragdollJoints[i].position).sqrMagnitude;
            if(jointDist < dist)
            {
               closestJoint = ragdollJoints[i];
               dist = jointDist;
            }
         }
      }

      if(closestJoint != target)
      {
         target.parent = closestJoint;
         target.localPosition = Vector3.zero;
      }
   }

   private void GetJoints(Transform target, List<Transform> storage)
   {
      if (target.gameObject.activeInHierarchy)
      {
         storage.Add(target);

         if (target.childCount > 0)
         {
            for (int i = 0; i < target.childCount; i++)
            {
               GetJoints(target.GetChild(i), storage);
            }
         }
      }
   }

   private void SetPositions(List<Transform> target, List<Transform> reference)
   {
      for (int i = 0; i < target.Count; i++)
      {
         target[i].position = reference[i].position;
         target[i].rotation = reference[i].rotation;
      }
   }

   /// <summary>
   /// Replaces the root rigidbody's velocity rather than adding to it, and does nothing before a
   /// skeleton root has been found.
   /// </summary>
   public void AddForce(Vector3 force)
   {
      if(ragdollSkeletonRoot)
      {
         Rigidbody rb = ragdollSkeletonRoot.GetComponent<Rigidbody>();
         if(rb)
         {
            rb.velocity = force;
         }
      }
   }
}
