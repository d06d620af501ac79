/*
 * Checks how leaderboard names are registered, how the top scores load, and how a username is
 * reset, against the local firebase.json and, for the reset, a real local HTTP endpoint. Entries
 * are seeded through FirebaseDatabase before Launch. The game is then driven with typed commands,
 * and its rows, messages, PlayerPrefs and database file are checked. The reset is tried first with
 * WWW_BASE_URL aimed at port 9 on this machine, where the test expects no server, and then at a
 * temporary HttpListener that answers one request.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Firebase.Database;
using UnityEngine;
using Xunit;

public class LeaderboardTests : GameTest
{
    [Fact]
    public void ANewNameIsRegisteredAndTheTopScoresLoadWithItsRowGreen()
    {
        // BOB is seeded with a score of 3, so the loaded table has a row above the new name ANN,
        // whose score is 0.
        FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child("BOB").SetValueAsync(3);
        Launch();
        Run("GameManager LeaderBoardToggle");
        Assert.NotNull(Find("NameGenerator"));
        Assert.Null(Find("ResetButton"));

        // The typed name ann must be stored uppercased as ANN.
        Run("NameInput text ann", "GameManager onSubmitHighScore", "wait 0.1");
        Assert.Equal("ANN", PlayerPrefs.GetString("HighScoreName"));
        Assert.Null(Find("NameGenerator"));
        Assert.NotNull(Find("ResetButton"));
        Assert.Null(Find("LoadingText"));
        Assert.Contains("Analytics event post_score(character=default, score=0)", Output());
        var rows = Find("Scores").transform;
        Assert.Equal(2, rows.childCount);
        Assert.Equal("1. BOB", rows.GetChild(0).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("2. ANN", rows.GetChild(1).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        // On the player's own row, the second row here, the second child's text must be green.
        Assert.Equal(Color.green, rows.GetChild(1).GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().color);

        // A best of 12 is pushed when the board is reopened, so ANN now outranks BOB's 3 and takes
        // rank 1.
        PlayerPrefs.SetInt("BestScore", 12);
        Run("key Escape");
        Assert.Null(Find("Leaderboard"));
        Assert.NotNull(Find("Menu"));
        Run("GameManager LeaderBoardToggle", "wait 0.1");
        Assert.Contains("\"ANN\":12", Database());
        Assert.Equal("1. ANN", Find("Scores").transform.GetChild(0).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void ATakenOrEmptyNameIsNotRegistered()
    {
        // Seeding BOB under Username makes the typed bob, once uppercased, a taken name.
        FirebaseDatabase.DefaultInstance.RootReference.Child("Username").Child("BOB").SetValueAsync("1/1/2026");
        Launch();
        // Submitting with nothing typed must be turned down with a prompt, leaving no stored name.
        Run("GameManager LeaderBoardToggle", "GameManager onSubmitHighScore", "wait 0.1");
        Assert.Equal("", PlayerPrefs.GetString("HighScoreName"));
        Assert.Equal("Enter Your Username!", Text("Message"));

        Run("NameInput text bob", "GameManager onSubmitHighScore", "wait 0.1");
        Assert.Equal("Username Already Taken :(", Text("Message"));
        Assert.Equal(Color.red, Find("Message").GetComponent<TMPro.TextMeshProUGUI>().color);
        Assert.Equal(0, PlayerPrefs.GetInt("HighScoreSubmit"));
        // No Users key in firebase.json shows that no score was written for the rejected name.
        Assert.DoesNotContain("Users", Database());
    }

    [Fact]
    public void ResetUsernameChecksTheConnectionThenDeletesTheEntry()
    {
        Launch();
        Run("GameManager LeaderBoardToggle", "NameInput text ann", "GameManager onSubmitHighScore", "wait 0.1");
        Assert.Contains("ANN", Database());

        // WWW_BASE_URL replaces every request's host, so the connection check goes to port 9 on
        // this machine; its failure must leave the name registered.
        Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:9");
        Run("GameManager resetUsername");
        var loadingText = Find("GameManager").GetComponent<LeaderboardController>().loadingText;
        Assert.Equal("Please check your internet connection. <sprite=0>", loadingText.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("HighScoreSubmit"));

        using var server = new HttpListener();
        // Binding to port 0 lets the system pick a free port, which is released at once so
        // HttpListener can take it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // Answers one request with an empty response, which has HttpListener's default 200 status
        // and is enough for the connection check to pass.
        Task.Run(() => server.GetContext().Response.Close());
        Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:" + port);
        // Once the check passes, the entry is deleted and the name form comes back empty.
        Run("GameManager resetUsername", "wait 0.1");
        Assert.DoesNotContain("ANN", Database());
        Assert.Equal(0, PlayerPrefs.GetInt("HighScoreSubmit"));
        Assert.Equal("", PlayerPrefs.GetString("HighScoreName"));
        Assert.NotNull(Find("NameGenerator"));
        Assert.Equal("", Find("NameInput").GetComponent<TMPro.TMP_InputField>().text);
        Assert.Null(Find("ResetButton"));
    }
}
