/*
 * Provides game-feel effects through a static instance that gameplay code calls: slow motion on
 * the Chronos clock named "Players", a chromatic-aberration punch on the camera's vignette effect,
 * and camera shake, with Playerkilled combining the last two. iTween drives the tweens and calls
 * back into VignetteTweenUpdate and ResetCamera by method name, so those methods must keep their
 * names. CameraZoomAndSlow sets roundFinished, and from then on slow motion, shakes and camera
 * resets are ignored. The camera and its resting position are refreshed whenever the active scene
 * changes.
 */
using Chronos;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public class JuiceEffects : ChronosEffectedBehaviour {
  public static JuiceEffects instance;

  /// <summary>
  /// Static, so the setting outlives any one instance and applies to whichever instance is current;
  /// only CameraShake reads it.
  /// </summary>
  private static bool screenShakeEnabled = true;

  public GameObject sceneCamera;
  private VignetteAndChromaticAberration vignetteScript;

  private float timeChangeDuration;
  private float targetTimeChangeDuration;

  private float vignetteChangeDuration;
  private float targetvignetteChangeDuration;

  private Vector3 lastPreShakePosition;

  private Clock rootClock;

  private bool roundFinished;

  /// <summary>
  /// Timeline time of the previous shake; CameraShake scales down shakes that come sooner than
  /// minTimeBetweenFullShakeEvents after it.
  /// </summary>
  private float timeOfLastShakeEvent;
  float minTimeBetweenFullShakeEvents = 3f;

  public static void SetScreenShakeEnabled(bool state) {
    screenShakeEnabled = state;
  }
  public static bool IsScreenShakeEnabled() {
    return screenShakeEnabled;
  }

  void Awake() {
    instance = this;
    if (sceneCamera == null) {
      sceneCamera = Camera.main.gameObject;
    }
    vignetteScript = sceneCamera.GetComponent<VignetteAndChromaticAberration>();
    //because mirror is split screen, this should be refreshed when a new scene is loaded.
    SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
    SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
  }

  /// <summary>
  /// The stored position becomes the rest point that shakes return the camera to, and zeroing the
  /// last-shake time makes the spacing of the next shake count from timeline time zero.
  /// </summary>
  void SceneManager_activeSceneChanged(Scene arg0, Scene arg1) {
    sceneCamera = Camera.main.gameObject;
    lastPreShakePosition = sceneCamera.transform.position;
    timeOfLastShakeEvent = 0;
  }

  void Start() {
    sceneCamera = Camera.main.gameObject;
    lastPreShakePosition = sceneCamera.transform.position;
    // Slow motion changes only this named clock's local time scale, not Time.timeScale.
    rootClock = Timekeeper.instance.Clock("Players");
    roundFinished = false;
    if (rootClock) {
      rootClock.localTimeScale = 1;
    }
  }

  public void SlowMo(float targetTimeScale, float duration) {
    if (rootClock && !roundFinished) {
      rootClock.localTimeScale = targetTimeScale;
      // With a Chronos timeline, ResetTimeScale is planned on it after duration; without one, a
      // plain Invoke is used instead.
      if (timeline) {
        timeline.Plan(duration,ResetTimeScale);
      }
      else {
        Invoke("ResetTimeScale", duration * targetTimeScale);
      }
    }
  }

  //reset time scale 
  public void ResetTimeScale() {
    if (rootClock) {
      rootClock.localTimeScale = 1;
    }
  }

  //vignette camera effect 'punch'
  public void ChromaticAberationPunch(float amount, float duration) {
    // Tweens from amount down to 0 over duration and passes each step to VignetteTweenUpdate;
    // resetting the elapsed counter lets that callback force the effect to 0 once duration has
    // passed.
    iTween.ValueTo(gameObject, iTween.Hash("from", amount, "to", 0, "time", duration,
      "onupdatetarget", gameObject, "onupdate", "VignetteTweenUpdate", "easetype", iTween.EaseType.easeInBounce));
    targetvignetteChangeDuration = duration;
    vignetteChangeDuration = 0;
  }

  public void VignetteTweenUpdate(float value) {
    if (vignetteScript) {
      // Dividing by Time.timeScale turns the scaled frame delta into real seconds, e.g. 0.002 at a
      // time scale of 0.1 counts as 0.02.
      vignetteChangeDuration += Time.deltaTime / Time.timeScale;
      if (vignetteChangeDuration < targetvignetteChangeDuration) {
        vignetteScript.chromaticAberration = value;
      }
      else {
        vignetteScript.chromaticAberration = 0;
      }
    }
  }

  //camera shake
  public void CameraShake(float intensity, float time) {
    if (screenShakeEnabled && !roundFinished) {
      iTween.Stop(sceneCamera);
      float timeSinceLastShake = timeline.time - timeOfLastShakeEvent;
      float intesityModifier = 1f;
      // For example, a shake 1.5 s after the previous one gets 1.5 / 3 = 0.5 of its intensity, and
      // one 3 s or more later gets full strength.
      if (timeSinceLastShake < minTimeBetweenFullShakeEvents) {
        intesityModifier = timeSinceLastShake / minTimeBetweenFullShakeEvents; // if we have less that X seconds between shake events, reduce the intensity;
      }
      if (vignetteScript) {
        vignetteScript.chromaticAberration = 0;
      }
      // Stopping the running tween and snapping back to the rest position first keeps an
      // interrupted shake from leaving the camera offset.
      sceneCamera.transform.position = lastPreShakePosition;
      iTween.ShakePosition(sceneCamera, iTween.Hash("amount", (Vector3.one * intensity * intesityModifier), "time", time, "oncomplete", "ResetCamera", "oncompletetarget", gameObject));
      timeOfLastShakeEvent = timeline.time;
    }
  }

  public void ResetCamera() {
    if (!roundFinished) {
      sceneCamera.transform.position = lastPreShakePosition;
    }
  }

  public void CameraZoomAndSlow(Vector3 focusPosition) {
    // Set before the map check, so later shakes, slow motion and camera resets are blocked even
    // when no zoom happens.
    roundFinished = true;
    if (GameFlow.animator.GetBool("isMap")) {
      iTween.Stop(sceneCamera);

      Vector3 deltaPos = focusPosition - sceneCamera.transform.position; // this will put the top down camera (looking at a 24 unit wide capsule) looking down at the center of the sphere.
      // Keeps only the parts of the offset along the camera's right and up axes, so the camera
      // slides sideways over the focus point without changing its distance along its view
      // direction.
      Vector3 targetCameraPosition = sceneCamera.transform.right * Vector3.Dot(sceneCamera.transform.right, deltaPos) + sceneCamera.transform.up * Vector3.Dot(sceneCamera.transform.up, deltaPos);
      targetCameraPosition = sceneCamera.transform.position + targetCameraPosition;

      PositionBounds bounding = sceneCamera.GetComponent<PositionBounds>();
      if (bounding) {
        targetCameraPosition = bounding.EnforceOnVector(targetCameraPosition);
      }

      iTween.MoveTo(sceneCamera, iTween.Hash("position", targetCameraPosition, "time", 0.5f,
        "easetype", iTween.EaseType.easeOutElastic, "oncomplete", "OnGrounded", "oncompletetarget", gameObject));
      // The orthographic zoom is applied at once, while the position eases in over 0.5 s.
      sceneCamera.GetComponent<Camera>().orthographicSize = 7;
      
      if (rootClock) {
        rootClock.localTimeScale = .1f;
      }
    }
  }

  // ------------------------- Interface ------------------------- // 
  public void Playerkilled(float intesityModifier) {
    // Both effects scale with the modifier, e.g. 0.5 gives a shake amount of 1 and an aberration
    // punch starting at 10, each lasting 0.2 s.
    CameraShake(2 * intesityModifier, .2f);
    ChromaticAberationPunch(20 * intesityModifier, .2f);
  }

  /// <summary>
  /// Restores normal speed on the Players clock so slow motion does not outlive this component.
  /// </summary>
  void OnDisable() {
    if (rootClock) {
      rootClock.localTimeScale = 1;
    }
  }
}
