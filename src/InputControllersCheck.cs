/*
 * On start, it looks up a GameObject by a configurable name and, if none exists, instantiates the
 * input prefab and gives it that name, so a later lookup finds it instead of spawning another.
 * FindArcadeMachine repeats this for the arcade prefab and also numbers its child photon views.
 */
using UnityEngine;

public class InputControllersCheck : MonoBehaviour {

  public GameObject inControlPrefab;
  public GameObject arcadeMachinePrefab;

  public string inControlObjectName = "_InControl";
  public string arcadeMachineObjectName = "_ArcadeMachine";

  void Start() {
    FindInControl();
  }

  void FindInControl() {
    GameObject foundObject = GameObject.Find(inControlObjectName);
    if (!foundObject) {
      foundObject = Instantiate(inControlPrefab);
      foundObject.name = inControlObjectName;
    }
  }

  void FindArcadeMachine() {
    GameObject foundObject = GameObject.Find(arcadeMachineObjectName);
    if (!foundObject) {
      foundObject = Instantiate(arcadeMachinePrefab);
      foundObject.name = arcadeMachineObjectName;
      //target views arent set up like other photon views.
      PhotonView[] targetViews = foundObject.GetPhotonViewsInChildren();
      // Each child view gets a fixed consecutive ID starting at 970, e.g. the third view found
      // gets 972.
      for (int i = 0; i < targetViews.Length; i++) {
        targetViews[i].viewID = 970 + i;
      }
    }
  }
}
