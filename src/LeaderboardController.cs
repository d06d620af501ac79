/*
 * Keeps an online leaderboard in Firebase Realtime Database, with scores under "Users/<name>" and
 * submission times under "Username/<name>". Submitting a name runs onSubmitHighScore, then
 * CheckHighScoreName, then submitHighScore if the name is free, then UploadNewHighscore, and ends
 * in DownloadHighscores. The download fetches the top 20 scores, fills hsArray, and
 * FormatHighScore instantiates a row per entry, kept in lastItems so the next refresh can destroy
 * them. The PlayerPrefs keys HighScoreSubmit and HighScoreName record whether and under which name
 * this player registered, which decides between the name entry panel and the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using System.Threading.Tasks;
using UnityEngine.Networking;
using System;
using Firebase.Analytics;
using System.Linq;

public class LeaderboardController : MonoBehaviour
{	
	const string privateCode = "YOUR_DREAMLO_PRIVATE_CODE";
	const string publicCode = "YOUR_DREAMLO_PUBLIC_CODE";
	const string webUrl = "http://dreamlo.com/lb/";
	const string firebasebUrl = "https://YOUR-FIREBASE-PROJECT.firebaseio.com/";
	
	public Highscore[] highscoresList;

	public GameObject scorePrefab;
	public GameObject scrollView;
	public GameObject loadingText;
	public GameObject nameGenerator;
	public GameObject leaderBoard;
	public GameObject resetButton;


	/// <summary>
	/// Assigned only inside Instantiate, in the branch where the DbReferenceInstantiate preference
	/// is 0.
	/// </summary>
	DatabaseReference reference;
	DataSnapshot snapshot;
	bool usernameCheck;

	/// <summary>
	/// Replaced with an empty list by CheckHighScore, then appended to by AddHighScoreItems.
	/// DownloadHighscores does not clear it itself.
	/// </summary>
	List<Highscore> hsArray;
	/// <summary>
	/// Rows created by FormatHighScore, destroyed before each download and each restart of the
	/// leaderboard.
	/// </summary>
	List<GameObject> lastItems = new List<GameObject>();
	bool forOnce = true;
	

	void Awake()
	{
							
	}

	private void Update()
	{
		// Escape closes the leaderboard only while the LeaderBoardToggle preference is 1.
		if (PlayerPrefs.GetInt("LeaderBoardToggle") == 1 && Input.GetKeyDown(KeyCode.Escape))
		{
			gameObject.GetComponent<GameManager>().LeaderBoardToggle();
			
		}
	}

	/// <summary>
	/// Reports reachability by requesting a public page: the callback gets false if the request
	/// ends with an error and true otherwise, once, after the request finishes.
	/// </summary>
	IEnumerator checkInternetConnection(Action<bool> action)
	{
		WWW www = new WWW("https://google.com");
		yield return www;
		if (www.error != null)
		{
			action(false);
		}
		else
		{
			action(true);
		}
	}

	public void Instantiate()
	{

		// Once this preference is 1, later calls skip the setup and leave reference unchanged.
		if (PlayerPrefs.GetInt("DbReferenceInstantiate") == 0)
		{
			FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, firebasebUrl);

			reference = FirebaseDatabase.DefaultInstance.RootReference;

			PlayerPrefs.SetInt("DbReferenceInstantiate", 1);
		}
	}

	public void CheckHighScore()
	{		
		
		Instantiate();
		StartCoroutine(HideBanner());
		hsArray = new List<Highscore>();

		// A HighScoreSubmit value of 1 means a name is already registered, so the list and reset
		// button are shown. Any other value shows the name entry panel.
		if (PlayerPrefs.GetInt("HighScoreSubmit") == 1)
		{
			resetButton.SetActive(true);
			DownloadHighscores();
		}
		else
		{
			nameGenerator.SetActive(true);
			resetButton.SetActive(false);
		}
	}
	void OnDisable()
	{
		StopAllCoroutines();
	}
	public void resetUsername()
	{
		StartCoroutine(checkInternetConnection((isConnected) =>
		{
			// handle connection status here

			if (isConnected)
			{
				// Must run before HighScoreName is cleared below, because the stored name picks
				// the remote entry to delete.
				GameObject.Find("GameManager").GetComponent<SubmitHighScore>().DeleteHighScore(PlayerPrefs.GetString("HighScoreName"));

				PlayerPrefs.SetInt("HighScoreSubmit", 0);
				PlayerPrefs.SetString("HighScoreName", null);
				
				nameGenerator.transform.GetChild(1).GetComponent<TMP_InputField>().text = string.Empty;
				nameGenerator.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Enter Your Username!";
				nameGenerator.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.white;



				RestartLeaderboard();
			}
			else
			{
				loadingText.GetComponent<TextMeshProUGUI>().text = "Please check your internet connection. <sprite=0>";
			}
		}));
	}

	public void RestartLeaderboard()
	{
		StartCoroutine(RestartLeaderboardCoroutine());
	}

	IEnumerator RestartLeaderboardCoroutine()
	{
		// Does nothing while the leaderboard panel is hidden.
		if (leaderBoard.activeSelf)
		{
			PlayerPrefs.SetInt("PopupOpen", 1);

			for (var i = 0; i < lastItems.Count; i++)			
				Destroy(lastItems[i]);			

			leaderBoard.SetActive(false);
			leaderBoard.SetActive(true);

			CheckHighScore();

			PlayerPrefs.SetInt("PopupOpen", 0);

			yield return new WaitForSecondsRealtime(.01f);		
		}
			
	}

	IEnumerator HideBanner()
	{
		// WaitForSeconds uses scaled time, so the banner stays up longer while Time.timeScale is
		// below 1.
		yield return new WaitForSeconds(4);

		GameObject.Find("AdManager").GetComponent<AdManager>().hideBanner();
	}

	public void AddNewHighscore(string username, int score)
	{
		StartCoroutine(UploadNewHighscore(username, score));
	}

	IEnumerator UploadNewHighscore(string username,int score)
	{
		string date = System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
		
		reference.Child("Username").Child(username).SetValueAsync(date);
		reference.Child("Users").Child(username).SetValueAsync(score);

		yield return null;

		DownloadHighscores();
	}

	IEnumerator DeleteHighscore(string username)
	{
		if (!string.IsNullOrEmpty(username))
		{
			Instantiate();
			// Writing null to a Firebase node removes it, so both the timestamp and the score of
			// this name are deleted.
			reference.Child("Username").Child(username).SetValueAsync(null);
			reference.Child("Users").Child(username).SetValueAsync(null);

			yield return null;
		}
		else
			yield return null;
		
	}

	public void DownloadHighscores()
	{
		loadingText.SetActive(true);
		loadingText.GetComponent<TextMeshProUGUI>().text = "Loading...";

		for (var i = 0; i < lastItems.Count; i++)
			Destroy(lastItems[i]);

		// Started by name, so it is also one of the coroutines StopAllCoroutines in OnDisable
		// ends.
		StartCoroutine("DownloadHighscoresFromDatabase");
	}

	IEnumerator DownloadHighscoresFromDatabase()
	{		
		// OrderByValue with LimitToLast(20) returns the 20 highest scores but in ascending order,
		// which is why the children are re-sorted descending below. The continuation runs on the
		// captured synchronization context so the UI calls inside it run on Unity's main thread.
		reference.Child("Users").OrderByValue().LimitToLast(20).GetValueAsync().ContinueWith(
		task =>
		{
			if (task.IsFaulted)
			{
				// On failure the loading text stays visible and shows this message instead of
				// rows.
				loadingText.GetComponent<TextMeshProUGUI>().text = "An Error Occured. <br> We are trying to fix the problem. <br> <br> Please be patience. <sprite=0>";				
				// Handle the error...
				FirebaseAnalytics.LogEvent(task.Exception.ToString());
			}
			else if (task.IsCompleted)
			{
				// StartCoroutine runs AddHighScoreItems up to its first yield right away, so each
				// entry is already in hsArray when FormatHighScore runs.
				foreach (var h in task.Result.Children.OrderByDescending(x => x.Value))				
					StartCoroutine(AddHighScoreItems(h));				

				FormatHighScore();
			}
		}, TaskScheduler.FromCurrentSynchronizationContext());

		yield return null;

	}

	IEnumerator AddHighScoreItems(DataSnapshot hs)
	{

		// Convert.ToInt32 throws for a stored value outside the int range.
		hsArray.Add(new Highscore(hs.Key, System.Convert.ToInt32(hs.Value)));

		yield return null;
	}

	void FormatHighScore()
	{
		
		// sira numbers the rows from 1, so the top score reads "1. NAME".
		int sira = 0;

		foreach (Highscore hs in hsArray)
		{
			sira++;
			var score = Instantiate(scorePrefab, scrollView.transform);

			score.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = sira + ". " + hs.username;
			score.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = hs.score.ToString();

			lastItems.Add(score);

			// Names are stored upper-cased, so the player's own row matches the saved name and is
			// coloured green.
			if (PlayerPrefs.GetString("HighScoreName") == hs.username)
			{
				score.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.green;
				score.transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.green;
			}


		}
		
		loadingText.SetActive(false);

	}

	IEnumerator CheckHighScoreName(string username)
	{
		Instantiate();

		reference.Child("Username").Child(username).GetValueAsync().ContinueWith(
		task =>
		{
			if (task.IsFaulted)
			{
				FirebaseAnalytics.LogEvent(task.Exception.ToString());
				// Handle the error...
			}
			else if (task.IsCompleted)
			{

				// Name availability is judged by the "Username" node alone. A free name goes on to
				// submission, a taken one shows the error text.
				if (!task.Result.Exists)
					StartCoroutine(submitHighScore());

				if (task.Result.Exists)
					StartCoroutine(AldreadyTaken());
			}
		}, TaskScheduler.FromCurrentSynchronizationContext());

		yield return null;

	}

	IEnumerator AldreadyTaken()
	{
		nameGenerator.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Username Already Taken :(";
		nameGenerator.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.red;
		yield return null;
	}

	void HighScoreChecker(string username)
	{
		StartCoroutine(CheckHighScoreName(username));		
	}

	public void HighScoreResetter(string username)
	{
		StartCoroutine(DeleteHighscore(username));
	}

	public void onSubmitHighScore()
	{
		// Upper-casing makes names that differ only in letter case count as the same name.
		string name = nameGenerator.transform.GetChild(1).GetComponent<TMP_InputField>().text.ToUpper();
		
		if (!string.IsNullOrEmpty(name))
		{
			if (!leaderBoard.activeSelf)
			{
				GameObject.Find("AdManager").GetComponent<AdManager>().hideBanner();
				leaderBoard.SetActive(true);
			}

			HighScoreChecker(name);
		}
	}

	IEnumerator submitHighScore()
	{
		// Submits only when no name is saved yet. Otherwise the coroutine ends without changes.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("HighScoreName")))
		{
			FirebaseAnalytics.LogEvent(
				FirebaseAnalytics.EventPostScore,
				new Parameter[] {
					new Parameter(FirebaseAnalytics.ParameterCharacter, PlayerPrefs.GetString("SpriteName")),
					new Parameter(FirebaseAnalytics.ParameterScore, PlayerPrefs.GetInt("BestScore"))
				});
			
			string name = nameGenerator.transform.GetChild(1).GetComponent<TMP_InputField>().text.ToUpper();

			PlayerPrefs.SetString("HighScoreName", name);
			PlayerPrefs.SetInt("HighScoreSubmit", 1);
			
			// The score sent is the locally stored BestScore, not a value passed in.
			AddNewHighscore(name, PlayerPrefs.GetInt("BestScore"));

			nameGenerator.SetActive(false);
			resetButton.SetActive(true);
		}

		yield return null;
	}

	public void UpdateHighScore(string username,int score)
	{
		StartCoroutine(UpdateHighScoreEnum(username, score));
	}

	IEnumerator UpdateHighScoreEnum(string username, int score)
	{
		Instantiate();

		// Overwrites only the score; the "Username" timestamp is left as it was.
		reference.Child("Users").Child(username).SetValueAsync(score);
		yield return null;
	}

	public void onClickBackButton()
	{
		leaderBoard.SetActive(false);		
	}
}

/// <summary>
/// One leaderboard entry: the database key as username and its value as score.
/// </summary>
public struct Highscore
{
	public string username;
	public int score;

	public Highscore(string _username, int _score)
	{
		username = _username;
		score = _score;
	}
}
