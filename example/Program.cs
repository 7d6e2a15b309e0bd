// The start, in the host's place: it builds the scene, runs frames and turns typed commands into clicks.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each wait runs frames of this length: wait 1 gives Math.Round(1 / 0.02) = 50 frames, and
    /// wait 0.01 rounds to zero frames.
    /// </summary>
    const float Step = 0.02f;
    static GameController game;
    /// <summary>
    /// After every frame of a wait, each bubble higher than this gets OnTriggerEnter2D, with
    /// topEdge as the collider it met.
    /// </summary>
    const float TopEdge = 6;
    static readonly Collider2D topEdge = new Collider2D();
    static bool quit;

    /// <summary>
    /// Application.Quit raises quitting, which sets quit so that Run stops before reading another
    /// line.
    /// </summary>
    static Program() => Application.quitting += () => quit = true;

    public static void Main()
    {
        Build();
        Run(Console.In);
    }

    public static GameController Build()
    {
        // Clearing the scene first lets Build run again, as the tests do, without objects from the
        // last game staying behind.
        Scene.Load();
        quit = false;
        var controller = new GameObject();
        controller.AddComponent<Animation>();
        game = controller.AddComponent<GameController>();
        game.bubbleToSpawn = Prefab("Untagged");
        game.bombToSpawn = Prefab("Bomb");
        game.doubleToSpawn = Prefab("Double");
        game.timeBubbToSpawn = Prefab("TimeAdd");
        game.bubbubToSpawn = Prefab("BigBubble");
        game.menuScreen = new GameObject();
        game.instrScreen = Hidden();
        game.winScreen = Hidden();
        game.counter = Hidden().AddComponent<TMP_Text>();
        game.timer = Hidden().AddComponent<TMP_Text>();
        game.multTxt = Hidden().AddComponent<TMP_Text>();
        // A zero-length frame runs Start on the controller before the first command arrives.
        Scene.Frame(0);
        return game;
    }

    static GameObject Prefab(string tag)
    {
        var prefab = new GameObject { tag = tag };
        prefab.AddComponent<BubblePop>().moveUp = 1;
        // Once out of the scene list, the prefab gets no Start or Update and Bubbles does not
        // count it; Instantiate still copies its BubblePop, moveUp included.
        Scene.objects.Remove(prefab);
        return prefab;
    }

    static GameObject Hidden()
    {
        var hidden = new GameObject();
        hidden.SetActive(false);
        return hidden;
    }

    /// <summary>
    /// Bubbles come in scene-list order, so pop numbers and Show's numbering are positions in this
    /// list, counted from 1.
    /// </summary>
    public static GameObject[] Bubbles() => Scene.objects.Where(o => o.GetComponent<BubblePop>() != null).ToArray();

    public static void Run(TextReader input)
    {
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var bubbles = Bubbles();
            switch (words.FirstOrDefault())
            {
                case "instructions": game.toInstructions(); break;
                case "start": game.StartGame(); break;
                case "menu": game.toMenu(); break;
                // continue skips Show, so quit prints no screens line.
                case "quit": game.quit(); continue;
                // A wait without a number, or a pop outside 1 to the bubble count, matches no case
                // and falls to default, which prints nothing.
                case "wait" when float.TryParse(words.ElementAtOrDefault(1), out var seconds):
                    for (int frame = 0; frame < Math.Round(seconds / Step); frame++)
                    {
                        Scene.Frame(Step);
                        foreach (var bubble in Bubbles().Where(b => b.transform.position.y > TopEdge))
                            bubble.SendMessage("OnTriggerEnter2D", topEdge);
                    }
                    break;
                case "pop" when int.TryParse(words.ElementAtOrDefault(1), out var number) && number >= 1 && number <= bubbles.Length:
                    bubbles[number - 1].SendMessage("OnMouseDown");
                    break;
                default: continue;
            }
            Show();
        }
    }

    static void Show()
    {
        // Show prints the active screens on one line, then the text of each active counter, timer
        // and multiplier label, then each bubble as its number, tag and height to one decimal.
        var screens = new[] { ("menu", game.menuScreen), ("instructions", game.instrScreen), ("win", game.winScreen) };
        Console.WriteLine("screens: " + string.Join(" ", screens.Where(s => s.Item2.activeSelf).Select(s => s.Item1)));
        foreach (var text in new[] { game.counter, game.timer, game.multTxt }.Where(t => t.gameObject.activeSelf))
            Console.WriteLine(text.text);
        var bubbles = Bubbles();
        for (int i = 0; i < bubbles.Length; i++)
            Console.WriteLine($"{i + 1} {bubbles[i].tag} {bubbles[i].transform.position.y:0.0}");
    }
}
