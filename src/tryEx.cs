/*
 * Keeps Playable at 1 while this object is pressed, and 0 after release.
 */
using UnityEngine;

public class tryEx : MonoBehaviour
{
    public void OnMouseDown(){
        PlayerPrefs.SetInt("Playable", 1);
    }
    public void OnMouseUp(){
        PlayerPrefs.SetInt("Playable", 0);
    
    }
}
