/*
 * Options popup that reads the SoundOn, Notifications and Vibration preferences into its controls
 * on start. toggleSound applies a sound change at once. clickOnSaveButton writes the slider and
 * both toggles back to PlayerPrefs, starts or stops the Player's sound, and closes the Popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;


public class OptionsMenu : MonoBehaviour
{
    public GameObject soundText;
        
    public Slider slider;
    public GameObject handle;

    public Toggle msgToggle, vibrationToggle;
    ColorSwapper cs;

    
    void Start()
    {
        cs = handle.GetComponent<ColorSwapper>();
        soundToggle();
        toggleOthers();
    }

    
    public void toggleSound()
    {
        if (PlayerPrefs.GetInt("SoundOn") == 1)
        {
            PlayerPrefs.SetInt("SoundOn", 0);
            soundText.GetComponent<TextMeshProUGUI>().text = "OFF";

            GameObject.Find("Player").GetComponent<Player>().StopSound();
        }
        else
        {
            PlayerPrefs.SetInt("SoundOn", 1);
            soundText.GetComponent<TextMeshProUGUI>().text = "ON";
            
            GameObject.Find("Player").GetComponent<Player>().PlaySound();
        }  
    }

    void soundToggle()
    {
        if (PlayerPrefs.GetInt("SoundOn") == 1)
        {
            slider.value = 1;
            cs.m_swapped = false;
        }
        else
        {
            slider.value = 0;
            cs.m_swapped = true;
        }

        cs.SwapColor();
    }

    void toggleOthers()
    {
        // Any nonzero stored value shows the toggle as on.
        msgToggle.isOn      = !(PlayerPrefs.GetInt("Notifications") == 0);
        vibrationToggle.isOn  = !(PlayerPrefs.GetInt("Vibration") == 0);

    }

    public void clickOnSaveButton()
    {
        // The cast truncates, so only a slider value of exactly 1 or more stores sound as on: a
        // value of 0.5 becomes 0.
        PlayerPrefs.SetInt("SoundOn", (int)slider.value);        

        if (PlayerPrefs.GetInt("SoundOn") == 1)
            GameObject.Find("Player").GetComponent<Player>().PlaySound();
        
        else 
            GameObject.Find("Player").GetComponent<Player>().StopSound();

        // Convert.ToInt32 turns true into 1 and false into 0, the values NotificationSystem
        // checks.
        PlayerPrefs.SetInt("Notifications", Convert.ToInt32(msgToggle.isOn));
        PlayerPrefs.SetInt("Vibration", Convert.ToInt32(vibrationToggle.isOn));

        GetComponent<Popup>().Close();
    }
    
   
   


}
