/*
 * Holds one achievement's display name, its Steam API name and a local achieved flag that starts
 * false.
 */
using UnityEngine;

public class ArrowheadsAchievement  {

	public string name;
	bool achieved;
	public string apiName;

	public ArrowheadsAchievement (string _name, string _apiName) {
		name = _name;
		apiName = _apiName;
		achieved = false;
	}

	public bool IsAchieved() {
		return achieved;
	}

	public void SetAchieved(bool value) {
		achieved = value;
	}

}
