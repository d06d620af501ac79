/*
 * Shows the two jump power-up buttons only when their stored counts are positive, labels each with
 * its count, and toggles which one is selected, keeping the choice in the Jump1st and Jump2nd
 * PlayerPrefs flags; clicking an unselected button selects it and clears the other.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpSelector : MonoBehaviour
{
    /// <summary>
    /// Each needs an Image on itself and a TextMeshProUGUI on its second child (index 1), which
    /// shows the count.
    /// </summary>
    public GameObject firstPowerUp, secondPowerUp;
    private Color redColor, alphaColor;
    // Start is called before the first frame update
    void Start()
    {
        CheckPowerUpCounts();

        // Highlight for the selected button; alphaColor is fully transparent black and hides the
        // highlight.
        redColor = new Color32(0x27, 0x6A, 0x0D,0xFF);
        alphaColor = Color.black;
        alphaColor.a = 0;
    }

    public void CheckPowerUpCounts()
    {
        // A missing key reads as 0, so a button stays hidden until a positive count is stored;
        // e.g. Jump1stCount 0 hides it, 2 shows it.
        firstPowerUp.SetActive(PlayerPrefs.GetInt("Jump1stCount") > 0); 
        secondPowerUp.SetActive(PlayerPrefs.GetInt("Jump2ndCount") > 0);

        firstPowerUp.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetInt("Jump1stCount").ToString();

        secondPowerUp.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetInt("Jump2ndCount").ToString();

    }

    public void onClickFirst() //파워업1 누겼을시 
    {
        // If this one is not selected, highlight it, drop the other's highlight and clear the
        // other's flag; otherwise deselect only this one.
        if(PlayerPrefs.GetInt("Jump1st") == 0)
        {
            firstPowerUp.GetComponent<Image>().color = redColor;
            secondPowerUp.GetComponent<Image>().color = alphaColor;
            PlayerPrefs.SetInt("Jump1st", 1);
            PlayerPrefs.SetInt("Jump2nd", 0);
        }
        else
        {
            firstPowerUp.GetComponent<Image>().color = alphaColor;
            PlayerPrefs.SetInt("Jump1st", 0);
        }
    }

    public void onClickSecond() //파워업2 누겼을시 
    {
        if (PlayerPrefs.GetInt("Jump2nd") == 0)
        {
            secondPowerUp.GetComponent<Image>().color = redColor;
            firstPowerUp.GetComponent<Image>().color = alphaColor;
            PlayerPrefs.SetInt("Jump2nd", 1);
            PlayerPrefs.SetInt("Jump1st", 0);
        }
        else
        {
            secondPowerUp.GetComponent<Image>().color = alphaColor;
            PlayerPrefs.SetInt("Jump2nd", 0);
        }
    }
}
