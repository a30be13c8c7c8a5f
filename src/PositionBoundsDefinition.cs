/*
 * An asset that holds two corner points and a neutral position for PositionBounds.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu]
public class PositionBoundsDefinition : ScriptableObject
{
   public Vector3 topLeftCorner;
   public Vector3 bottomRightCorner;
   public Vector3 neutralPosition;
}
