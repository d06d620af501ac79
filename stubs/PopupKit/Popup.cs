// Stand-in for the popup UI kit's Popup and ColorSwapper components.
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    // Closing a popup deactivates its object.
    public void Close()
    {
        gameObject.SetActive(false);
    }
}

public class ColorSwapper : MonoBehaviour
{
    public bool m_swapped;
    public Color normalColor = Color.white;
    public Color swappedColor = Color.grey;

    // Flips the state and paints the object's Image with the colour that goes with it.
    public void SwapColor()
    {
        m_swapped = !m_swapped;
        GetComponent<Image>().color = m_swapped ? swappedColor : normalColor;
    }
}
