using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start, doing the host's part: registers the scene builders, loads "Menu", and turns typed
/// commands into the clicks, drags and key presses a player makes, running frames between them.
/// </summary>
public static class Player
{
    public static void Main()
    {
        Start();
        Run(Console.In);
    }

    public static void Start()
    {
        SceneManager.scenes["Menu"] = Scenes.Menu;
        SceneManager.scenes["Game"] = Scenes.Game;
        SceneManager.LoadScene("Menu");
        Wait(0.5);
    }

    /// <summary>Carries out one command a line, each followed by half a second of frames, until the input ends or the game quits.</summary>
    public static void Run(TextReader input)
    {
        for (string line; !Application.quit && (line = input.ReadLine()) != null;)
        {
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "show": Show(); break;
                case "click": Click(rest); break;
                case "drag": Drag(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                case "escape": Input.escape = true; Frame(); break;
                case "wait": Wait(double.Parse(rest, CultureInfo.InvariantCulture)); break;
                default: Console.WriteLine("commands: show, click LABEL, drag X,Y X,Y ..., escape, wait SECONDS"); break;
            }
            Wait(0.5);
        }
    }

    static void Frame()
    {
        PlayerLoop.Frame();
        Input.pressed = Input.released = Input.escape = false;
    }

    static void Wait(double seconds)
    {
        for (double passed = 0; passed < seconds - 1e-9; passed += PlayerLoop.step)
        {
            Frame();
        }
    }

    /// <summary>Active objects, scene roots in the order they were made, each followed by what is below it.</summary>
    static IEnumerable<GameObject> Shown() =>
        PlayerLoop.objects.Where(o => o.transform.parent == null).ToList().SelectMany(PlayerLoop.Tree).Where(o => o.activeInHierarchy);

    static void Show()
    {
        foreach (GameObject o in Shown())
        {
            Image image = o.GetComponent<Image>();
            string state = o.GetComponent<Animator>()?.state;
            string[] parts =
            {
                o.GetComponent<Text>() is Text text ? "\"" + text.text.Replace("\n", " ") + "\"" : null,
                image != null && image.enabled && image.sprite != null ? "[" + image.sprite.name + "]" : null,
                state != null ? "<" + state + ">" : null,
                o.GetComponent<AudioSource>() is { mute: true } ? "muted" : null,
                o.GetComponent<Button>() is { interactable: false } ? "(not responding)" : null,
            };
            if (parts.Any(part => part != null))
            {
                Vector3 p = o.transform.position;
                Console.WriteLine(string.Create(CultureInfo.InvariantCulture, $"{o.name} ({p.x}, {p.y}) ") + string.Join(" ", parts.Where(part => part != null)));
            }
        }
    }

    /// <summary>Clicks the active, interactable button whose name or label text is the label.</summary>
    static void Click(string label)
    {
        Button button = Shown().Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.interactable
            && (b.name == label || PlayerLoop.Tree(b.gameObject).Any(o => o.GetComponent<Text>()?.text == label)));
        if (button == null)
        {
            Console.WriteLine("no button " + label);
        }
        else
        {
            button.onClick.Invoke();
        }
    }

    /// <summary>Presses at the first point, moves through the others and releases at the last, a frame each.</summary>
    static void Drag(string[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            float[] xy = points[i].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Input.mousePosition = new Vector3(xy[0], xy[1], 0);
            Input.pressed = i == 0;
            Input.released = i == points.Length - 1;
            Frame();
        }
    }
}
