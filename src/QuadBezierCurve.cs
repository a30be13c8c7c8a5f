/*
 * Describes a quadratic Bézier curve by three control points, where t runs from 0 at start to 1 at
 * end. It samples positions and directions at t, estimates length by summing straight chords, and
 * sphere-casts along those chords to collect colliders.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuadBezierCurve
{
   public Vector3 start;
   public Vector3 curveCeiling;
   public Vector3 end;

   public QuadBezierCurve ()
   {

   }

   public void SetPoints (Vector3 _start, Vector3 _curveCeiling, Vector3 _end)
   {
      start = _start;
      curveCeiling = _curveCeiling;
      end = _end;
   }

   /// <summary>
   /// The weights are (1-t)², 2t(1-t) and t². For example, t=0.5 with start (0,0,0), curveCeiling
   /// (0,2,0) and end (2,0,0) gives (0.5,1,0), so the curve bends toward curveCeiling.
   /// </summary>
   public Vector3 GetPointAtTime (float t)
   {
      Vector3 pointAtTime = new Vector3(
         Mathf.Pow(1 - t, 2) * start.x + (1 - t) * 2 * t * curveCeiling.x + t * t * end.x,
         Mathf.Pow(1 - t, 2) * start.y + (1 - t) * 2 * t * curveCeiling.y + t * t * end.y,
         Mathf.Pow(1 - t, 2) * start.z + (1 - t) * 2 * t * curveCeiling.z + t * t * end.z
         );
      return pointAtTime;
   }

   public Vector3 GetTangent (float t)
   {
      Vector3 tangent = (Vector3.Lerp(curveCeiling, end, t) - Vector3.Lerp(start, curveCeiling, t)).normalized;
      return tangent;
   }

   /// <summary>
   /// Sums accuracy chords across [0, targetTime], so accuracy 4 with targetTime 1 measures 0,
   /// 0.25, 0.5, 0.75, 1. Returns 0 unless accuracy is above 1 and targetTime is positive.
   /// </summary>
   public float GetApproximateLength(int accuracy, float targetTime)
   {
      float totalLength = 0;

      if(accuracy > 1 && targetTime > 0)
      {
         float pointB = 0;

         for (int i = 0; i < accuracy; i++)
         {
            pointB += targetTime / accuracy;
            totalLength += Vector3.Distance(GetPointAtTime(targetTime / accuracy * i), GetPointAtTime(pointB));
         }
      }

      return totalLength;
   }

   /// <summary>
   /// Each segment casts from one sample to the next over exactly that chord's length, and a
   /// collider hit on several segments is added once per hit.
   /// </summary>
   public List<Collider> SphereCastAll (int accuracy, float radius)
   {
      List<Collider> output = new List<Collider>();

      if(accuracy > 0)
      {
         float A = 0;
         float B = 0;

         for (int i = 0; i < accuracy; i++)
         {
            A = B;
            B += 1f / accuracy;
            Vector3 rayDirection = GetPointAtTime(B) - GetPointAtTime(A);
            RaycastHit[] hit = Physics.SphereCastAll(GetPointAtTime(A), radius, rayDirection, rayDirection.magnitude);

            if(hit.Length > 0)
            {
               for(int h = 0; h < hit.Length; h++)
               {
                  output.Add(hit[h].collider);
               }
            }
         }
      }

      return output;
   }
}
