// The start: does Unity's part for the game's scripts on the engine stand-in. It registers the two
// scenes, loads the menu, and plays each typed line as pad input over whole frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using XInputDotNetPure;

public static class Game
{
    static readonly string[] pads = { "One", "Two", "Three", "Four" };
    static TextWriter output;

    public static void Start(TextWriter writer)
    {
        output = writer;
        Release();
        Engine.Start(writer, new Dictionary<int, Action> { { 0, Scenes.Menu }, { 1, Scenes.Game } });
    }

    /// <summary>
    /// Plays one typed line: "Two A", "Three Down", "Two X=1 Y=0.5 60" (several pads may share a
    /// line; the number is how many frames it is held), "wait 150", "show", "song" or "quit".
    /// Every held line ends with a frame in which every pad lets go.
    /// </summary>
    public static void Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if(words.Length == 0)
            return;
        if(words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out int wait))
        {
            Frames(wait);
            return;
        }
        if(words.Length == 1 && (words[0] == "song" || words[0] == "quit"))
        {
            LevelManager manager = UnityEngine.Object.FindObjectOfType<LevelManager>();
            if(manager == null)
                output.WriteLine("the menu's buttons are not in this scene");
            else if(words[0] == "song")
                manager.ChangeSong();
            else
                manager.Quit();
            Frames(1);
            return;
        }
        if(line.Trim() == "show")
        {
            Show();
            return;
        }
        int frames = 1;
        int pad = -1;
        foreach(string word in words)
        {
            if(Array.IndexOf(pads, word) >= 0)
                pad = Array.IndexOf(pads, word);
            else if(int.TryParse(word, out int count) && count > 0)
                frames = count;
            else if(pad < 0 || !Hold(ref GamePad.states[pad], word))
            {
                Release();
                output.WriteLine("cannot read: " + line);
                return;
            }
        }
        Frames(frames);
        Release();
        Frames(1);
    }

    static bool Hold(ref GamePadState state, string word)
    {
        switch(word)
        {
            case "A": state.Buttons.A = ButtonState.Pressed; return true;
            case "B": state.Buttons.B = ButtonState.Pressed; return true;
            case "Start": state.Buttons.Start = ButtonState.Pressed; return true;
            case "Up": state.DPad.Up = ButtonState.Pressed; return true;
            case "Down": state.DPad.Down = ButtonState.Pressed; return true;
        }
        float value = 0;
        bool stick = (word.StartsWith("X=") || word.StartsWith("Y=")) && float.TryParse(word.Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        if(stick && word[0] == 'X')
            state.ThumbSticks.Left.X = value;
        else if(stick)
            state.ThumbSticks.Left.Y = value;
        return stick;
    }

    static void Frames(int count)
    {
        for(int i = 0; i < count && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    // Every pad plugged in with nothing held
    static void Release()
    {
        for(int i = 0; i < GamePad.states.Length; i++)
        {
            GamePad.states[i] = new GamePadState { IsConnected = true };
        }
    }

    // Every active object with its position and facing, and the camera's size
    static void Show()
    {
        foreach(GameObject o in Engine.ActiveObjects())
        {
            Animator animator = o.GetComponent<Animator>();
            output.WriteLine("  " + o.name + " at " + o.transform.position + " facing " + o.transform.eulerAngles.y.ToString("0")
                + (animator ? " speed " + animator.GetFloat("Speed").ToString("0.00") : ""));
        }
        if(Camera.main)
            output.WriteLine("  camera size " + Camera.main.orthographicSize.ToString("0.00"));
    }
}
