using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SubmitHighScore : MonoBehaviour {
    
    private const string privateCode = "YOUR_LEADERBOARD_PRIVATE_CODE";
    private const string publicCode = "YOUR_LEADERBOARD_PUBLIC_CODE";
    private const string privateCodeForBan = "YOUR_BAN_LIST_PRIVATE_CODE";
    private const string publicCodeForBan = "YOUR_BAN_LIST_PUBLIC_CODE";
    private const string webUrl = "http://dreamlo.com/lb/";

    //This is the manager of the leaderBoard 
    //communicating with the server
    //see the leaderboardContorller for informations
    public GameObject bestScoreText;
    public LeaderboardController leaderBoard;
    public GameObject banPanel;

    void Awake() {
        //sets the name to null if its the first sesion of the game
        if (PlayerPrefs.GetInt("HighScoreSubmit") == 0) {
            // Before the first submission the saved name is cleared.
            PlayerPrefs.SetString("HighScoreName", null);
        }
    }
    //checks if the user is being banned currently
    IEnumerator checkForBan()  {
        // The response is expected as fields separated by '|', with a status code in the second
        // field. Responses without '|' are ignored; a non-numeric second field makes int.Parse
        // throw and ends the coroutine.
        WWW www = new WWW(webUrl + publicCodeForBan + "/pipe-get/" 
                                + WWW.EscapeURL(PlayerPrefs.GetString("HighScoreName")));
            yield return www;
            if (string.IsNullOrEmpty(www.text) || !www.text.Contains("|"))
            {
                yield break;
            }

            string[] entryInfoArray = www.text.Split(new char[] { '|' });
            int disableHighscore = int.Parse(entryInfoArray[1]);

            //if its -1 its a reverted hackers account
            //and just reset his bestScore in preferences to make him remove the changes
            if (disableHighscore == -1) 
            {
                // -1 resets the local best score and removes the leaderboard entry but keeps the
                // saved name.
                PlayerPrefs.SetInt("BestScore",0);
                bestScoreText.GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetInt("BestScore").ToString();
                // disableHighscore = -2 is a suspencted member that you delete his account
                DeleteHighScore(PlayerPrefs.GetString("HighScoreName"));
            }

            //account deleted
            else if (disableHighscore == -2)
            {
                // -2 removes the entry and forgets the name, so a new name must be registered
                // before submitting again.
                DeleteHighScore(PlayerPrefs.GetString("HighScoreName"));
                PlayerPrefs.SetInt("HighScoreSubmit", 0);
                PlayerPrefs.SetString("HighScoreName", string.Empty);
            }
            //userBanned
            else if (disableHighscore == -987)
            {
                // -987 only shows the ban panel.
                banPanel.SetActive(true);
            }
    }
    //called after game is over
    public void UpdateHighscore(){
        //send the user scores
        if(PlayerPrefs.GetInt("HighScoreSubmit") == 1 
                            && !string.IsNullOrEmpty(PlayerPrefs.GetString("HighScoreName"))){
            // Submits only when HighScoreSubmit is 1 and a name is saved. It sends the saved best
            // score, not the last round's.
            leaderBoard.UpdateHighScore(PlayerPrefs.GetString("HighScoreName"),
                            PlayerPrefs.GetInt("BestScore"));           
        }
    }

    //enum that sends the user data
    IEnumerator UploadHighscoreEnumartor(string username, int score) {
        //uploads the highscore to the server
        WWW www = new WWW(webUrl + privateCode + "/add/" + WWW.EscapeURL(username) + "/" + score);
        yield return www;
        
    }
    //method for deletion of the user
    public void DeleteHighScore(string username) {
        leaderBoard.HighScoreResetter(username);
    }
}
