/*
 * Groups saved float, int and string entries, single-valued and array-valued, into one
 * serializable object.
 */
using System;

[Serializable]
public class SaveDataStorage
{
	public SaveDataFloat[] floatSaves;
	public SaveDataInt[] intSaves;
	public SaveDataString[] stringSaves;
	
	public SaveDataFloatArray[] floatArraySaves;
	public SaveDataIntArray[] intArraySaves;
	public SaveDataStringArray[] stringArraySaves;
	
	/// <summary>
	/// The constructor sets nothing, so each array field starts null until it is assigned.
	/// </summary>
	public SaveDataStorage ()
	{
	}

}
