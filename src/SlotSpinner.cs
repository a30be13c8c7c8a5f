/*
 * Animates a horizontal reel of UI images and picks a power-up from it. Spin starts the SpinUpdate
 * coroutine and an FMOD event; each frame the container edges are recomputed and every slot moves
 * right by a speed shaped by the speedDither curve. A slot whose left edge passes the container's
 * right edge is moved just left of the leftmost slot and given a new weighted-random power-up, so
 * the reel scrolls endlessly. After timeToSpinFor seconds, the slot whose left edge sits left of
 * and nearest to the container's center is passed to finishedSpinCallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotSpinner : MonoBehaviour
{
    /// <summary>
    /// chanceOfLandingOnOption is a share out of 100; SetRandomPowerUp accumulates the shares in
    /// array order.
    /// </summary>
    [System.Serializable] public struct SlotSpinnerPowerUpType
    {
        public Sprite sprite;
        public PowerPebblePowerUp powerUpType;
        public float chanceOfLandingOnOption;
    }

    [System.Serializable] public class SlotSpinnerImageSlot
    {
        public Image image;
        private PowerPebblePowerUp powerPebblePowerUpType;

        public float GetEdgeLeftX()
        {
            // World-space left edge: the image's center minus half its size after TransformVector
            // applies the hierarchy's scale, which assumes a centered pivot.
            return image.transform.position.x - image.rectTransform.TransformVector(image.rectTransform.rect.size).x / 2;
        }

        public float GetImageWidth()
        {
            return image.rectTransform.rect.width * image.rectTransform.localScale.x;
        }

        public void SetPowerUpType(Sprite sprite, PowerPebblePowerUp newPowerUpType)
        {
            image.sprite = sprite;
            powerPebblePowerUpType = newPowerUpType;
        }

        public PowerPebblePowerUp GetPowerUpType()
        {
            return powerPebblePowerUpType;
        }
    }

    private const int FillFromRight = 1;
    private const int FillFromLeft = 0;
    public float timeToSpinFor = 3f;
    public float minMaxSpeed = 1000;
    public float maxMaxSpeed = 1000;

    public AnimationCurve speedDither;

    /// <summary>
    /// Handle to an audio event instance, anything we want about the events is wrapped up in this instance
    /// </summary>
    FMOD.Studio.EventInstance slotSpinner;

    public SlotSpinnerImageSlot[] slotSpinnerImageSlots;
    public SlotSpinnerPowerUpType[] slotSpinnerPowerUpTypes;
    public Image slotContainerImage;

    private float edgeXLeft;
    private float edgeXRight;
    public float edgePadding = 10f;

    public delegate void FinishedSpin(PowerPebblePowerUp selectedPowerUp);
    public FinishedSpin finishedSpinCallback;

    /// <summary>
    /// Start spinning and play the spin sound
    /// </summary>
    public void Spin()
    {
        StartCoroutine(SpinUpdate());
        slotSpinner = FMODUnity.RuntimeManager.CreateInstance("event:/Environment/Slot Spinner");
        slotSpinner.start();
    }

    /// <summary>
    /// Spin the wheel
    /// </summary>
    private System.Collections.IEnumerator SpinUpdate()
    {
        var percentage = 0.0f;
        // Peak speed is picked once per spin, uniformly between minMaxSpeed and maxMaxSpeed.
        var maxSpeed = Random.Range(minMaxSpeed, maxMaxSpeed);
        while (percentage < 1.0f)
        {
            // Progress runs from 0 to 1 over timeToSpinFor seconds: with 3 seconds at 60 frames
            // per second each frame adds 1/180.
            percentage += (1.0f / timeToSpinFor) * Time.deltaTime;
            GetEdgeVariables();
            // The curve value at the current progress scales the peak speed, giving the distance
            // moved right this frame.
            SetImagePositions(speedDither.Evaluate(percentage) * maxSpeed * Time.deltaTime);
            yield return null;
        }

        if (finishedSpinCallback != null)
        {
            finishedSpinCallback(slotSpinnerImageSlots[ReturnSelectedIndex()].GetPowerUpType());
        }
    }

    /// <summary>
    /// Only slots whose left edge is left of the container's center count; the nearest one wins,
    /// and 0 is returned if none qualify.
    /// </summary>
    public int ReturnSelectedIndex()
    {
        var index = 0;
        var closestToCenter = 10000f;
        for (int i = 0; i < slotSpinnerImageSlots.Length; i++)
        {
            if (slotSpinnerImageSlots[i].GetEdgeLeftX() < slotContainerImage.transform.position.x)
            {
                if (Mathf.Abs(slotContainerImage.transform.position.x - slotSpinnerImageSlots[i].GetEdgeLeftX()) < closestToCenter)
                {
                    closestToCenter = Mathf.Abs(slotContainerImage.transform.position.x - slotSpinnerImageSlots[i].GetEdgeLeftX());
                    index = i;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Set image positions and reorganize them creating an infinite scrolling effect
    /// </summary>
    private void SetImagePositions(float moveDelta)
    {
        // greatestX ends up holding the smallest left-edge x among the moved slots, the left end
        // of the reel.
        var greatestX = float.PositiveInfinity;
        for (int i = 0; i < slotSpinnerImageSlots.Length; i++)
        {
            slotSpinnerImageSlots[i].image.transform.position += Vector3.right * moveDelta;
            if (slotSpinnerImageSlots[i].GetEdgeLeftX() < greatestX) greatestX = slotSpinnerImageSlots[i].GetEdgeLeftX();
        }

        //Shift images around
        for (int i = 0; i < slotSpinnerImageSlots.Length; i++)
        {
            if (slotSpinnerImageSlots[i].GetEdgeLeftX() > edgeXRight)
            {
                // Centers the wrapped slot half its width left of the reel's left end, so its
                // right edge meets it; greatestX then moves to this slot so several wraps in one
                // frame line up.
                slotSpinnerImageSlots[i].image.transform.position = new Vector3(greatestX - slotSpinnerImageSlots[i].image.rectTransform.TransformVector(slotSpinnerImageSlots[i].image.rectTransform.rect.size).x / 2, slotSpinnerImageSlots[i].image.transform.position.y, slotSpinnerImageSlots[i].image.transform.position.z);
                greatestX = slotSpinnerImageSlots[i].GetEdgeLeftX();
                SetRandomPowerUp(slotSpinnerImageSlots[i]);
            }
        }
    }

    private void RandomizeAllImageSlots()
    {
        for (int i = 0; i < slotSpinnerImageSlots.Length; i++)
        {
            SetRandomPowerUp(slotSpinnerImageSlots[i]);
        }
    }

    /// <summary>
    /// Assign a random power up to the target slot, weighted by each option's chance of landing
    /// </summary>
    private void SetRandomPowerUp(SlotSpinnerImageSlot target)
    {
        // Integer roll from 0 to 99. Example: chances 50, 30 and 20 map rolls 0 to 49 to option 0,
        // 50 to 79 to option 1 and 80 to 99 to option 2. If the chances total under 100, high
        // rolls fall through and option 0 is used.
        var randomPoint = Random.Range(0, 100);
        var selectedNumber = 0;
        var totalCount = 0.0f;
        //Assign random slot
        for (int i = 0; i < slotSpinnerPowerUpTypes.Length; i++)
        {
            totalCount += slotSpinnerPowerUpTypes[i].chanceOfLandingOnOption;
            if (randomPoint < totalCount)
            {
                selectedNumber = i;
                break;
            }
        }

        target.SetPowerUpType(slotSpinnerPowerUpTypes[selectedNumber].sprite, slotSpinnerPowerUpTypes[selectedNumber].powerUpType);
    }

    private bool CanGetCurrencyBonus()
    {
        return true;
    }

    /// <summary>
    /// Randomize the order of the powerup types
    /// </summary>
    private void ShufflePowerUpTypes()
    {
        if (slotSpinnerPowerUpTypes != null && slotSpinnerPowerUpTypes.Length > 0)
        {
            for (int i = 0; i < slotSpinnerPowerUpTypes.Length; i++)
            {
                var temp = slotSpinnerPowerUpTypes[i];
                // Random.Range with integers excludes its maximum, so each position swaps with
                // itself or a later entry, giving each order equal odds.
                var randomIndex = Random.Range(i, slotSpinnerPowerUpTypes.Length);
                slotSpinnerPowerUpTypes[i] = slotSpinnerPowerUpTypes[randomIndex];
                slotSpinnerPowerUpTypes[randomIndex] = temp;
            }
        }
    }

    /// <summary>
    /// Check for the edge of the container to deinstate and reintstate images
    /// </summary>
    private void GetEdgeVariables()
    {
        if (slotContainerImage)
        {
            // edgePadding pulls both edges inward, so slots wrap slightly before reaching the
            // container's right edge.
            edgeXLeft = slotContainerImage.transform.position.x - slotContainerImage.rectTransform.TransformVector(slotContainerImage.rectTransform.rect.size).x / 2;
            edgeXLeft += edgePadding;
            edgeXRight = slotContainerImage.transform.position.x + slotContainerImage.rectTransform.TransformVector(slotContainerImage.rectTransform.rect.size).x / 2;
            edgeXRight -= edgePadding;
        }
        else
        {
            Debug.LogError("Slot Spinner is missing a slot container image");
        }
    }

    /// <summary>
    /// Relese the sound on destroy
    /// </summary>
    private void OnDestroy()
    {
        // Releases the FMOD event instance created in Spin when this object is destroyed.
        if (slotSpinner != null) slotSpinner.release();
    }
}
