// Jobs C1 to C6: the small components, in the example's scenes where the game uses them.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// The component is created on a new GameObject with the given name, inside the callback given
    /// to Engine.Build, and is handed out through the captured local c.
    /// </summary>
    static T Make<T>(string name = "Test") where T : Component
    {
        T c = null;
        Engine.Build(() => c = new GameObject(name).AddComponent<T>());
        return c;
    }

    [Fact]
    public void C1_FadeOutHoldsOnRealTimeThenFades()
    {
        Play.Level();
        Assert.Equal(1, Play.Get<Image>("SceneFade").color.a);
        // With scaled time frozen, the damage fade can only move if it runs on unscaled time.
        Time.timeScale = 0;
        Play.Get<FadeOut>("DamageFade").StartFadeOut();
        Assert.Equal(1, Play.Get<Image>("DamageFade").color.a);
        // At 0.45 s the fade still holds at full alpha, and at 0.75 s it has partly faded, so the
        // hold ends between the two.
        Play.Do("wait 0.45");
        Assert.Equal(1, Play.Get<Image>("DamageFade").color.a);
        Play.Do("wait 0.3");
        float a = Play.Get<Image>("DamageFade").color.a;
        Assert.InRange(a, 0.5f, 0.99f);
        Assert.Equal(1, Play.Get<Image>("SceneFade").color.a);
        // Starting the fade again puts alpha straight back to 1.
        Play.Get<FadeOut>("DamageFade").StartFadeOut();
        Assert.Equal(1, Play.Get<Image>("DamageFade").color.a);
        // Focus-loss pausing is off while the scene fade is still opaque; three seconds later that
        // fade is nearly clear and pausing is on.
        Assert.False(Play.Get<PauseGame>("GameplayManager").checkFocusPause);
        Play.Do("wait 3");
        Assert.True(Play.Get<Image>("SceneFade").color.a <= 0.1f);
        Assert.True(Play.Get<PauseGame>("GameplayManager").checkFocusPause);
    }

    [Fact]
    public void C2_FpsDisplayShowsTheFrameTime()
    {
        Play.Level();
        Play.Do("wait 2");
        // The label expects 1000 / 60 = 16.67 ms, shown to one decimal, at 60 fps.
        Assert.Equal(new[] { "16.7 ms (60 fps)" }, Engine.guiLabels);
    }

    [Fact]
    public void C3_RespawnEffectRisesAndIsDestroyed()
    {
        Play.Level();
        Play.Get<CustomControls>("Player").RespawnFX();
        GameObject fx = Engine.Find("RespawnFX(Clone)");
        // The effect starts 0.1 above the ground and is near 1.1 a second later, about one unit a
        // second. By 2.1 s it is destroyed, which Assert.False sees because a destroyed Object
        // reads as false.
        Assert.Equal(0.1f, fx.transform.position.y, 3);
        Play.Do("wait 1");
        Assert.InRange(fx.transform.position.y, 1.05f, 1.15f);
        Play.Do("wait 1.1");
        Assert.False(fx);
        Assert.Equal(5f, Make<destroyThisTimed>().destroyTime);
    }

    [Fact]
    public void C3_MoveThisAdvancedOffsetsDampsAndFalls()
    {
        Engine.Reset();
        // A fixed seed makes the random X speed repeatable; with translationSpeedXRnd at 4, that
        // speed must fall within ±2.
        Random.InitState(7);
        moveThisAdvanced m = Make<moveThisAdvanced>();
        m.translationSpeedY = 0;
        m.translationSpeedXRnd = 4;
        m.translationSpeedZ = 2;
        m.gravity = 0;
        Engine.Frame(0.001f);
        Assert.InRange(m.translationSpeedX, -2f, 2f);
        m.translationSpeedX = 0;
        // With X speed zeroed, one second at a Z speed of 2 moves z by about 2.
        Engine.Run(1);
        Assert.InRange(m.transform.position.z, 1.95f, 2.05f);

        m.dampening = 0.5f;
        Engine.Frame(1f / 60);
        // A single 1/60 s frame with dampening 0.5 is expected to take the Z speed from 2 to about
        // 1.
        Assert.InRange(m.translationSpeedZ, 0.99f, 1.01f);

        moveThisAdvanced fall = Make<moveThisAdvanced>("Fall");
        fall.translationSpeedY = 0;
        fall.transform.rotation = Quaternion.Euler(90, 0, 0);
        // Turned 90° about x with a Y speed of 0, it should drop about 5 in y over a second of 1
        // ms steps and stay near 0 in z.
        Engine.Run(1, 0.001f);
        Assert.InRange(fall.transform.position.y, -5.05f, -4.95f);
        Assert.InRange(fall.transform.position.z, -0.01f, 0.01f);

        moveThis plain = Make<moveThis>("Plain");
        plain.transform.rotation = Quaternion.Euler(0, 90, 0);
        plain.translationSpeedZ = 3;
        Engine.Run(1);
        // Turned 90° about y, local forward becomes world +x, so a Z speed of 3 gives x near 3;
        // the rise in y comes from moveThis's own Y speed, which the test leaves unchanged.
        Assert.InRange(plain.transform.position.x, 2.95f, 3.05f);
        Assert.InRange(plain.transform.position.y, 0.95f, 1.05f);
    }

    [Fact]
    public void C4_DebugSkeletonDrawsEachBoneColouredByDepth()
    {
        Engine.Reset();
        DebugSkeleton skeleton = Make<DebugSkeleton>("Root");
        skeleton.colors = new[] { Color.red, Color.green };
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform, c = new GameObject("C").transform;
        a.SetParent(skeleton.transform); b.SetParent(a); c.SetParent(skeleton.transform);
        a.position = Vector3.up; b.position = new Vector3(0, 2, 0); c.position = Vector3.right;
        // A and C hang under the root and B under A. Each of the three links gives two lines in
        // its depth's colour: 4 red ones from the root at the origin, and 2 green ones from A to
        // B.
        Engine.Broadcast("OnDrawGizmos", null);
        Assert.Equal(6, Gizmos.lines.Count);
        Assert.Equal(4, Gizmos.lines.FindAll(l => l.color == Color.red && l.from == Vector3.zero).Count);
        Assert.Equal(2, Gizmos.lines.FindAll(l => l.color == Color.green && l.from == Vector3.up && l.to == b.position).Count);
    }

    [Fact]
    public void C5_FootstepsTakeTheNextFreeSource()
    {
        Engine.Reset();
        AudioSource first = Make<AudioSource>("Foot0"), second = Make<AudioSource>("Foot1");
        first.volume = 0.7f;
        AudioClip step = new AudioClip { length = 0.5f };
        FootStepSoundController feet = new FootStepSoundController(first.transform, new[] { first, second });
        Assert.Equal(0.7f, feet.originalVolume);
        Assert.True(feet.Step(step, 1));
        Assert.True(feet.Step(step, 1));
        Assert.Single(first.played);
        Assert.Single(second.played);
        // Both sources are busy with the 0.5 s clip, so a third step fails and logs. After 0.6 s
        // the first source is free again.
        Assert.False(feet.Step(step, 1));
        Assert.Contains(Engine.log, l => l.Contains("Out of available audio sources"));
        Engine.Run(0.6f);
        Assert.True(feet.Step(step, 1));
        Assert.Equal(2, first.played.Count);
        feet.audioSources = null;
        Assert.False(feet.Step(step, 1));
    }

    [Fact]
    public void C6_MapPartsAndTips()
    {
        Engine.Reset();
        MarkerGroup group = Make<MarkerGroup>("Markers");
        Assert.IsType<RectTransform>(group.MarkerGroupRect);
        Assert.Same(group.transform, group.MarkerGroupRect);

        MapArrow arrow = Make<MapArrow>("Arrow");
        arrow.gameObject.AddComponent<RectTransform>();
        arrow.transform.SetParent(group.transform);
        group.transform.rotation = Quaternion.Euler(0, 0, 45);
        // The group is turned 45° in z, yet the arrow ends at 90° in world space, so rotate sets
        // the world rotation.
        arrow.rotate(Quaternion.Euler(0, 0, 90));
        Assert.Equal(new Vector3(0, 0, 90), arrow.transform.eulerAngles);
        MapArrow plain = Make<MapArrow>("Plain");
        // Without a RectTransform, the arrow's rect is null and an error is logged.
        Assert.Null(plain.ArrowRect);
        Assert.Contains(Engine.log, l => l.Contains("RectTransform not found"));

        makeMapObject mapObject = Make<makeMapObject>("MapObject");
        mapObject.active = false;
        Engine.Frame(0.01f);
        // Set to false, the flag is back to true by the next frame, and it reads false after its
        // GameObject is destroyed.
        Assert.True(mapObject.active);
        Object.Destroy(mapObject.gameObject);
        Engine.Frame(0.01f);
        Assert.False(mapObject.active);

        TipsManager tips = Make<TipsManager>("Tips");
        tips.tips = new[] { new GameObject("T0"), new GameObject("T1") };
        foreach (GameObject t in tips.tips) t.SetActive(false);
        tips.ShowTip();
        Assert.Single(System.Array.FindAll(tips.tips, t => t.activeSelf));
    }
}
