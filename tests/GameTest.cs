using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from empty PlayerPrefs and an empty database in a fresh folder, and drives the example's
// scenes with the example's typed commands.
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("game").FullName);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        Console.SetOut(output);
        Host.Reset();
        UnityEngine.Random.InitState(0);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("WWW_BASE_URL", null);
    }

    // What the game printed since the last call.
    protected string Output()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    // Loads scene 0, which loads the game.
    protected static void Launch()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Wait(1.2);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Commands.Run(command);
    }

    protected static void Wait(double seconds) => Run("wait " + seconds);

    protected static void Touch() => Run("TouchArea OnMouseDown", "TouchArea OnMouseUp");

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    // Touches every few frames, as a player tapping, until the second-chance panel or the game over opens.
    protected static void PlayUntilFall()
    {
        for (int i = 0; i < 1000 && !Find("BeforeGameOver") && !Find("GameOver"); i++)
        {
            Touch();
            Wait(1 / 6.0);
        }
        Assert.True(Find("BeforeGameOver") || Find("GameOver"), "the player never fell");
    }

    // A fall, then the countdown held down until it runs out.
    protected static void PlayUntilGameOver()
    {
        PlayUntilFall();
        Run("BeforeGameOver OnPointerDown", "wait 3");
        Assert.NotNull(Find("GameOver"));
    }

    protected static string Database() => File.Exists("firebase.json") ? File.ReadAllText("firebase.json") : "";
}
