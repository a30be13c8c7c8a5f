/*
 * Converts between radians and 2D unit directions measured from the positive x-axis.
 */
using UnityEngine;

public static class MathUtilities
{
	public static Vector2 RadianToVector2(float radian)
	{
		return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
	}

	public static float Vector2ToRadian(Vector2 vector)
	{
		return Mathf.Atan2(vector.y, vector.x);
	}
} //class MathUtilities
