/*
 * Keeps the running score and gold in PlayerPrefs and shows them in TextMeshPro labels. addScore
 * adds to the in-memory score, stores it as CurrentScore and raises BestScore when it is passed.
 * addGold adds to both the total Gold and RoundGold. The jump counter shows a count-up, then
 * passes its total to addScore and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ScoreManager : MonoBehaviour {

	//Scripting vars
	public TextMeshProUGUI currentScoreText;
	public TextMeshProUGUI bestScoreText;

	public TextMeshProUGUI bestText;
	public TextMeshProUGUI upwardBestText;

	public TextMeshProUGUI coinText;

	public TextMeshProUGUI jumpScore;

    private int currentscore;
    
	// Use this for initialization
	void Start () {
		bestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString();
		upwardBestText.text = PlayerPrefs.GetInt("BestScore").ToString();

		// Only the stored CurrentScore is reset here; the currentscore field already starts at 0,
		// so both match at round start.
		PlayerPrefs.SetInt("CurrentScore", 0);
	}

	public void hsUpdater() {
		bestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString();
		upwardBestText.text = PlayerPrefs.GetInt("BestScore").ToString();
	}

	public void addScore (int score) {
        //increase current score
        currentscore = currentscore + score;
        PlayerPrefs.SetInt("CurrentScore", currentscore);

        currentScoreText.text = currentscore.ToString();

		//IF CURRENT IS BIGGER THEN BEST SCORE UPDATE BEST SCORE
		if(PlayerPrefs.GetInt("BestScore") < currentscore) {
			// BestScore only ever rises, and HighScoreBeated is set to 1 with nothing in this
			// class clearing it.
			PlayerPrefs.SetInt("BestScore", currentscore);
			bestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString();
			PlayerPrefs.SetInt("HighScoreBeated", 1);
		}
	}

	//updating the coins
	public void addGold(int gold) {
        PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + gold);
        // RoundGold grows by the same amount as Gold, so it holds only the gold added since
        // RoundGold was last reset.
        PlayerPrefs.SetInt("RoundGold", PlayerPrefs.GetInt("RoundGold") + (gold));
        updateCoin();
	}
	//updatng the text
	public void updateCoin() {
		coinText.text = PlayerPrefs.GetInt("Gold").ToString();
	}

	public void JumpScoreUpdater(int score) {
		jumpScore.gameObject.SetActive(true);
		StartCoroutine(JumpScoreEnum(score));
    }
	//DISABLE THE JUMP SCORE
	public void JumpScoreUpdaterDisable(){
		if(jumpScore.gameObject.activeSelf){
			jumpScore.text ="+"+"0";
			jumpScore.gameObject.SetActive(false);
            PlayerPrefs.SetInt("JumpAway", 0);
        }
	}
	
	//ENUMATOR FOR INCREASING THE JUMP SCORE
	IEnumerator JumpScoreEnum(float score) {
		// The count-up steps by 3 and waits 2.45/(score/3) seconds per step; for 9 it shows +0,
		// +3, +6 and +9 about 0.82 s apart. For 10 it stops at +9, and the next line then sets the
		// exact +10.
		for (int i = 0; i <= score; i += 3){
				jumpScore.text ="+"+i;
				yield return new WaitForSeconds(2.45f /(score/3));
		}
		jumpScore.text ="+"+score;
		jumpScore.gameObject.GetComponent<Animator>().SetTrigger("last");
        yield return new WaitForSeconds(1f);
	 	PlayerPrefs.SetInt("JumpAway", 0);
        addScore((int)score);
		jumpScore.text ="+"+"0";
		jumpScore.gameObject.SetActive(false);
	}
}
