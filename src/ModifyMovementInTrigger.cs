/*
 * A trigger volume that temporarily overrides a player's CharMovement tuning values. On entry it
 * saves the current values in a MovementProfile and pushes the configured changes. On exit it
 * pushes the saved values back. Values are kept in a dictionary keyed by name.
 * PushSettingsToTarget writes only the keys that are present, so a partial list leaves the other
 * values alone.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerMovementSettings {
    public Dictionary<string, float> settings;

    public PlayerMovementSettings() {
        settings = new Dictionary<string, float>();
    }

    public void AddValueChange(TargetValueChange targetValueChange) {
        // Dictionary.Add throws on a duplicate key, so ValuesToChange must not repeat a
        // targetValue.
        settings.Add(targetValueChange.targetValue, targetValueChange.newValue);
    }

    public void MassSettingsSet(TargetValueChange[] valueArray) {
        for (int i = 0; i < valueArray.Length; i++) {
            AddValueChange(valueArray[i]);
        }
    }
}

public class MovementProfile {
    public CharMovement target;
    public PlayerMovementSettings settings;

    /// <summary>
    /// Builds a fresh settings object, then records every value PushSettingsToTarget can write
    /// back.
    /// </summary>
    public void AdaptSettingsFromTarget() {
        settings = new PlayerMovementSettings();
        if (settings.settings.ContainsKey("Movement Speed")) {
            DashManager dashManager = target.GetComponent<DashManager>();
            // With a DashManager present, its normalSpeed is saved rather than movementSpeed.
            if (dashManager) {
                settings.settings["Movement Speed"] = dashManager.normalSpeed;
            } else {
                settings.settings["Movement Speed"] = target.movementSpeed;
            }
        } else {
            DashManager dashManager = target.GetComponent<DashManager>();
            if (dashManager) {
                settings.settings.Add("Movement Speed", dashManager.normalSpeed);
            } else {
                settings.settings.Add("Movement Speed", target.movementSpeed);
            }
        }
        if (settings.settings.ContainsKey("Turning Speed")) {
            settings.settings["Turning Speed"] = target.turningSpeed;
        } else {
            settings.settings.Add("Turning Speed", target.turningSpeed);
        }
        if (settings.settings.ContainsKey("Aiming Speed Modifier")) {
            settings.settings["Aiming Speed Modifier"] = target.aimingSpeedMultiplier;
        } else {
            settings.settings.Add("Aiming Speed Modifier", target.aimingSpeedMultiplier);
        }
        if (settings.settings.ContainsKey("Acceleration")) {
            settings.settings["Acceleration"] = target.acceleration;
        } else {
            settings.settings.Add("Acceleration", target.acceleration);
        }
        if (settings.settings.ContainsKey("Deceleration")) {
            settings.settings["Deceleration"] = target.deceleration;
        } else {
            settings.settings.Add("Deceleration", target.deceleration);
        }
        if (settings.settings.ContainsKey("Jump Height")) {
            settings.settings["Jump Height"] = target.jumpHeight;
        } else {
            settings.settings.Add("Jump Height", target.jumpHeight);
        }
        if (settings.settings.ContainsKey("Jump Time")) {
            settings.settings["Jump Time"] = target.jumpTime;
        } else {
            settings.settings.Add("Jump Time", target.jumpTime);
        }
        if (settings.settings.ContainsKey("Fall Speed Modifier")) {
            settings.settings["Fall Speed Modifier"] = target.fallSpeedModifier;
        } else {
            settings.settings.Add("Fall Speed Modifier", target.fallSpeedModifier);
        }
    }

    /// <summary>
    /// Writes movement speed to the DashManager as well as to CharMovement, so the two stay equal.
    /// </summary>
    public static void PushSettingsToTarget(PlayerMovementSettings newSettings, CharMovement target) {
        if (newSettings.settings.ContainsKey("Movement Speed")) {
            target.movementSpeed = newSettings.settings["Movement Speed"];
            DashManager dashManager = target.GetComponent<DashManager>();
            if (dashManager) {
                dashManager.normalSpeed = newSettings.settings["Movement Speed"];
            }
        }
        if (newSettings.settings.ContainsKey("Turning Speed")) {
            target.turningSpeed = newSettings.settings["Turning Speed"];
        }
        if (newSettings.settings.ContainsKey("Aiming Speed Modifier")) {
            target.aimingSpeedMultiplier = newSettings.settings["Aiming Speed Modifier"];
        }
        if (newSettings.settings.ContainsKey("Acceleration")) {
            target.acceleration = newSettings.settings["Acceleration"];
        }
        if (newSettings.settings.ContainsKey("Deceleration")) {
            target.deceleration = newSettings.settings["Deceleration"];
        }
        if (newSettings.settings.ContainsKey("Jump Height")) {
            target.jumpHeight = newSettings.settings["Jump Height"];
        }
        if (newSettings.settings.ContainsKey("Jump Time")) {
            target.jumpTime = newSettings.settings["Jump Time"];
        }
        if (newSettings.settings.ContainsKey("Fall Speed Modifier")) {
            target.fallSpeedModifier = newSettings.settings["Fall Speed Modifier"];
        }
    }
}

public class ModifyMovementInTrigger : MonoBehaviour {
    [HideInInspector]
    public List<MovementProfile> playersAffected;
    public PlayerMovementSettings targetSettings;
    public TargetValueChange[] ValuesToChange;

    private void Awake() {
        playersAffected = new List<MovementProfile>();
    }

    private void OnTriggerEnter(Collider target) {
        if (target.tag == "Player") {
            CharMovement charMovement = target.GetComponent<CharMovement>();
            // A player who is dashing on entry is neither saved nor changed, so their exit finds
            // no profile.
            if (charMovement && !charMovement.dashing) {
                MovementProfile profile = new MovementProfile();
                profile.target = charMovement;
                profile.AdaptSettingsFromTarget();
                playersAffected.Add(profile);
                PlayerMovementSettings newSettings = new PlayerMovementSettings();
                newSettings.MassSettingsSet(ValuesToChange);
                MovementProfile.PushSettingsToTarget(newSettings, charMovement);
            }
        }
    }

    private void OnTriggerExit(Collider target) {
        if (target.tag == "Player") {
            CharMovement charMovement = target.GetComponent<CharMovement>();
            if (charMovement && playersAffected.Count > 0) {
                // Walking backwards lets RemoveAt work without skipping entries. Every profile for
                // this character is restored and removed.
                for (int i = playersAffected.Count - 1; i >= 0; i--) {
                    if (playersAffected[i].target == charMovement) {
                        MovementProfile.PushSettingsToTarget(playersAffected[i].settings, charMovement);
                        playersAffected.RemoveAt(i);
                        // Caps the current speed at the restored value. For example, with a
                        // restored movementSpeed of 5, a currentSpeed of 8 becomes 5.
                        charMovement.currentSpeed = Mathf.Clamp(charMovement.currentSpeed, 0, charMovement.movementSpeed);
                    }
                }
            }
        }
    }
}
