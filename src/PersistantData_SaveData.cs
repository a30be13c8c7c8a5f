/*
 * Defines GenericSaveData, an identifier-and-value pair, and one serializable subclass of it per
 * stored type; the storage arrays that PersistantData reads and writes hold these. Each subclass
 * also offers ToBytes and FromBytes, a separate byte encoding that the BinaryFormatter path does
 * not use. FromBytes rebuilds an entry from bytes plus an identifier given separately.
 */
using System.Collections.Generic;
using System;
using System.Text;

[Serializable]
public class GenericSaveData<T>
{

	/// <summary>
	/// Both fields are private. BinaryFormatter still writes them, since it serializes fields
	/// regardless of access.
	/// </summary>
	string identifier;
	T savedData;

	public GenericSaveData ()
	{
	}

	public void SetIdentifier (string newIdentifier)
	{
		identifier = newIdentifier;
	}
	public string GetIdentifier ()
	{
		return identifier;
	}

	/// <summary>
	/// Uses string equality, which is ordinal and case-sensitive; a null identifier matches only a
	/// null target.
	/// </summary>
	public bool CheckIdentifier (string checkTarget)
	{
		if (identifier == checkTarget)
			return true;
		return false;
	}

	/// <summary>
	/// For array types this keeps the reference itself; no copy is made.
	/// </summary>
	public void SetData (T newData)
	{
		savedData = newData;
	}
	
	public T GetData ()
	{
		return savedData;
	}
}


[Serializable]
public class SaveDataInt : GenericSaveData<int>
{
	public SaveDataInt ()
	{

	}
	
	/// Serializer! INCASE WE NEED IT:
	public byte[] ToBytes ()
	{
		// Writes four bytes in BitConverter's machine byte order. FromBytes reads them back with
		// ToInt32 at offset 0.
		return BitConverter.GetBytes (GetData ());
	}
	
	public static SaveDataInt FromBytes (byte[] data, string identifier)
	{
		SaveDataInt newInt = new SaveDataInt ();
		newInt.SetData (BitConverter.ToInt32 (data, 0));
		newInt.SetIdentifier (identifier);
		return newInt;
	}
}

[Serializable]
public class SaveDataFloat : GenericSaveData<float>
{
	public SaveDataFloat ()
	{
	}

	/// Serializer! INCASE WE NEED IT:
	public byte[] ToBytes ()
	{
		// Widens to double, so eight bytes are written. FromBytes narrows back to float, which
		// gives back the original value.
		return BitConverter.GetBytes ((double)GetData ());
	}
	
	public static SaveDataFloat FromBytes (byte[] data, string identifier)
	{
		SaveDataFloat newFloat = new SaveDataFloat ();
		newFloat.SetData ((float)BitConverter.ToDouble (data, 0));
		newFloat.SetIdentifier (identifier);
		return newFloat;
	}
}

[Serializable]
public class SaveDataString : GenericSaveData<string>
{
	public SaveDataString ()
	{
	}

	/// Serializer! INCASE WE NEED IT:
	public byte[] ToBytes ()
	{
		// Uses ASCII, so characters outside that range are written as '?' and cannot be recovered.
		return System.Text.Encoding.ASCII.GetBytes (GetData ());
	}
	
	public static SaveDataString FromBytes (byte[] data, string identifier)
	{
		SaveDataString newString = new SaveDataString ();
		newString.SetData (System.Text.Encoding.ASCII.GetString (data));
		newString.SetIdentifier (identifier);
		return newString;
	}
}


[Serializable]
public class SaveDataIntArray : GenericSaveData<int[]>
{
	public SaveDataIntArray ()
	{
	}
	/// Serializer! INCASE WE NEED IT:
	public byte[] ToBytes ()
	{
		int[] target = GetData ();
		// Output length is four times the element count; three ints, for example, give twelve
		// bytes.
		int bytesPerInt = 4;
		byte[] data = new byte[target.Length * bytesPerInt];
		for (int i = 0; i < target.Length; i++) {
			byte[] dataToAdd = BitConverter.GetBytes (target [i]);
			for (int j = 0; j < bytesPerInt; j++) {
				data [i * bytesPerInt + j] = dataToAdd [j];
			}
		}
		return data;
	}
	
	public static SaveDataIntArray FromBytes (byte[] data, string identifier)
	{
		int bytesPerInt = 4;
		// Integer division drops a trailing partial group: ten bytes give two ints.
		int[] targetData = new int[data.Length / bytesPerInt];
		for (int i = 0; i < targetData.Length; i++) {
			targetData [i] = BitConverter.ToInt32 (data, i * bytesPerInt);
		}
		SaveDataIntArray newIntArray = new SaveDataIntArray ();
		newIntArray.SetData (targetData);
		newIntArray.SetIdentifier (identifier);
		
		return newIntArray;
	}
}

[Serializable]
public class SaveDataFloatArray : GenericSaveData<float[]>
{
	
	public SaveDataFloatArray ()
	{
	}

	public byte[] ToBytes ()
	{
		float[] target = GetData ();
		// Each float is stored as an eight-byte double, matching SaveDataFloat.
		int bytesPerFloat = 8;
		byte[] data = new byte[target.Length * bytesPerFloat];
		UnityEngine.Debug.LogError ("SAVING FLOAT ARRAY");
		for (int i = 0; i < target.Length; i++) {
			byte[] dataToAdd = BitConverter.GetBytes ((double)target [i]);
			for (int j = 0; j < bytesPerFloat; j++) {
				data [i * bytesPerFloat + j] = dataToAdd [j];
			}
		}
		return data;
	}
	
	public static SaveDataFloatArray FromBytes (byte[] data, string identifier)
	{
		int bytesPerFloat = 8;
		float[] targetData = new float[data.Length / bytesPerFloat];
		for (int i = 0; i < targetData.Length; i++) {
			targetData [i] = (float)BitConverter.ToDouble (data, i * bytesPerFloat);
		}
		SaveDataFloatArray newFloatArray = new SaveDataFloatArray ();
		newFloatArray.SetData (targetData);
		newFloatArray.SetIdentifier (identifier);
		
		return newFloatArray;
	}
}
[Serializable]
public class SaveDataStringArray : GenericSaveData<string[]>
{
	public SaveDataStringArray ()
	{
	}
	/// Serializer! INCASE WE NEED IT:
	public byte[] ToBytes ()
	{
		string[] target = GetData ();
		List<byte> collatedData = new List<byte> ();
		for (int stringArr = 0; stringArr < target.Length; stringArr++) {
			byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes (target [stringArr]);
			// Each string is written as one length byte followed by its bytes, so its length is
			// capped at 255. Example: {"hi","abc"} gives 2,'h','i',3,'a','b','c', which is seven
			// bytes.
			collatedData.Add ((byte)Math.Min (asciiBytes.Length, 255));
			if (asciiBytes.Length > 255) {
				UnityEngine.Debug.LogWarning ("String is too Long to Save!!!");
			}
			// Bytes past 255 are dropped, so the data agrees with the capped length byte.
			for (int j = 0; j < Math.Min (asciiBytes.Length, 255); j++) {
				collatedData.Add (asciiBytes [j]);
			}
		}
		return collatedData.ToArray ();
	}
	
	public static SaveDataStringArray FromBytes (byte[] data, string identifier)
	{
		List<string> strings = new List<string> ();
		int oldIndex = 0;
		// For each string, reads a length byte and then that many bytes. For the seven-byte
		// example it reads "hi" from offset 1, moves to offset 3, reads "abc" and stops at offset
		// 7.
		while (oldIndex + 1 < data.Length) {
			int stringLength = data [oldIndex];
			strings.Add (System.Text.Encoding.ASCII.GetString (data, oldIndex + 1, stringLength));
			oldIndex += stringLength + 1;
		}
		
		SaveDataStringArray newStringArray = new SaveDataStringArray ();
		newStringArray.SetData (strings.ToArray ());
		newStringArray.SetIdentifier (identifier);
		return newStringArray;
	}
}
