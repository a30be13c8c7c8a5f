/*
 * Keeps one pool per prefab name in a static dictionary, each pool being a new GameObject that
 * holds pre-instantiated, inactive copies parented under it. ReturnObject activates copies and
 * hands them out in round-robin order, so after every copy has been given out the first one is
 * handed out again, whether or not it is still in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour {
  /// <summary>
  /// Keyed by prefab name, so different prefabs with the same name share one pool.
  /// </summary>
  private static Dictionary<string, ObjectPool> poolDictionary;
  private GameObject baseObject;
  public List<GameObject> objectArray = new List<GameObject>();
  private int poolSize;
  private int targetObjectIndex;
  private bool isArcadeMode;
  private bool isArenaMode;

  public static ObjectPool GetObjectPool(GameObject _baseObject, int _poolSize) {
    if (poolDictionary == null) {
      poolDictionary = new Dictionary<string, ObjectPool>();
    }
    if (poolDictionary.ContainsKey(_baseObject.name)) {
      // A destroyed pool compares equal to null under Unity's object equality, so a pool lost with
      // its scene is rebuilt and its dictionary entry overwritten; otherwise the existing pool is
      // returned and _poolSize is ignored.
      if (poolDictionary[_baseObject.name] != null) {
        return poolDictionary[_baseObject.name];
      }
      else {
        return MakeNewPool(_baseObject, _poolSize);
      }
    }
    return MakeNewPool(_baseObject, _poolSize);
  }

  private static ObjectPool MakeNewPool(GameObject _baseObject, int _poolSize) {
    GameObject newObjectPoolGameObject = new GameObject();
    newObjectPoolGameObject.name = "Object Pool: " + _baseObject.name;
    ObjectPool newObjectPool = newObjectPoolGameObject.AddComponent<ObjectPool>();
    newObjectPool.baseObject = _baseObject;
    newObjectPool.poolSize = _poolSize;
    newObjectPool.CreateObjectPool();
    if (poolDictionary.ContainsKey(_baseObject.name)) {
      poolDictionary[_baseObject.name] = newObjectPool;
    }
    else {
      poolDictionary.Add(_baseObject.name, newObjectPool);
    }
    return newObjectPool;
  }

  private void OnDestroy() {
    // Only in arcade mode, and only copies that are inactive, are destroyed along with the pool.
    if (isArcadeMode) {
      for (int i = 0; i < objectArray.Count; i++) {
        if (objectArray[i] != null) {
          if (!objectArray[i].activeSelf) {
            Destroy(objectArray[i]);
          }
        }
      }
    }
  }

  private void CreateObjectPool() {
    // Mode flags are read once, when the copies are created.
    isArcadeMode = GameFlow.isArcadeMode;
    isArenaMode = GameFlow.isArenaMode;
    targetObjectIndex = 0;

    objectArray = new List<GameObject>();
    for (int i = 0; i < poolSize; i++) {
      objectArray.Add(Instantiate(baseObject, transform));
      objectArray[i].SetActive(false);
    }
  }

  public GameObject ReturnObject() {
    GameObject objectToReturn = null;
    // An emptied list is rebuilt at full size, and CreateObjectPool resets the index to 0.
    if (objectArray.Count == 0) {
      CreateObjectPool();
      objectToReturn = objectArray[targetObjectIndex];
    }
    else {
      objectToReturn = objectArray[targetObjectIndex];
    }

    // A copy destroyed elsewhere is replaced by a fresh instance 20 units below the origin, but
    // that instance is not stored back in the list, so this slot creates a new one on each turn.
    if (objectToReturn == null) {
      objectToReturn = Instantiate(baseObject, Vector3.up * -20, baseObject.transform.rotation);
      objectToReturn.SetActive(false);
    }

    objectToReturn.SetActive(true);

    targetObjectIndex++;
    // Wraps to 0 after the last copy, e.g. with three copies the order is 0, 1, 2, 0.
    if (targetObjectIndex > objectArray.Count - 1) {
      targetObjectIndex = 0;
    }

    return objectToReturn;
  }
}
