using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the Intro scene. Each line on standard input is a tap: the name of a public handler, sent
/// to the scene's objects as NGUI buttons send it, or "back" for the Escape key. A tap is made
/// once the scene has stood still for four seconds, waiting for the player.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 45f;
    const float IdleTime = 4f;

    public static int Main()
    {
        IntroScene.Build();

        string lastState = string.Empty;
        float idle = 0f;
        while (Application.loadedLevelName != "MainLobby")
        {
            EngineLoop.Step(FrameTime);
            if (Application.isQuitRequested)
                return 0;

            string state = string.Join(",", UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.name));
            idle = state == lastState ? idle + FrameTime : 0f;
            lastState = state;
            if (idle < IdleTime)
                continue;

            Console.WriteLine("(waiting for a tap)");
            string tap = Console.ReadLine();
            if (tap == null)
            {
                Console.WriteLine("The scene waits for a tap, and the input has ended.");
                return 1;
            }
            idle = 0f;
            Tap(tap.Trim());
        }
        return 0;
    }

    static void Tap(string tap)
    {
        Console.WriteLine("> " + tap);
        if (tap == "back")
        {
            Input.PressKey(KeyCode.Escape);
            return;
        }

        foreach (GameObject target in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct().ToArray())
            target.SendMessage(tap, null, SendMessageOptions.DontRequireReceiver);
    }
}
