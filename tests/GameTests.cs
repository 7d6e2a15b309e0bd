/*
 * Drives the game through Program's command loop and checks both what it prints and the
 * controller's public fields. Every test calls Program.Build first, directly or through Play,
 * because Program and Scene keep static state from one test to the next. Play puts a Random whose
 * NextDouble always returns one draw in place of the controller's private rand. It then presses
 * instructions and start before running the test's own commands. Run feeds one batch of commands
 * and returns all the console output they caused.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests
{
    // The same draw each time makes the kind of each bubble spawned foretold.
    class Fixed(double draw) : Random
    {
        public override double NextDouble() => draw;
    }

    static GameController Play(double draw, params string[] commands)
    {
        var game = Program.Build();
        // The field is found by its name, rand; if that name changed, GetField would give null and
        // this line would throw.
        typeof(GameController).GetField("rand", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, new Fixed(draw));
        Run("instructions", "start");
        Run(commands);
        return game;
    }

    static string Run(params string[] commands)
    {
        var shown = new StringWriter();
        // Everything that Show and Debug.Log write during this batch lands in shown.
        Console.SetOut(shown);
        Program.Run(new StringReader(string.Join("\n", commands)));
        return shown.ToString();
    }

    [Fact]
    public void ButtonsShowAndHideTheScreens()
    {
        Program.Build();
        // Before start no bubbles exist, so waiting prints only the menu screen.
        Assert.Equal("screens: menu\n", Run("wait 1"));
        Assert.Equal("screens: instructions\n", Run("instructions"));
        Assert.Equal("screens: \n\n\n", Run("start"));
        // Sixty-one seconds outlast the 60-second clock, so the win screen appears with the score
        // and a timer at 0:00.
        Assert.Equal("screens: win\nScore: 0\n0:00\n", Run("wait 61"));
        Assert.Equal("screens: menu\n", Run("menu"));
    }

    [Fact]
    public void StartGameResetsScoreClockAndMultiplier()
    {
        var game = Program.Build();
        (game.score, game.secondsLeft, game.multiplier) = (70, 3, 4);
        Run("instructions", "start");
        Assert.Equal((0, 60f, 1, true), (game.score, game.secondsLeft, game.multiplier, game.gameActive));
    }

    [Fact]
    public void CounterAndTimerRunUntilTheClockEndsTheGame()
    {
        var game = Play(0, "wait 1", "pop 1");
        Assert.StartsWith("screens: \nScore: 10\n", Run("wait 1"));
        game.secondsLeft = 70.5f;
        // 70.5 seconds less one second of frames leaves 69.5, shown as 1:09; in the same way, 6.5
        // leaves 5.5, shown as 0:05.
        Assert.Contains("\n1:09\n", Run("wait 1"));
        game.secondsLeft = 6.5f;
        Assert.Contains("\n0:05\n", Run("wait 1"));
        Assert.Equal("screens: win\nScore: 10\n0:00\n", Run("wait 6"));
        Assert.False(game.gameActive);
    }

    [Fact]
    public void BubblesSpawnAtTheBottomJoinedToTheControllerAndRise()
    {
        var game = Play(0, "wait 1");
        var bubbles = Program.Bubbles();
        Assert.All(bubbles, b => Assert.Same(game, b.GetComponent<BubblePop>().gameController));
        Assert.All(bubbles, b => Assert.InRange(b.transform.position.y, -6f, -5f));
        var height = bubbles[0].transform.position.y;
        Run("wait 1");
        // One second of frames raises the bubble by one unit, within 0.01.
        Assert.Equal(height + 1, bubbles[0].transform.position.y, 0.01f);
    }

    [Fact]
    public void ABubbleThatReachesTheTopEdgeLeaves()
    {
        Play(0, "wait 1");
        var first = Program.Bubbles()[0];
        // Twelve seconds carry it from below -5 past the top edge at 6, after which it is no
        // longer in the scene.
        Run("wait 12");
        Assert.DoesNotContain(first, Scene.objects);
    }

    [Fact]
    public void EachKindOfBubbleDoesWhatItSaysWhenPopped()
    {
        // Each special bubble waits out its pause before it comes again: the rest are plain.
        var game = Play(0.9, "wait 5");
        Assert.Equal(new[] { "Bomb", "Double", "TimeAdd", "Bomb", "BigBubble", "Untagged", "Bomb", "Untagged" },
            Program.Bubbles().Select(b => b.tag));
        Run("pop 8");
        Assert.Equal(10, game.score);
        Run("pop 5");
        Assert.True(game.rushActive);
        Run("pop 3");
        Assert.Equal(60f, game.secondsLeft, 0.01f);
        Run("pop 2", "pop 1");
        Assert.Equal(55f, game.secondsLeft, 0.01f);
        Run("pop 2");
        Assert.Equal(30, game.score);
        Assert.Contains("\n2x Score - 0:03\n", Run("wait 2"));
        Assert.True(game.rushActive);
        Assert.True(Program.Bubbles().Length >= 8);
        Run("wait 4");
        Assert.Equal((1, false, false), (game.multiplier, game.multTxt.gameObject.activeSelf, game.rushActive));
    }

    [Fact]
    public void QuitLogsQuitAndEndsTheProgram()
    {
        Program.Build();
        // Quit logs QUIT and stops the loop, so instructions is never read and no screens line
        // follows.
        Assert.Equal("QUIT\n", Run("quit", "instructions"));
    }
}
