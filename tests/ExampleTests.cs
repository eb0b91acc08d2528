// The start: the example host reads a player's commands and keeps PlayerPrefs in its file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests
{
    /// <summary>
    /// Calls Play.Scene(0), then Engine.Reset, and feeds the input as the player's command lines to
    /// Program.Main with the prefs file path, capturing what it prints. Console.Out is restored
    /// even if Main throws.
    /// </summary>
    static string Run(string prefsFile, string input)
    {
        Play.Scene(0);
        Engine.Reset();
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        Console.SetIn(new StringReader(input));
        Engine.output = output;
        try { Program.Main(new[] { prefsFile }); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void ExampleSelectsALevelShootsAndKeepsThePrefs()
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "isTutorialCompleted=1\n");
        string shown = Run(prefs, "GameManager Givetowhundred\nGameManager SelectLevel 0\nwait 2\npress Fire\nwait 0.2\nPlayer TakeOutArrow\nrelease Fire\nPlayer ShootArrow\nshow\n");
        Assert.Contains("ArrowsText: " + (Scenes.levelArrows[0] - 1), shown);
        // The level clock reads 1:58 after 2.2 s of waiting.
        Assert.Contains("TimerText: 1:58", shown);
        Assert.Contains("GUI: ", shown);
        Assert.Contains("PlayerHealthSlider: " + Scenes.levelLives[0], shown);
        Assert.Contains("isTutorialCompleted=1", File.ReadAllText(prefs));

        shown = Run(prefs, "show\nkey Escape\nshow ExitPanel\nGameManager YesFunction\nshow\n");
        File.Delete(prefs);
        Assert.Contains("CoinsText: 200", shown);
        Assert.Contains("ExitPanel: shown", shown);
        Assert.Contains("Application.Quit", shown);
        // The second run shows 200 coins from the file alone, and only once across two show
        // commands, so nothing is shown after the quit.
        Assert.Equal(shown.IndexOf("CoinsText"), shown.LastIndexOf("CoinsText"));
    }
}
