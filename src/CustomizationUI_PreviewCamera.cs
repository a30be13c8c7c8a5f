/*
 * Moves the camera to frame the preview positions of the slots that hold a player, backing off
 * further for each extra player and easing there over moveTime seconds.
 */
using UnityEngine;
using System.Collections;

public class CustomizationUI_PreviewCamera : MonoBehaviour
{
    public Transform[] characterPreviewPositions;
    public float minFocusDistance = 5;
    public float additonalDistancePerPlayer = 2;
    public float focusHeight = 2;
    public float moveTime = 0.5f;

    public void AdjustCamera()
    {
        Vector3 pos = Vector3.zero;

        int numPlayers = 0;
        // Preview positions pair with player slots by index and are averaged over the occupied
        // ones; with no players the target stays at the world origin.
        for (int i = 0; i < characterPreviewPositions.Length; i++)
        {
            if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink != null)
            {
                numPlayers++;
                pos += characterPreviewPositions[i].position;
            }
        }

        if (numPlayers > 0)
        {
            pos /= numPlayers;
        }

        Vector3 direction = characterPreviewPositions[(characterPreviewPositions.Length- 1)].position - characterPreviewPositions[0].position;
        direction.Normalize();
        // Crossing the row direction with up gives a level perpendicular, and the camera sits on
        // its opposite side. With three players and the defaults the distance is 5 + 2 × 2 = 9.
        direction = Vector3.Cross(direction, Vector3.up);

        float distanceToCharacters = minFocusDistance + (numPlayers - 1) * additonalDistancePerPlayer;
        StartCoroutine(MoveToPosition( pos - direction * distanceToCharacters + (Vector3.up * focusHeight), moveTime) );
    }

    private IEnumerator MoveToPosition(Vector3 position, float time)
    {
        float lerpPercentage = 0;
        Vector3 start = transform.position;

        while(lerpPercentage < 1)
        {
            // The last step can push the percentage past 1, but Vector3.Lerp clamps it, so the
            // camera ends exactly on the target.
            lerpPercentage += (1 / time) * Time.deltaTime;
            transform.position = Vector3.Lerp(start, position, lerpPercentage);
            yield return null;
        }
    }
}
