/*
 * Sweeps the image's radial fill up to full and back down to empty. Each time it empties, it
 * advances to the next sprite, looping through the array.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AnimatedDial : MonoBehaviour
{
    private Image m_Image;
    public Sprite[] Sprites;
    private int spritesIdx;

    public float speed = 7f;

    void Awake()
    {
        m_Image = GetComponent<Image>();
        m_Image.sprite = Sprites[spritesIdx];
    }

    void Update()
    {
        if (m_Image.fillAmount < 1f && m_Image.fillClockwise == true)
        {
            m_Image.fillAmount = Mathf.MoveTowards(m_Image.fillAmount, 1f, speed * Time.deltaTime);

            //if image is filled
            if (m_Image.fillAmount == 1f)
                m_Image.fillClockwise = false;
        }

        // This runs in the same frame that the fill reaches 1, so draining starts at once with no
        // pause at full.
        if (m_Image.fillAmount > 0f && m_Image.fillClockwise == false)
        {
            m_Image.fillAmount = Mathf.MoveTowards(m_Image.fillAmount, 0f, speed * Time.deltaTime);

            //if image is empty
            if (m_Image.fillAmount == 0f)
            {
                spritesIdx++;
                // The index wraps by modulo: with 3 sprites, an index of 3 shows sprite 0 again.
                m_Image.sprite = Sprites[spritesIdx % Sprites.Length];
                m_Image.fillClockwise = true;
            }   
        }
    }
}
