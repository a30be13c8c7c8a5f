/*
 * Gives an assigned animator a random CycleOffset between 0 and 1, once at start.
 */
using UnityEngine;

public class RandomizeAnimatorOffset : MonoBehaviour
{
   public Animator m_Animator;

   void Start()
   {
      if(m_Animator)
      {
         m_Animator.SetFloat("CycleOffset", Random.value);
      }  
   }
}
