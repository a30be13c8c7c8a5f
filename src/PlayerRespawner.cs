/*
 * Respawns players after death from inactive copies, using a per-slot life counter that rises by
 * one with each death. At Start, CreateInstances prepares each of four slots, records its player
 * number and starting counter, and clones the player object while it is inactive. PlayerDied
 * stores the death position and plans SpawnPlayer on the timeline after delay. SpawnPlayer only
 * spawns while the counter is within maxNumberOfLives, and then starts a timed invulnerability
 * window. ReviveFallenPlayers and KillAllPlayersPermanently move counters back under or past that
 * limit, and AreThereLivesRemaining compares the lives used against a shared pool.
 */
using UnityEngine;


public class PlayerRespawner : ChronosEffectedBehaviour
{
    /// <summary>
    /// Shared respawner; Awake keeps the first one and removes later ones.
    /// </summary>
    public static PlayerRespawner instance;
    /// <summary>
    /// Each slot starts at maxNumberOfLives - startingNumberOfLives + 1 and gains one per death,
    /// and it can spawn while the count is at most maxNumberOfLives. With 3 and 3 it goes 1, 2, 3
    /// (last-life callout), then 4, which ends respawning, so there are three lives in all.
    /// </summary>
    public int[] currentLife;
    int[] playerNumbers;
    Vector3[] deathLocations;
    /// <summary>
    /// Indexed [slot, copy]. With the current sizes each slot holds one inactive copy, which is the
    /// template for every respawn of that slot.
    /// </summary>
    GameObject[,] playerInstances;
    public int startingNumberOfLives = 3;
    int AM_startingNumberOfLives = 3;
    public int maxNumberOfLives = 3;
    public float delay = 1f;
    public float invulnerabilityTime = 2f;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Destroying " + gameObject.name + " because there is already a player respawner in the scene");
            // Only this component is removed, not its GameObject.
            Destroy(this);
        }
    }

    void Start()
    {
        CreateInstances();
    }
    public void PlayerDied(int index, Vector3 position)
    {
        // The counter rises before the check, so the callout fires on the death that leaves the
        // player on its final life.
        currentLife[index]++;
        deathLocations[index] = position;
        if (EnemyDifficultyManager.instance != null)
        {
            EnemyDifficultyManager.instance.PlayerDied();
        }
        if (currentLife[index] == maxNumberOfLives)
        {
            CalloutManager.ActivateCallout(CalloutType.LastLife, playerNumbers[index]);
            AudioCalloutManager.instance.PlayPlayerCalloutSound(CalloutType.LastLife, playerNumbers[index]);
        }
        // The limit is checked inside SpawnPlayer when the plan runs. A counter raised during the
        // delay, for instance by KillAllPlayersPermanently, therefore cancels this respawn.
        timeline.Plan(
            delay,
            () =>
            {
                SpawnPlayer(index);
            }
        );

    }
    
    public void KillAllPlayersPermanently()
    {
        for(int i = 0; i < currentLife.Length; i++)
        {
            // Setting each slot one past the limit makes every pending or later SpawnPlayer call
            // skip it, while ReviveFallenPlayers can still bring the slot back.
            currentLife[i] = maxNumberOfLives + 1;
        }
        // Counting down keeps the remaining indices valid if Die takes entries out of the list.
        for(int i = StatsManager.instance.players.Count - 1; i >= 0; i--)
        {
            StatsManager.instance.players[i].Die();
        }
    }

    public bool AreThereLivesRemaining()
    {
        // Pool of uses across all four slots. Each playing slot may use maxNumberOfLives, and each
        // idle slot already counts max - starting as used because its counter starts there, so the
        // second term balances it. Example with 2 players, max 3 and start 2: the pool is 2*3 +
        // 1*2 = 8. Idle slots add 1 each and playing slots add 3 after their final death, for a
        // total of 8, which is not below 8, so the result is false.
        int maxLifeRemaining = PlayerManager.numberOfPlayersPlaying * maxNumberOfLives + (maxNumberOfLives - startingNumberOfLives) * (4 - PlayerManager.numberOfPlayersPlaying);
        int totalCurrentLivesUsed = 0;
        for (int i = 0; i < currentLife.Length; i++)
        {
            totalCurrentLivesUsed += currentLife[i] - 1;
        }
        if(totalCurrentLivesUsed < maxLifeRemaining)
        {
            return true;
        }
        return false;
    }

    void SpawnPlayer (int index)
    {
        ////if the number of deaths is less than the max players are allowed to die
        if ( currentLife[index] <= maxNumberOfLives)
        {
            // Takes the last index of the second dimension, which is 0 here. The template is
            // inactive, so the copy is registered and placed before SetActive turns it on.
            GameObject newPlayer = Instantiate(playerInstances[index, playerInstances.GetLength(1) - 1]) as GameObject;
            PlayerInput playerInput = newPlayer.GetComponent<PlayerInput>();
            // Player numbers start at 1 while PlayerSlots is indexed from 0.
            PlayerManager.instance.PlayerSlots[playerInput.playerNumber - 1].SetCharacter(playerInput);
            PlayerManager.instance.PlayerSlots[playerInput.playerNumber - 1].m_ArrowHeadsPlayerLink.RequestConnectToCharacter();

           
            Vector3 respawnPosition = deathLocations[index];
            newPlayer.transform.position = respawnPosition;
            playerInput.canReceiveInput = true;
            newPlayer.SetActive(true);
            newPlayer.name = "Player " + playerInput.playerNumber;
            DeathManager deathManager = newPlayer.GetComponent<DeathManager>();
            if (deathManager)
            {
                deathManager.ActivatePlayerRespawnerPrompt(index);
            }
            RagdollManager ragdoll = null;
            ragdoll = newPlayer.GetComponent<RagdollManager>();
            if (ragdoll)
            {
                ragdoll.activateForPlayerFlop = false;
            }
            // Invulnerability starts before enemies re-pick targets, and the new player does not
            // carry the "Player" tag during that window.
            MakeInVulnerable(newPlayer, invulnerabilityTime);
            EnemyManager.instance.UpdateTargetsForAllEnemies();
        }
    }
    public bool ReviveFallenPlayers()
    {
        bool playersWereRevived = false;
        // One pool check decides for every fallen slot at once.
        if (AreThereLivesRemaining())
        {
            for (int i = 0; i < currentLife.Length; i++)
            {
                if (currentLife[i] > maxNumberOfLives)
                {
                    // Puts the slot on its last life rather than resetting it, then respawns it at
                    // its last death location.
                    currentLife[i] = maxNumberOfLives;
                    SpawnPlayer(i);
                    playersWereRevived = true;
                }
            }
        }
        return playersWereRevived;
    }
    void MakeInVulnerable(GameObject target, float lengthOfTime)
    {
        SetPlayerColors playerColorManager = target.GetComponent<SetPlayerColors>();
        playerColorManager.SetInVulnerableMaterial();
        target.tag = "Invulnerable";
        target.layer = LayerMask.NameToLayer("Ignore Raycast");
        // The revert is planned on this behaviour's timeline, so it runs after lengthOfTime in
        // that timeline's time.
        timeline.Plan(
            lengthOfTime,
            () =>
            {
                MakeVulnerable(target, playerColorManager);
            });
    }
    void MakeVulnerable(GameObject target, SetPlayerColors playerColorManager)
    {
        // Unity's overloaded null check also catches a target destroyed during the invulnerable
        // window, and in that case only a warning is logged.
        if (playerColorManager != null && target != null)
        {
            
            playerColorManager.UpdatePlayerColours();
            DashManager playerDash = target.GetComponent<DashManager>();
            // While the player is dashing, the dash manager's stored layer is changed instead of
            // the object's own layer.
            if (playerDash && playerDash.dashing)
            {
                playerDash.myLayer = LayerMask.NameToLayer("Player");
            }
            else
            {
                target.layer = LayerMask.NameToLayer("Player");
            }
            target.tag = "Player";
        }
        else
        {
            Debug.LogWarning("Make Vulnerable Missing Target, target : " + (target != null) + " PlayerColors: " + (playerColorManager != null));
        }
    }
    void CreateInstances()
    {
        // Each slot gets numberOfInstances - 1 copies, so 2 gives one template per slot.
        int numberOfInstances = 2;
        // Without StatsManager players nothing is set up, and the arrays stay null.
        if (StatsManager.instance != null && StatsManager.instance.players.Count > 0)
        {
            int numberOfPlayers = 4;
            playerInstances = new GameObject[numberOfPlayers, numberOfInstances - 1];
            currentLife = new int[numberOfPlayers];
            deathLocations = new Vector3[numberOfPlayers];
            playerNumbers = new int[numberOfPlayers];
            for (int i = 0; i < numberOfPlayers; i++)
            {
                // Records whether the slot was active so it can be restored at the end, because
                // the slot is switched on temporarily for setup.
                bool playerIsPlaying = PlayerManager.GetPlayerByNumber(i + 1).activeInHierarchy;
                PlayerManager.GetPlayerByNumber(i + 1).GetComponent<DeathManager>().ActivatePlayerRespawnerPrompt(i);
                PlayerManager.GetPlayerByNumber(i + 1).gameObject.SetActive(true);
                RagdollManager ragdoll = PlayerManager.GetPlayerByNumber(i + 1).GetComponent<RagdollManager>();
                if (ragdoll)
                {
                    ragdoll.activateForPlayerFlop = false;
                }
                CustomizationApplication customizationManager = PlayerManager.GetPlayerByNumber(i + 1).gameObject.GetComponent<CustomizationApplication>();
                if (customizationManager)
                {
                    if (!customizationManager.HasBeenApplied())
                    {
                        customizationManager.ApplyCustomization();
                    }
                    customizationManager.Remove();
                }
                SetPlayerColors colourSetter = PlayerManager.GetPlayerByNumber(i + 1).gameObject.GetComponent<SetPlayerColors>();
                if (colourSetter && !colourSetter.HasBeenUpdated())
                {
                    colourSetter.UpdatePlayerColours();
                }
                PlayerInput input = PlayerManager.GetPlayerByNumber(i + 1).GetComponent<PlayerInput>();
                if (input)
                {
                    playerNumbers[i] = input.playerNumber;
                }
                currentLife[i] = maxNumberOfLives - startingNumberOfLives + 1;
                // Deactivated before cloning, so the copies start inactive and stay hidden until
                // SpawnPlayer turns them on.
                PlayerManager.GetPlayerByNumber(i + 1).gameObject.SetActive(false);
                for(int j = 0; j < numberOfInstances - 1; j++)
                {
                    playerInstances[i, j] = Instantiate(PlayerManager.GetPlayerByNumber(i + 1).gameObject) as GameObject;
                }
                // Returns the original to the active state it had before setup.
                PlayerManager.GetPlayerByNumber(i + 1).SetActive(playerIsPlaying);
            }
        }
    }

    public int PlayerNumberToRespawnIndex(int _playerNumber)
    {
        for(int i = 0; i < playerNumbers.Length; i++)
        {
            if(playerNumbers[i] == _playerNumber)
            {
                return i;
            }
        }
        // Returns -1 when no slot holds that player number.
        return -1;
    }
}
