using UnityEngine;

public static class BinaryUtility{
	//Bit Layer, 1 = first index
	public static bool IsLayerOn(byte b, int index){
		index -= 1;
		int i = ( b >> index) & 1;
		return (i>0);
	}
}
