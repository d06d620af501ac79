// The start: registers the two scenes, loads scene 0 and runs one frame for each typed command until the input
// ends or the game quits. With the argument wheel, it runs the wheel example instead.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

if (args.Length > 0 && args[0] == "wheel")
{
    Wheel.Run();
    return;
}

Host.Reset();
Scenes.Register();
SceneManager.LoadScene(0);
Host.Frame();

string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
    Commands.Run(line);
