/*
 * Makes an object pulse in size: each frame, its scaled starting size gains Cos(time × speed) ×
 * magnitude on every axis, using the Chronos timeline's time when there is one.
 */
using Chronos;
using UnityEngine;

public class SizeBob : ChronosEffectedBehaviour
{
   public float baseScale;
   public float magnitude;
   public float speed;

   private Vector3 initialSize;

   void Awake()
   {
      initialSize = transform.localScale * baseScale;
   }

   void Update()
   {
      if(timeline)
      {
         transform.localScale = initialSize + Vector3.one * Mathf.Cos(timeline.time * speed) * magnitude;
      }
      else
      {
         transform.localScale = initialSize + Vector3.one * Mathf.Cos(Time.time * speed) * magnitude;
      }
     
   }
}
