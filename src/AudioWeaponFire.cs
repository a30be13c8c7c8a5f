/*
 * Plays a throw sound each time this enemy's ShootArrow component fires, choosing the sound by the
 * enemyType set in the inspector. Awake creates one FMOD event instance for a long-range (spear)
 * or short-range (axe) enemy and hooks that instance's play method to OnShoot. The other enemy
 * types get no sound and no listener. OnDestroy releases the instances.
 */
using UnityEngine;
using FMODUnity;

public class AudioWeaponFire : MonoBehaviour
{
    public enum EnemyType
    {
        Boss,
        Tank,
        LongRange,
        ShortRange,
        Grunt
    }

    public EnemyType enemyType;
    private ShootArrow m_ShootArrow;

    FMOD.Studio.EventInstance spearFired;
    FMOD.Studio.EventInstance axeFired;

    private void Awake()
    {
        m_ShootArrow = GetComponent<ShootArrow>();


        // enemyType is read only here, so changing it after Awake neither creates an instance nor
        // moves the listener.
        switch (enemyType)
        {
            case EnemyType.LongRange:
                spearFired = RuntimeManager.CreateInstance("event:/Bears/Spear/Spear Fired");
                m_ShootArrow.OnShoot.AddListener(PlaySpearFired);
                break;

            case EnemyType.ShortRange:
                axeFired = RuntimeManager.CreateInstance("event:/Bears/Axe/Axe Throw");
                m_ShootArrow.OnShoot.AddListener(PlayAxeFired);
                break;



            default:
                break;
        }
    }

    public void PlayAxeFired()
    {
        axeFired.start();
    }

    public void PlaySpearFired()
    {
        spearFired.start();
    }

    void OnDestroy()
    {
        if (axeFired != null)
        {
            axeFired.release();
        }

        if (spearFired != null)
        {
            spearFired.release();
        }
    }
}
