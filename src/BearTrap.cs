/*
 * A trap that stuns a dashing character entering its trigger, snaps onto them and destroys itself
 * after stunTime. Each trap adds itself to a static list in Awake and keeps its position there as
 * an index. That index is passed to the stun call, and GetTrapByIndex maps it back to the trap. A
 * sceneLoaded hook, added once, replaces the list on every scene load.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[System.Serializable]
public class OnTrapEvent : UnityEngine.Events.UnityEvent { }

public class BearTrap : ChronosEffectedBehaviour
{
    public OnTrapEvent OnTrap;

    private PlayerInput player;

    public float stunTime = 1.5f;
    private int m_listIndex = -1;

    /// <summary>
    /// The list is rebuilt on every scene load.
    /// </summary>
    static List<BearTrap> bearTrapList = new List<BearTrap>();
    /// <summary>
    /// Makes sure the sceneLoaded handler is subscribed only once, however many traps wake.
    /// </summary>
    static bool sceneClearSetUp;

    private static void ClearBearTrapList()
    {
        bearTrapList = new List<BearTrap>();
    }

    static void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        ClearBearTrapList();
    }

    public static BearTrap GetTrapByIndex(int trapIndex)
    {
        // Negative or out-of-range indices, including the unset -1, return null instead of
        // throwing.
        if (bearTrapList != null && bearTrapList.Count > trapIndex && trapIndex >= 0)
        {
            return bearTrapList[trapIndex];
        }
        return null;
    }

    private void Awake()
    {
        if (!sceneClearSetUp)
        {
            SceneManager.sceneLoaded += SceneLoaded;
            sceneClearSetUp = true;
        }
        AddSelfToList();
    }

    private void AddSelfToList()
    {
        if (bearTrapList != null)
        {
            bearTrapList.Add(this);
            m_listIndex = bearTrapList.Count - 1;
        }
    }

    private void OnTriggerEnter(Collider target)
    {
        DashManager dash = target.GetComponent<DashManager>();

        if (dash)
        {
            // When the game flow animator exists, arcade mode is on and the input's type is
            // exactly PlayerInput, the trap does nothing.
            if (GameFlow.animator != null && GameFlow.isArcadeMode && dash.input.GetType() == typeof(PlayerInput))
            {

            }

            else
            {
                //This is not your player character RETURN!!
                if (dash.input.m_PhotonView != null && !dash.input.m_PhotonView.isMine)
                    return;

                dash.BearTrapStun(stunTime, m_listIndex);
                ClampToTarget(dash);
            }
        }
    }

    public void ClampToTarget(DashManager dashManager)
    {
        string sound = "event:/Power Ups/Bear_Trap_Activation";
        FMODUnity.RuntimeManager.PlayOneShot(sound, new Vector3());

        if (OnTrap != null)
            OnTrap.Invoke();

        // The body is frozen and every collider on the trap is switched off, so it rides along as
        // the player's child without physics or further triggers.
        if (timeline.rigidbody != null)
        {
            timeline.rigidbody.useGravity = false;
            timeline.rigidbody.isKinematic = true;
            timeline.rigidbody.shouldSleep = true;
        }

        foreach (Collider col in GetComponents<Collider>())
        {
            col.enabled = false;
        }

        transform.position = new Vector3(dashManager.transform.position.x, dashManager.transform.position.y + 1.0f, dashManager.transform.position.z);
        transform.rotation = Quaternion.identity;
        transform.parent = dashManager.transform;

        if (JuiceEffects.instance != null)
            JuiceEffects.instance.CameraShake(1.0f, 0.2f);

        // Release is planned on the trap's timeline after stunTime, the same length passed to the
        // dash stun.
        timeline.Plan(stunTime, Release);
    }

    void Release()
    {
        Destroy(gameObject);
    }
}
