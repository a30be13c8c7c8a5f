using CnControls;
using Photon;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;


/// <summary>
/// Class to handle instantiating a preview of bomb locations and instantiating a delayed explosion.
/// </summary>
public class DropBomb : UnityEngine.MonoBehaviour
{

    /// <summary>
    /// Prefab of the bomb explosion.
    /// </summary>
    public GameObject explosionPrefab;
    /// <summary>
    /// Prefab of the preview for where the bomb will land
    /// </summary>
    public GameObject targetPrefab;
    /// <summary>
    /// Layers to check for raycasts.
    /// </summary>
    public LayerMask targetLayer;

    /// <summary>
    /// Invoked only when the raycast finds ground and the bomb is really dropped.
    /// </summary>
    public UnityEvent OnDrop; 

    public float dropTime = 1.0f;


    /// <summary>
    /// Length of the downward raycast; a drop point with no target-layer surface within this
    /// distance drops nothing.
    /// </summary>
    float maximumFallDistance = 50.0f;

    /// <summary>
    /// Runs from 0 to 1 over dropTime seconds; at 1 or more the bomb has landed and Update does
    /// nothing.
    /// </summary>
    float lerpPercentage;
    //preview instances
    GameObject targetObject;

    //start point of the drop in world space
    Vector3 startPoint;
    //target point of the drop
    Vector3 dropTarget;

    //bombFalling
    FMOD.Studio.EventInstance bombFalling;
    FMOD.Studio.PLAYBACK_STATE bombFallingState;
    /// <summary>
    /// Instantiate preview of bomb placements
    /// </summary>
    private void Awake()
    {
        // One landing marker per bomb, made once and reused for each drop.
        targetObject = Instantiate(targetPrefab) as GameObject;
        targetObject.SetActive(false);
        // One FMOD instance per bomb, made once here.
        bombFalling = FMODUnity.RuntimeManager.CreateInstance("event:/Environment/Crate Falling");
    }

    /// <summary>
    /// Start the spawning of a bomb above the selected position.
    /// </summary>
    /// <param name="dropPoint">position to drop the bomb on</param>
    public void Drop(Vector3 dropPoint)
    {
        startPoint = dropPoint;

        RaycastHit hit;
        // If nothing is hit, the bomb stays as it was and no marker or sound is shown.
        if (Physics.Raycast(startPoint, Vector3.down, out hit, maximumFallDistance, targetLayer))
        {
            dropTarget = hit.point;

            // Reset before the bomb is activated so Update starts the fall from the top.
            lerpPercentage = 0;
            //turn on bomb
            gameObject.SetActive(true);
            // Lifted 0.1 above the hit point so the marker doesn't clip into the ground.
            PlaceDropTarget(dropTarget, .1f);
            bombFalling.start();
            //start the bomb position at the start
            transform.position = startPoint;
            if (OnDrop != null)
            {
                OnDrop.Invoke();
            }

        }
    }



    /// <summary>
    /// Put preview in place and make visible
    /// </summary>
    /// <param name="point">position in world space</param>
    /// <param name="yOffset">y offset so it's not clipping, corrects for normals</param>
    void PlaceDropTarget(Vector3 point, float yOffset)
    {
        targetObject.SetActive(true);
        targetObject.transform.position = point + Vector3.up * yOffset;
    }

    /// <summary>
    /// Make drop target invisible.
    /// </summary>
    void DeactivateDropTarget()
    {
        targetObject.SetActive(false);
    }

    /// <summary>
    /// Will lerp between the start and target position, exploding when it touches.
    /// </summary>
    void Update()
    {

        // With dropTime 1 at 60 fps, each frame adds about 0.0167, so the bomb lands after about
        // 60 frames.
        if (lerpPercentage < 1.0f)
        {
            //can't use Chronos time here because the chronos time scale can be less than 0 which leads to negative advancement 
            lerpPercentage += (1.0f / dropTime) *  Time.deltaTime;
            transform.position = Vector3.Lerp(startPoint, dropTarget, lerpPercentage);

            // Checked straight after the move, so Explode runs on the same frame the bomb reaches
            // the target.
            if (lerpPercentage >= 1.0f)
            {
                Explode();
            }
        }
    }

    /// <summary>
    /// Instantiate a trigger zone which will cause damage upon entry, turn off self, and tell preview it's done.
    /// </summary>
    void Explode()
    {
        // Turning this object off stops Update, so Explode can't run twice for one drop.
        gameObject.SetActive(false);
        DeactivateDropTarget();
        // The sound is stopped only if it is still playing when the bomb lands.
        bombFalling.getPlaybackState(out bombFallingState);
        if(bombFallingState == FMOD.Studio.PLAYBACK_STATE.PLAYING)
        {
            bombFalling.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        // Uses this bomb's position, already set to the target by the last lerp step.
        GameObject explosion = Instantiate(explosionPrefab, transform.position, explosionPrefab.transform.rotation);

        if(explosion)
        {
            // Claim must run before OnSpawn so the kill source is set when the explosion checks
            // for kills.
            TriggerSpawnEffects(explosion);
        }
    }

    /// <summary>
    /// Sets up and fires every ISpawnEffect on the explosion that was just spawned.
    /// </summary>
    private void TriggerSpawnEffects(GameObject target)
    {

        KillRadiusOnSpawn killRadius = target.GetComponent<KillRadiusOnSpawn>();
        if (killRadius)
        {
            // Player 0 marks a kill with no owner; the TimeOutBomb source lets the explosion grant
            // its achievement.
            killRadius.Claim(0, KillRadiusOnSpawn.Source.TimeOutBomb);
        }

        ISpawnEffect[] spawnEffects = target.GetComponents<ISpawnEffect>();
        if (spawnEffects != null && spawnEffects.Length > 0)
        {
            for (int i = 0; i < spawnEffects.Length; i++)
            {
                spawnEffects[i].OnSpawn();
            }
        }
    }

}
