// The start: registers the two scenes, loads scene 0 and runs one frame for each typed command until the input
// ends or the game quits.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Host.Reset();
Scenes.Register();
SceneManager.LoadScene(0);
Host.Frame();

string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
    Commands.Run(line);
