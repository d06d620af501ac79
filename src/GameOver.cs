/*
 * Marks the game-over screen as open, which blocks GameManager's Escape-quit, and routes Escape to
 * Restart instead.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
    public GameManager gamemanager;

    private void Start()
    {
        PlayerPrefs.SetInt("GameOverSet", 1);
    }




    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            gamemanager.Restart();
        }
    }
}
