using UnityEngine;

public class HowToPlay : MonoBehaviour
{
    public GameManager gamemanager;

    // Update is called once per frame

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape on the help page runs the same path as its close button.
            gamemanager.HowToPlay2nd();
        }
    }
}
