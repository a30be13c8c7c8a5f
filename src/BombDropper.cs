using Chronos;
using UnityEngine;

/// <summary>
/// The bomb dropper for arena 2 is time-scaleable and uses the Chronos plugin.
/// </summary>
public class BombDropper : ChronosEffectedBehaviour
{
    /// <summary>
    /// A static instance which is used to determine if drops should currently be dropping.
    /// </summary>
    static BombDropper instance; 
    //Prefab used to instantiate each bomb, and the impact target.
    public DropBomb bombPrefab;

    //time for first part of the fight where bombs drop first
    public float timeToDrop = 30.0f;
    //time between bombs in the beginning
    public float startingTimeBetweenDrops = 2.0f;
    //time between bombs near the end
    public float endingTimeBetweenDrops = 1.0f;
    //how much time until the time between bombs is the final delay
    public float timeToReachFinalDropRate = 10.0f;
    //radius around a player where bombs can be dropped
    float dropRadius = 6;

    /// <summary>
    /// Network time when dropping began; the drop delay moves from this point, so every client with
    /// the same PhotonNetwork.time gets the same delay.
    /// </summary>
    float timeOfFirstDrop;
    //size of pool of objects instantiated
    int poolSize = 10;
    //pool to store and instantiate bombs
    ObjectPool bombPool;

    // Scheduled bomb drop 
    Occurrence bombDropOccurance;
    Occurrence soundOccurance;

    /// <summary>
    /// Read through IsDropping by other code; it stays false until the first planned drop fires.
    /// </summary>
    bool dropping = false;
    /// <summary>
    /// Create an object pool to store the bombs instantiated.
    /// </summary>
    private void Awake()
    {
        // Last instance to wake wins; IsDropping only reports that one.
        instance = this;
        bombPool = ObjectPool.GetObjectPool(bombPrefab.gameObject, poolSize);
    }

    /// <summary>
    /// Begin the count down to starting bombs.
    /// </summary>
    void Start()
    {
        // Begin count down to bombing with certain time
        bombDropOccurance = timeline.Plan(timeToDrop, StartDrop);
        // The impatient callout is planned for half the wait, so with timeToDrop 30 it plays at 15
        // and the bombs start at 30.
        soundOccurance = timeline.Plan(timeToDrop / 2.0f, AudioCalloutManager.instance.PlayArenaImpatientSound);

    }

    void StartDrop()
    {

        dropping = true;
        timeOfFirstDrop = (float)PhotonNetwork.time;
        AudioCalloutManager.instance.PlayCommentator("event:/Commentator/Excitement/Bombs Away");
        DropBomb();
    }
    /// <summary>
    /// Get a bomb from the pool, and place it in a valid position. Then finds out how long to wait before the next bomb
    /// is dropped and schedules another bomb drop.
    /// </summary>
    void DropBomb()
    {
        // With no players listed, no bomb is dropped, but the next drop is still planned, so the
        // loop keeps running.
        if (StatsManager.instance.players.Count > 0)
        {
            //pick a player to drop the bomb near.
            int currentPlayer = Mathf.Clamp((int)PhotonNetwork.time % StatsManager.instance.players.Count, 0, 5);
            // Both noise inputs are the same network time, so the X and Z offsets are always equal
            // and the bomb lands on a diagonal from the player, 0 to dropRadius along each axis.
            Vector3 randomTest = new Vector3(Mathf.PerlinNoise((float)PhotonNetwork.time, (float)PhotonNetwork.time), 0, Mathf.PerlinNoise((float)PhotonNetwork.time, (float)PhotonNetwork.time)) * dropRadius;
            Vector3 bombDropLocation = StatsManager.instance.players[currentPlayer].transform.position + randomTest;
            bombDropLocation.y = transform.position.y;

            // The pool may hand back an object without a DropBomb, so the result is checked before
            // use.
            DropBomb newBomb = bombPool.ReturnObject().GetComponent<DropBomb>();
            if (newBomb)
            {
                newBomb.Drop(bombDropLocation);
            }
        }

        //use the network time to get the progress through the fight, then blend from the starting
        //rate toward the ending rate by that progress (held at the ending rate) to get the next drop delay.
        float nextBombDrop = Mathf.Lerp(startingTimeBetweenDrops, endingTimeBetweenDrops, ((float)PhotonNetwork.time - timeOfFirstDrop) / (timeToReachFinalDropRate));

        // Each drop plans the next one on the Chronos timeline, so slowing or pausing the timeline
        // also slows the bombs.
        bombDropOccurance = timeline.Plan(nextBombDrop, DropBomb);



    }

    /// <summary>
    /// Drops and the callout are planned on the timeline, so both are cancelled here so they don't
    /// fire after the dropper is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (bombDropOccurance != null)
            timeline.TryCancel(bombDropOccurance);
        if (soundOccurance != null)
            timeline.TryCancel(soundOccurance);
    }


    /// <summary>
    /// Returns a bool for if instance is dropping.
    /// </summary>
    /// <returns></returns>
    public static bool IsDropping()
    {
        if (instance != null)
            return instance.dropping;
        return false;
    }




}
