/*
 * Keeps an object inside an axis-aligned box stored in a shared PositionBoundsDefinition asset. It
 * can also record the object's current position as either corner or as the neutral point, and move
 * the object back to any of them.
 */
using UnityEngine;

public class PositionBounds : MonoBehaviour
{
   public PositionBoundsDefinition positionBoundsDefinition;

   public void EnforceBounds()
   {
      transform.position = EnforceOnVector(transform.position);
   }

   /// <summary>
   /// Clamps each axis separately: x and z run from topLeftCorner up to bottomRightCorner, but y
   /// runs from bottomRightCorner up to topLeftCorner. For example, corners (0,5,0) and (10,0,10)
   /// turn (12,-3,4) into (10,0,4).
   /// </summary>
   public Vector3 EnforceOnVector(Vector3 target)
   {
      target = new Vector3(
            Mathf.Clamp(target.x, positionBoundsDefinition.topLeftCorner.x, positionBoundsDefinition.bottomRightCorner.x),
            Mathf.Clamp(target.y, positionBoundsDefinition.bottomRightCorner.y, positionBoundsDefinition.topLeftCorner.y),
            Mathf.Clamp(target.z, positionBoundsDefinition.topLeftCorner.z, positionBoundsDefinition.bottomRightCorner.z)
         );
      return target;
   }

   /// <summary>
   /// The Set methods write into the asset itself, so every component that shares it sees the new
   /// values.
   /// </summary>
   public void SetTopLeftCorner()
   {
      positionBoundsDefinition.topLeftCorner = transform.position;
   }

   public void GoToTopLeftCorner()
   {
      transform.position = positionBoundsDefinition.topLeftCorner;
   }

   public void SetBottomRightCorner()
   {
      positionBoundsDefinition.bottomRightCorner = transform.position;
   }

   public void GoToBottomRightCorner()
   {
      transform.position = positionBoundsDefinition.bottomRightCorner;
   }

   public void SetNeutralPosition()
   {
      positionBoundsDefinition.neutralPosition = transform.position;  
   }

   public void GoToNeutralPosition()
   {
      transform.position = positionBoundsDefinition.neutralPosition;
   }
}
