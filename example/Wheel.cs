/*
 * Resets Host and tries a MaterialFactory: one shader name is fetched twice to show both calls
 * return the same material, and an empty name is shown to throw ArgumentException. That material
 * goes on a renderer handed to an ExampleWheelController on a Rigidbody object. Each typed line
 * holds its key while Commands.Run("wait S") runs the frames, then prints _MotionAmount from the
 * renderer. After input ends, the factory is disposed and one frame runs before checking the
 * material.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.PostProcessing;

// The wheel example: a MaterialFactory gives the material of a spinning wheel's motion blur, and typed lines
// UpArrow S, DownArrow S or wait S hold that key (or none) for S seconds of frames.
public static class Wheel
{
    public static void Run()
    {
        Host.Reset();
        var factory = new MaterialFactory();
        var material = factory.Get("Hidden/Post FX/Motion Blur");
        Console.WriteLine("Material: " + material.name);
        Console.WriteLine("A second Get gives the same material: " + (factory.Get("Hidden/Post FX/Motion Blur") == material));
        try
        {
            factory.Get("");
        }
        catch (ArgumentException e)
        {
            Console.WriteLine("Get of an empty name: " + e.Message);
        }

        var renderer = new GameObject("MotionBlur").AddComponent<Renderer>();
        renderer.sharedMaterial = material;
        var wheel = new GameObject("Wheel", typeof(Rigidbody), typeof(ExampleWheelController)).GetComponent<ExampleWheelController>();
        wheel.acceleration = 10;
        wheel.motionVectorRenderer = renderer;
        // The property id is looked up once and reused for every print.
        int motionAmount = Shader.PropertyToID("_MotionAmount");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A line needs exactly two words, a number parsed the invariant way, and one of the
            // three names; anything else is reported and skipped.
            if (words.Length != 2 || !double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                || (words[0] != "UpArrow" && words[0] != "DownArrow" && words[0] != "wait"))
            {
                Console.WriteLine("Cannot run '" + line.Trim() + "': say UpArrow S, DownArrow S or wait S");
                continue;
            }
            if (words[0] != "wait")
                Host.HoldKey(Enum.Parse<KeyCode>(words[0]), true);
            // The number goes back through Commands.Run, so S rounds to frames the same way as a
            // typed wait, and no extra frame follows.
            Commands.Run("wait " + words[1]);
            if (words[0] != "wait")
                Host.HoldKey(Enum.Parse<KeyCode>(words[0]), false);
            Console.WriteLine("_MotionAmount: " + renderer.material.GetFloat(motionAmount).ToString("0.###", CultureInfo.InvariantCulture));
        }

        factory.Dispose();
        Host.Frame();
        // The frame after Dispose comes before the check; Unity's == null reports true for a
        // destroyed object.
        Console.WriteLine("The factory's material is destroyed: " + (material == null));
    }
}
