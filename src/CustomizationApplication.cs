using UnityEngine;

/// <summary>
/// This Script is placed upon a character's inplay object and is used to show their customization
/// </summary>
///
public class CustomizationApplication : MonoBehaviour
{
    /// <summary>
    /// Raised after every part of the new look has been rebuilt, so listeners see the new bow, rig
    /// and ragdoll; currentCharacter is still the old value when it fires.
    /// </summary>
    public delegate void CustomizationAppliedAction();
    public event CustomizationAppliedAction OnCustomizationApplied;

    /// <summary>
    /// Packed loadout: byte 0 is the skin ID, byte 1 the bow ID, byte 2 the arrow ID (see
    /// CustomizationDictionary.CreateCustomizationCode).
    /// </summary>
    public int customizationCode = 0;
    //the character object created
    public GameObject currentCharacter = null;
    //the ragdoll created
    public GameObject currentRagdoll = null;
    //the customization being used
    private CustomizationLoadout currentLoadout;
    //the character's animator
    private Animator currentAnimator;
    //the config of the player input
    private PlayerInput playerInput;

    /// <summary>
    /// Set after the first apply, so Start never applies twice and a removed component does not
    /// apply on its way out.
    /// </summary>
    public bool dontApplyOnAwake = false;
    private bool applied = false;

    /// <summary>
    /// Marks the component as not to apply before destroying it, so a Start still pending on this
    /// frame does nothing.
    /// </summary>
    public void Remove()
    {
        dontApplyOnAwake = true;
        Destroy(this);
    }

    void Start()
    {
        if (dontApplyOnAwake == false && !applied)
        {
            ApplyCustomization();
            dontApplyOnAwake = true;
        }
    }

    /// <summary>
    /// True once any ApplyCustomization overload has run, even if no look was found for the code.
    /// </summary>
    public bool HasBeenApplied()
    {
        return applied;


    }

    /// <summary>
    /// This method is used to apply a customization to a character
    /// </summary>
    public void ApplyCustomization()
    {
        // Cached lazily because this can be called before Start from other components.
        if (!playerInput)
        {
            playerInput = GetComponent<PlayerInput>();
        }

        int playerNumber = 0;
        // Code 0 means skin 0, bow 0 and arrow 0, the look used when no player override is found.
        customizationCode = 0;
        if (playerInput)
        {
            //try to override the local player from another existing local player
            if (PlayerManager.instance.PlayerSlots[playerInput.playerNumber - 1].m_ArrowHeadsPlayer != null)
            {
                // playerNumber is 1-based; player 1 reads slot 0, so a playerNumber of 0 would
                // index out of range.
                int overriedCustomizationCode = PlayerManager.instance.PlayerSlots[playerInput.playerNumber - 1].m_ArrowHeadsPlayer.CustomizationCode;
                // A code of -1 or below means the slot has no chosen look, so the default is kept.
                if(overriedCustomizationCode > -1)
                {
                    customizationCode = overriedCustomizationCode;
                }
            }
            else
            {//try to override from another connected player
                // With no player in our own slot, the last slot holding a valid code wins, since
                // later slots overwrite earlier ones.
                for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++)
                {
                    if(PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayer != null)
                    {
                        int overriedCustomizationCode = PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayer.CustomizationCode;
                        if (overriedCustomizationCode > -1)
                        {
                            customizationCode = overriedCustomizationCode;
                        }
                    }
                }
            }

            playerNumber = playerInput.playerNumber;
        }

        // playerNumber stays 0 without PlayerInput; it is passed on to choose the on-rig and
        // quiver arrow prefabs.
        ApplyCustomization(customizationCode, playerNumber);

    }

    /// <summary>
    /// This method is used to apply a customization to a character
    /// </summary>
    public void ApplyCustomization(int overridePlayerCustomizationCode, int overridePlayerNumber)
    {
        Debug.Log("APPLY CUSTOMIZATION " + overridePlayerCustomizationCode + " TO PLAYER " + overridePlayerNumber);
        // Marked before the rebuild, so HasBeenApplied is true even if a step below throws.
        applied = true;
        customizationCode = overridePlayerCustomizationCode;

        // Must come after customizationCode is set, since GetLoadout reads that field.
        currentLoadout = GetLoadout();

        if (!playerInput)
        {
            playerInput = GetComponent<PlayerInput>();
        }

        //remove old version if it exists
        DestroyOldCharacter();
        //create new instance
        GameObject characterObject = null;
        CharacterMap characterMap = null;
        // The steps below must run in this order: the bow needs the character's rig, and the
        // animator and animation manager need the new bow.
        CreateNewCharacter(ref characterObject, ref characterMap);

        //create a new customizable bow
        CharacterBow instantiatedBow = null;
        ReplaceBow(characterMap, currentLoadout.characterBow, ref instantiatedBow);
        //move curve start to the new bow
        ReplaceCurveStart(instantiatedBow);

        //set up animator
        AnimatorSetup(characterObject, characterMap);    //create and initalise a new animator
        // Needs the instantiated bow, so it must run after ReplaceBow.
        ReplaceAnimationManagerReferences(characterMap, instantiatedBow);   //redirects the animation manager to use the new animator

        //replace playerInput hatslocation
        ReplacePowerUpHats(characterMap);

        //use armour transform in construction
        ReplacePlayerArmour(characterMap);

        //redirect the normal arrow to the new character arrow prefab
        ReplaceStandardShootingArrow();

        //replace arrows that are used to show how many arrows remain
        ReplaceArrowsOnRig(characterMap, overridePlayerNumber);

        //replace the ragdoll model
        ReplaceRagdoll();

        //tell any interested parties that the customization has been applied
        if (OnCustomizationApplied != null)
        {
            OnCustomizationApplied();
        }


        // Stored last, so a second apply destroys this character; if an earlier step throws, the
        // new object is never tracked here.
        currentCharacter = characterObject;
    }

    //this method is used to destroy the old character instance (called usually by the same instance that called create new character)
    private void DestroyOldCharacter()
    {
        // Unity's overloaded null check also skips objects that were already destroyed.
        if (currentCharacter)
        {
            Destroy(currentCharacter);
        }
        if (currentRagdoll)
        {
            Destroy(currentRagdoll);
        }
    }

    private void CreateNewCharacter(ref GameObject newCharacterObject, ref CharacterMap characterMapInstance)
    {
        // Throws if the code's skin ID is not in the dictionary, because GetSkin then returns
        // null.
        newCharacterObject = Instantiate(currentLoadout.characterSkin.baseCharacter.gameObject);
        characterMapInstance = newCharacterObject.GetComponent<CharacterMap>();
        // Parenting to this object with a zeroed local pose makes the model follow the player's
        // transform.
        newCharacterObject.transform.SetParent(transform);
        newCharacterObject.transform.localPosition = Vector3.zero;
        newCharacterObject.transform.localRotation = Quaternion.identity;
    }

    private void AnimatorSetup(GameObject characterObject, CharacterMap characterMap)
    {

        //get the animator component
        currentAnimator = characterObject.GetComponent<Animator>();

        //my old gameobject
        if (currentAnimator != null)
        {
            // The new model's animator takes the place of the one on this object; AnimationManager
            // is pointed at the model's animator.
            ReplaceAnimator(currentAnimator, gameObject);

        }


        AnimationEventCaller animationEventCaller = GetComponent<AnimationEventCaller>();
        if(animationEventCaller)
        {
            RedirectAnimationEvents(animationEventCaller, characterMap);
        }

    }

    /// <summary>
    /// replaces the animator with a new version used for the new character etc
    /// new animator is the animator of the object that will be used as the new animator clone
    /// target object will be the object that has its animator replaced
    /// </summary>
    private void ReplaceAnimator(Animator new_animator, GameObject targetObject)
    {
        //destroy previous animator
        Animator animator = targetObject.GetComponent<Animator>();
        if (animator)
        {
            // Destroy is deferred to the end of the frame, so this animator still exists during
            // the rest of this call.
            Destroy(animator);
        }
        //replace animation managers animator
        AnimationManager animationManager = targetObject.GetComponent<AnimationManager>();
        if (animationManager)
        {
            animationManager.ReplaceAnimator(new_animator);
        }
    }

    private void RedirectAnimationEvents(AnimationEventCaller oldEventCaller, CharacterMap newCharacter)
    {
        newCharacter.AnimationEventRedirect(oldEventCaller);
    }

    private void ReplacePlayerArmour(CharacterMap characterMap)
    {
        DeathManager dmngr = GetComponent<DeathManager>();
        if (dmngr)
        {
            // Only armour layer 0 is relinked; the array must hold at least one entry.
            dmngr.armourLayers[0].gameObject = characterMap.objectsOnRig.armourObject;
            dmngr.UpdateArmourStatus();
        }
    }
    private void ReplaceBow(CharacterMap characterMap, CharacterBow bowPrefab, ref CharacterBow newBow)
    {
        //relink the customized bow
        GameObject instantiatedBow = Instantiate(bowPrefab.gameObject);
        newBow = instantiatedBow.GetComponent<CharacterBow>();
        // The new bow takes the world pose and parent of the rig's placeholder bow.
        newBow.transform.position = characterMap.objectsOnRig.bowObject.transform.position;
        newBow.transform.rotation = characterMap.objectsOnRig.bowObject.transform.rotation;
        newBow.transform.SetParent(characterMap.objectsOnRig.bowObject.transform.parent);

        // Deactivated first because Destroy only takes effect at the end of the frame; this keeps
        // the placeholder from showing for the rest of it.
        characterMap.objectsOnRig.bowObject.SetActive(false);
        Destroy(characterMap.objectsOnRig.bowObject);
    }

    private void ReplaceCurveStart(CharacterBow characterBow)
    {
        AimArcManager manager = GetComponent<AimArcManager>();
        if(manager)
        {
            manager.SetCurveStart(characterBow.transform);
        }
    }

    private void ReplaceAnimationManagerReferences(CharacterMap characterMap, CharacterBow characterBow)
    {
        AnimationManager manager = GetComponent<AnimationManager>();
        if (manager)
        {
            manager.bowStringRenderers = characterBow.bowStringDrawers;
            manager.arrowInHandPointTarget = characterBow.transform;
            manager.objectInHand = characterMap.objectsOnRig.arrowInHandObject;
            manager.stringHand = characterMap.objectsOnRig.arrowInHandObject.transform;
            manager.stringNeutral = characterBow.bowStringNeutralPoint;
        }
        else
        {
            // Without an AnimationManager nothing drives the bowstrings, so they are hidden
            // instead.
            for (int i = 0; i < characterBow.bowStringDrawers.Length; i++)
            {
                characterBow.bowStringDrawers[i].gameObject.SetActive(false);
            }
        }
    }

    private void ReplacePowerUpHats(CharacterMap characterMap)
    {
        if(playerInput)
        {
            playerInput.hatsObject = characterMap.objectsOnRig.powerUpHatsObject;
        }
    }

    private void ReplaceStandardShootingArrow()
    {
        ShootArrow shootArrow = GetComponent<ShootArrow>();
        if(shootArrow)
        {
            shootArrow.OverrideStandardArrow(currentLoadout.characterArrow);
        }
    }

    private void ReplaceArrowsOnRig(CharacterMap characterMap, int playerNumber)
    {
        // Each rig arrow is replaced in place, so the array keeps its length and order with the
        // new objects.
        if(characterMap.objectsOnRig.arrowsAttachedToRig.Length > 0)
        {
            for (int i = 0; i < characterMap.objectsOnRig.arrowsAttachedToRig.Length; i++)
            {
                GameObject attachedArrow = Instantiate(currentLoadout.characterArrow.GetPrefab_OnRig(playerNumber));
                SwapGameObject(attachedArrow, characterMap.objectsOnRig.arrowsAttachedToRig[i]);
                // SwapGameObject already destroys the old object; this second Destroy targets the
                // same object.
                Destroy(characterMap.objectsOnRig.arrowsAttachedToRig[i]);
                characterMap.objectsOnRig.arrowsAttachedToRig[i] = attachedArrow;
            }
        }

        if(characterMap.objectsOnRig.arrowsInQuiver.Length > 0)
        {
            for (int i = 0; i < characterMap.objectsOnRig.arrowsInQuiver.Length; i++)
            {
                // The quiver prefab can differ per player number, for example to show player
                // colours.
                GameObject arrowInQuiver = Instantiate(currentLoadout.characterArrow.GetPrefab_InQuiver(playerNumber));
                SwapGameObject(arrowInQuiver, characterMap.objectsOnRig.arrowsInQuiver[i]);
                Destroy(characterMap.objectsOnRig.arrowsInQuiver[i]);
                characterMap.objectsOnRig.arrowsInQuiver[i] = arrowInQuiver;
            }
        }
    }

    private void SwapGameObject(GameObject newObject, GameObject oldObject)
    {
        newObject.transform.position = oldObject.transform.position;
        newObject.transform.rotation = oldObject.transform.rotation;
        newObject.transform.SetParent(oldObject.transform.parent);
        // Scale is copied after parenting, so it is read as local scale under the same parent as
        // the old object.
        newObject.transform.localScale = oldObject.transform.localScale;
        oldObject.SetActive(false);
        Destroy(oldObject);
    }

    private void ReplaceRagdoll()
    {

        RagdollManager ragdollManager = GetComponent<RagdollManager>();
        GameObject instantiatedRagdoll = null;

        if (ragdollManager)
        {
            // A ragdoll is built only when a RagdollManager is present; otherwise currentRagdoll
            // is left unchanged.
            instantiatedRagdoll = Instantiate(currentLoadout.characterSkin.ragdollPrefab, transform);
            GameObject instantiatedBow = Instantiate(currentLoadout.characterBow.rigidbodyBowPrefab);
            // The loose bow is placed 1 unit up and 1 unit forward of the ragdoll root.
            instantiatedBow.transform.position = instantiatedRagdoll.transform.position + Vector3.up + instantiatedRagdoll.transform.forward;
            instantiatedBow.transform.SetParent(instantiatedRagdoll.transform);
            ragdollManager.ragdoll = instantiatedRagdoll;
            currentRagdoll = instantiatedRagdoll;
        }
    }
    private CustomizationLoadout GetLoadout()
    {
        return CustomizationDictionary.GetLoadOut(customizationCode);
    }
}
