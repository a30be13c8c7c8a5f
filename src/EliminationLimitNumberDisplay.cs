using UnityEngine;
using UnityEngine.UI;

public class EliminationLimitNumberDisplay : MonoBehaviour
{
	Text text;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		// Read every frame so the label follows limit changes made elsewhere during the match.
		text.text = StatsManager.deathMatchScoreLimit.ToString();
	}
}
