/*
 * Gives a projectile its in-flight loop and impact sounds, chosen by the arrowType set in the
 * inspector. Awake creates the FMOD event instances for that type and subscribes to the
 * ArrowMovement component's onShot and onHit events. Shot handlers start the looping trail and set
 * hasFired; hit handlers stop the trail at once and then start the impact sound. Bomb, Rocket,
 * Tesla and Fire have both sounds, Spear and Axe have only an impact, and the remaining types get
 * neither. OnDisable cuts any trail, and OnDestroy releases the instances.
 */
using UnityEngine;
using FMODUnity;

public class AudioWeaponTrailImpact : MonoBehaviour
{
    public enum ArrowType
    {
        Bomb,
        Spear,
        Axe,
        Tank,
        Rocket,
        Tesla,
        Fire,
        Scatter,
        Arrow,
        Grunt,
        BearTrap

    }

    public ArrowType arrowType;
    /// <summary>
    /// Must sit on the same GameObject, because Awake subscribes to its events for every type
    /// handled in the switch below.
    /// </summary>
    private ArrowMovement m_arrowMovement;

    /// <summary>
    /// Set by the first shot; impacts stop the trail only once it is true.
    /// </summary>
    bool hasFired = false;

    FMOD.Studio.EventInstance teslaTrail;
    FMOD.Studio.EventInstance teslaImpact;

    FMOD.Studio.EventInstance bombTrail;
    FMOD.Studio.EventInstance bombImpact;

    FMOD.Studio.EventInstance fireTrail;
    FMOD.Studio.EventInstance fireImpact;

    FMOD.Studio.EventInstance rocketTrail;
    FMOD.Studio.EventInstance rocketImpact;

    FMOD.Studio.EventInstance axeImpact;
    FMOD.Studio.EventInstance spearImpact;


    private void Awake()
    {
        m_arrowMovement = GetComponent<ArrowMovement>();


        // Only the case that matches arrowType creates instances, so each object holds at most two
        // created instances and the other fields keep their default value.
        switch (arrowType)
        {
            case ArrowType.Bomb:
                bombTrail = RuntimeManager.CreateInstance("event:/Bears/Bomb/Bomb Fuse");
                // Bomb impact uses the same explosion event path as Rocket impact, but as its own
                // separate instance.
                bombImpact = RuntimeManager.CreateInstance("event:/Power Ups/Rocket_Explosion");

                m_arrowMovement.onShot.AddListener(PlayBombTrail);
                m_arrowMovement.onHit.AddListener(PlayBombImpact);
                break;

            case ArrowType.Spear:
                spearImpact = RuntimeManager.CreateInstance("event:/Bears/Spear/Spear Impact");

                m_arrowMovement.onHit.AddListener(PlaySpearImpact);
                break;

            case ArrowType.Axe:
                axeImpact = RuntimeManager.CreateInstance("event:/Bears/Axe/Axe Impact");

                m_arrowMovement.onHit.AddListener(PlayAxeImpact);
                break;

            case ArrowType.Rocket:
                rocketTrail = RuntimeManager.CreateInstance("event:/Power Ups/Rocket_Thruster");
                rocketImpact = RuntimeManager.CreateInstance("event:/Power Ups/Rocket_Explosion");


                m_arrowMovement.onShot.AddListener(PlayRocketTrail);
                m_arrowMovement.onHit.AddListener(PlayRocketImpact);
                break;

            case ArrowType.Tesla:
                teslaTrail = RuntimeManager.CreateInstance("event:/Power Ups/Tesla Electric Trail");
                teslaImpact = RuntimeManager.CreateInstance("event:/Environment/Boulder Impact - Medium");

                m_arrowMovement.onShot.AddListener(PlayTeslaTrail);
                m_arrowMovement.onHit.AddListener(PlayTeslaImpact);
                break;

            case ArrowType.Fire:
                fireTrail = RuntimeManager.CreateInstance("event:/Power Ups/Fire_Generic_Loopable");
                fireImpact = RuntimeManager.CreateInstance("event:/Bow and Arrow/Arrow Impact/Regular");

                m_arrowMovement.onShot.AddListener(PlayFireTrail);
                m_arrowMovement.onHit.AddListener(PlayFireImpact);
                break;


            // Tank, Scatter, Arrow, Grunt and BearTrap land here: no instance is created and no
            // listener is added, so this component is silent for them.
            default:
                break;
        }
    }

    #region Bow and Arrow
    void PlaySpearImpact()
    {
        spearImpact.start();
    }

    void PlayAxeImpact()
    {
        axeImpact.start();
    }
    #endregion

    #region Places That Can Explode
    void PlayBombTrail()
    {
        bombTrail.start();
        // hasFired is never reset, so after the first shot every later hit also stops the trail.
        hasFired = true;
        
    }

    /// <summary>
    /// Because of the hasFired guard, a hit that arrives before any shot skips the stop call and
    /// only plays the explosion; the Tesla, Fire and Rocket handlers follow the same pattern.
    /// </summary>
    void PlayBombImpact()
    {
        if (hasFired)
        {
            // IMMEDIATE ends the fuse loop without a fade-out, so the loop has stopped before the
            // explosion starts.
            bombTrail.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        bombImpact.start();
    }
    #endregion

    #region Places That Can Electrocute
    void PlayTeslaTrail()
    {
        teslaTrail.start();
        hasFired = true;
    }

    void PlayTeslaImpact()
    {
        if (hasFired)
        {
            teslaTrail.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        teslaImpact.start();       
    }
    #endregion

    #region Places That Can Burn
    void PlayFireTrail()
    {
        fireTrail.start();
        hasFired = true;
    }

    void PlayFireImpact()
    {
        if (hasFired)
        {
            fireTrail.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        fireImpact.start();
    }
    #endregion

    #region Rocket Places
    void PlayRocketTrail()
    {
        rocketTrail.start();
        hasFired = true;
    }

    void PlayRocketImpact()
    {
        if (hasFired)
        {
            rocketTrail.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
        rocketImpact.start();
    }
    #endregion

    void OnDisable()
    {
        // Stops the trail for the four looping types whenever the object is disabled, without
        // checking hasFired, so a loop started in flight ends even when no hit came.
        switch (arrowType)
        {
            case ArrowType.Bomb:

                bombTrail.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                break;

            case ArrowType.Rocket:

                rocketTrail.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                break;

            case ArrowType.Tesla:

                teslaTrail.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                break;

            case ArrowType.Fire:

                fireTrail.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                break;

            default:

                break;
        }
    }

    void OnDestroy()
    {
        

        // Each field is checked and released in turn; only the ones Awake created for this
        // arrowType hold created instances.
        if (teslaTrail != null)
        {
            teslaTrail.release();
        }

        if (teslaImpact != null)
        {
            teslaImpact.release();
        }

        if (bombTrail != null)
        {
            bombTrail.release();
        }

        if (bombImpact != null)
        {
            bombImpact.release();
        }

        if (fireTrail != null)
        {
            fireTrail.release();
        }

        if (fireImpact != null)
        {
            fireImpact.release();
        }

        if (rocketTrail != null)
        {
            rocketTrail.release();
        }

        if (rocketImpact != null)
        {
            rocketImpact.release();
        }

        if (axeImpact != null)
        {
            axeImpact.release();
        }

        if (spearImpact != null)
        {
            spearImpact.release();
        }
    }

}
