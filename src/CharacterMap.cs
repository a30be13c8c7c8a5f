/*
 * Holds references to objects placed on a character rig and forwards numbered animation events to
 * the AnimationEventCaller set through AnimationEventRedirect; CallEvent does nothing until one
 * has been set.
 */
using UnityEngine;

public class CharacterMap : MonoBehaviour {
    

    public ObjectsOnRig objectsOnRig;
    AnimationEventCaller animataionEventRedirect;
  
    [System.Serializable]
    public struct ObjectsOnRig
    {
        public GameObject bowObject;
        public GameObject arrowInHandObject;
        public GameObject armourObject;
        public ConditionalGameObject powerUpHatsObject;
        public GameObject[] arrowsAttachedToRig;
        public GameObject[] arrowsInQuiver;
    }

    public void CallEvent(int num)
    {
        if (animataionEventRedirect)
        {
            animataionEventRedirect.CallEvent(num);
        }
    }

    public void AnimationEventRedirect(AnimationEventCaller eventCaller)
    {
        animataionEventRedirect = eventCaller;
    }
}
