// Test helpers: a fresh engine with the example's scenes, and the player's commands.
using CnControls;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>A fresh engine, the game's statics as at a first start, then the scene and one frame.</summary>
    public static void Scene(int index, int level = 0, System.Action prefs = null)
    {
        Engine.Reset();
        if (prefs != null) prefs();
        Engine.output = null;
        Random.InitState(1);
        Store.AnswerPaid(false);
        Mainmenu.activateLevelSelect = false;
        Mainmenu.selectedLevel = level;
        WeaponUpgrades.selectedBowNo = WeaponUpgrades.selectedArrowNo = WeaponUpgrades.selectedCharacterNo = 0;
        Settings.soundStatus = true;
        CustomControls.isJumpPressed = false;
        Scenes.Register();
        Engine.LoadScene(index);
        Engine.Frame(Program.FrameLength);
    }

    /// <summary>A level with the tutorial already done.</summary>
    public static void Level(int level = 0, int difficulty = 0)
    {
        Scene(level < 20 ? 1 : 2, level, () =>
        {
            PlayerPrefs.SetInt("isTutorialCompleted", 1);
            PlayerPrefs.SetInt("Difficulty", difficulty);
        });
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Program.Execute(line);
    }

    public static GameObject Obj(string name) { return Engine.Find(name); }
    public static T Get<T>(string name) { return Engine.Find(name).GetComponent<T>(); }
    public static string Text(string name) { return Get<Text>(name).text; }
    public static bool Shown(string name) { return Engine.Find(name).activeSelf; }
    public static bool Logged(string part) { return Engine.log.Exists(l => l.Contains(part)); }
}
