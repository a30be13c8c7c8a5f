/*
 * Places map buttons on preset anchored slots and reapplies each button's stored slot index every
 * frame. When a MapSliderButton reports a selection through its static event,
 * UpdateButtonPositions finds that button. It then shifts every button's slot index by one shared
 * offset taken from that button's current slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSlider : MonoBehaviour
{
    float maxXDisplacement = 250f;
    float displacementIntervals;

    public List<RectTransform> mapButtons = new List<RectTransform>();
    public List<int> mapButtonPositionIndex = new List<int>();
    public List<Vector2> possibleMapButtonPositions = new List<Vector2>();

    void Start()
    {
        displacementIntervals = maxXDisplacement * 2;
        displacementIntervals = displacementIntervals / mapButtons.Count;

        MapSliderButton.mapSliderButtonSelected += UpdateButtonPositions; 
    }

    void Update()
    {

        for (int i = 0; i < mapButtons.Count; i++)
        {
            mapButtons[ i ].anchoredPosition = possibleMapButtonPositions[ mapButtonPositionIndex[ i ] ];
        }
    }

    public void UpdateButtonPositions ( RectTransform _selectedButton )
    {
        RectTransform buttonToChange = null;
        int previousPositionIndex = 0;
        int previousMapPositionIndex = 0;

        for (int i = 0; i < mapButtons.Count; i++)
        {
            if (mapButtons[ i ] == _selectedButton)
            {
                buttonToChange = mapButtons[ i ];
                previousMapPositionIndex = i;
                break;
            }
        }

        // With 3 buttons, a selected button in slot 2 gives an offset of 3-1-2 = 0 and nothing
        // moves. A selected button in slot 1 gives 1, so every index grows by one.
        previousPositionIndex = mapButtons.Count - 1 - mapButtonPositionIndex[ previousMapPositionIndex ];


        for (int i = 0; i < mapButtonPositionIndex.Count; i++ )
        {
            mapButtonPositionIndex[ i ] += previousPositionIndex;
        }
    }
}
