// Jobs L1 to L11: the level scenes, driven as a player drives them through the example host.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    static CustomControls Player { get { return Play.Get<CustomControls>("Player"); } }
    static Animator PlayerAnim { get { return Play.Get<Animator>("Player"); } }
    static EnemyController Enemy(int n) { return Play.Get<EnemyController>("Enemy" + n); }
    /// <summary>
    /// Only objects carrying an Arrow component are counted, matched by the clone name their prefab
    /// gives them.
    /// </summary>
    static GameObject[] Clones(string prefab)
    {
        return Object.FindObjectsOfType<Arrow>().Select(a => a.gameObject).Where(g => g.name == prefab + "(Clone)").ToArray();
    }
    /// <summary>
    /// Fire is held 0.1 s to draw. TakeOutArrow and ShootArrow are then called by name at the
    /// points the animations would reach, since the stub Animator plays no clips.
    /// </summary>
    static void Draw() { Play.Do("press Fire", "wait 0.1", "Player TakeOutArrow", "release Fire"); }
    static void DrawAndShoot() { Draw(); Play.Do("Player ShootArrow"); }
    static void Hide(params string[] names) { foreach (string n in names) Play.Obj(n).SetActive(false); }
    /// <summary>
    /// A bare object tagged Enemy with a box collider and no enemy components.
    /// </summary>
    static GameObject EnemyNamed(string name, Vector3 at)
    {
        GameObject go = new GameObject(name);
        go.tag = "Enemy";
        go.AddComponent<BoxCollider>();
        go.transform.position = at;
        return go;
    }

    [Fact]
    public void L1_PlayerStartsWithTheLevelsDataAndTheShopsBowAndArrow()
    {
        // These prefs are set before the menu runs: the tutorial is done, and bow 2 and arrow 1
        // are bought and equipped.
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("isTutorialCompleted", 1);
            PlayerPrefs.SetInt("bowPurchaseStatus2", 1);
            PlayerPrefs.SetInt("EuippedBowNo2", 1);
            PlayerPrefs.SetInt("arrowPurchaseStatus1", 1);
            PlayerPrefs.SetInt("EuippedArrowNo1", 1);
        });
        Play.Do("GameManager SelectLevel 7", "wait 0.3");
        // Level 7 has two enemies, and after 0.3 s Enemy1 already has the player as its target.
        Assert.Equal("2", Play.Text("EnemiesCountText"));
        Assert.Same(Player.transform, Play.Get<FieldOfView>("Enemy1").playerTarget);
        Assert.Equal("" + Scenes.levelArrows[7], Play.Text("ArrowsText"));
        Slider health = Play.Get<Slider>("PlayerHealthSlider"), stamina = Play.Get<Slider>("PlayerStaminaSlider");
        Assert.Equal(Scenes.levelLives[7], health.maxValue);
        Assert.Equal(Scenes.levelLives[7], health.value);
        Assert.Equal(200, stamina.value);
        // The 1700 throw force and arrowsTPrefab[1] come from the equipped bow 2 and arrow 1;
        // stamina starts at 200.
        Assert.Equal(1700f, Player.throwForce);
        Assert.Same(Player.arrowsTPrefab[1], Player.arrowPrefab);
    }

    [Fact]
    public void L2_DrawAndShootAnArrow()
    {
        Play.Level();
        Play.Do("press Fire", "wait 0.1");
        // Holding Fire for 0.1 s starts the reload, locks aiming and plays the bow-stretch clip.
        Assert.True(PlayerAnim.GetBool("Reload") && CustomControls.isLockedStatic);
        Assert.Contains(Player.bowStretch, Play.Get<AudioSource>("Player").played);
        Play.Do("Player TakeOutArrow");
        Assert.True(Play.Obj("HandArrow0").activeSelf);
        Play.Do("release Fire");
        Assert.True(PlayerAnim.GetBool("Shoot"));
        Play.Do("Player ShootArrow");
        Assert.Equal("" + (Scenes.levelArrows[0] - 1), Play.Text("ArrowsText"));
        GameObject arrow = Assert.Single(Clones("PlayerArrow0"));
        // The arrow leaves at 30 units a second along the shooting point's forward.
        Assert.Equal(Player.shootPos.forward * 30, arrow.GetComponent<Rigidbody>().velocity);
        Assert.False(Play.Obj("HandArrow0").activeSelf);
        Play.Do("wait 0.35");
        // The lock ends within 0.35 s of the shot.
        Assert.False(CustomControls.isLockedStatic);
    }

    [Fact]
    public void L2_BowRules()
    {
        Play.Level();
        DrawAndShoot();
        // A second shot 2 s after the first is not fired, so the count stays at one used. After
        // 0.7 s more, the next shot goes.
        Play.Do("wait 2");
        DrawAndShoot();
        Assert.Equal("" + (Scenes.levelArrows[0] - 1), Play.Text("ArrowsText"));
        Play.Do("wait 0.7");
        DrawAndShoot();
        Assert.Equal("" + (Scenes.levelArrows[0] - 2), Play.Text("ArrowsText"));
        Assert.NotEqual(Color.red, Play.Get<Text>("ArrowsText").color);

        // With 6 arrows, one shot leaves 5 and turns the count red; with two of the level's arrows
        // used, it was not red.
        Player.totalArrows = 6;
        Play.Do("wait 3");
        DrawAndShoot();
        Assert.Equal(Color.red, Play.Get<Text>("ArrowsText").color);

        // LockEnemy toggles: the first call locks and reloads, and the second undoes both.
        Play.Do("wait 0.5", "Player LockEnemy");
        Assert.True(CustomControls.isLockedStatic && PlayerAnim.GetBool("Reload"));
        Play.Do("Player LockEnemy");
        Assert.False(CustomControls.isLockedStatic || PlayerAnim.GetBool("Reload"));

        // Even with bow 2 selected, DeActivateArrow hides HandArrow0.
        WeaponUpgrades.selectedBowNo = 2;
        Play.Obj("HandArrow0").SetActive(true);
        Play.Do("Player DeActivateArrow");
        Assert.False(Play.Obj("HandArrow0").activeSelf);
    }

    [Fact]
    public void L2_LastArrowWithEnemiesLeftIsGameOver()
    {
        Play.Level();
        Player.totalArrows = 1;
        DrawAndShoot();
        // Firing the last arrow with enemies alive sets game-over reason 1 at once. The panel
        // opens within 1.1 s and time stops.
        Assert.Equal(1, Gameover.gameoverReason);
        Play.Do("wait 1.1");
        Assert.True(Play.Shown("GameoverPanel"));
        Assert.Equal("箭用光了", Play.Text("GameoverCauseText"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void L2_JumpAndJoystickMoveThePlayer()
    {
        Play.Level();
        // 0.2 s after the jump the player is above 0.5; a second later it is back at 0 and
        // grounded.
        Play.Do("Player Jump", "wait 0.2");
        Assert.True(CustomControls.isJumped);
        Assert.True(Player.transform.position.y > 0.5f);
        Play.Do("wait 1");
        Assert.Equal(0, Player.transform.position.y);
        Assert.True(Play.Get<ThirdPersonCharacter>("Player").m_IsGrounded);

        Play.Do("joystick 1 0", "wait 1", "joystick 0 0");
        // One second of full right stick moves the player about 3 units along +x and turns it to
        // face +x.
        Assert.InRange(Player.transform.position.x, 2.9f, 3.1f);
        Assert.Equal(Quaternion.LookRotation(Vector3.right).eulerAngles, Player.transform.eulerAngles);
    }

    [Fact]
    public void L3_EnemyArrowsHurtUntilThePlayerDies()
    {
        Play.Level();
        // After 14 s exactly one enemy arrow has hit, and six seconds more kill the player.
        Play.Do("wait 14");
        int damage = Enemy(1).arrowPrefab.GetComponent<Arrow>().enemyArrowDamage;
        Assert.Equal(Scenes.levelLives[0] - damage, Player.playerHealth);
        Assert.False(CustomControls.isPlayerDead);
        Assert.Equal(Player.playerHealth, Play.Get<Slider>("PlayerHealthSlider").value);
        // The damage fade shows after a hit.
        Assert.True(Play.Get<Image>("DamageFade").color.a > 0);
        Play.Do("wait 6");
        Assert.True(CustomControls.isPlayerDead);
        Assert.Equal("Death", PlayerAnim.playedState);
        Assert.True(Play.Shown("GameoverPanel"));
        Assert.Equal("你死了", Play.Text("GameoverCauseText"));
    }

    [Fact]
    public void L3_StaminaDrainsAndKills()
    {
        Play.Level();
        Hide("Enemy1", "Enemy2");
        Play.Do("wait 5.1");
        // With both enemies hidden, only stamina changes: 200 falls to 195 over 5.1 s, about one
        // point a second.
        Assert.Equal(195, Player.playerStamina);
        Assert.Equal(0, Play.Get<Image>("StaminaFade").color.a);
        Player.playerStamina = 85;
        // Starting from 85, the stamina fade is full five seconds later.
        Play.Do("wait 5");
        Assert.Equal(1, Play.Get<Image>("StaminaFade").color.a);
        // Stamina damage kills with game-over reason 0 and empties the health slider.
        Player.ApplyStaminaDamage(80);
        Assert.Equal(0, Gameover.gameoverReason);
        Assert.True(CustomControls.isPlayerDead);
        Assert.Equal(0, Play.Get<Slider>("PlayerHealthSlider").value);
    }

    [Fact]
    public void L4_EnemiesSeeWalkAndShoot()
    {
        Play.Level();
        Play.Do("wait 0.3");
        // By 0.3 s Enemy1 has seen the player and shows its health bar; it then walks toward the
        // player, its z dropping by more than 1 in 2 s.
        Assert.Same(Player.transform, Enemy(1).FOV_Component.playerTarget);
        Assert.True(Play.Obj("Enemy1").transform.Find("HealthCanvas").gameObject.activeSelf);
        float z = Enemy(1).transform.position.z;
        Play.Do("wait 2");
        Assert.True(Enemy(1).transform.position.z < z - 1);
        Assert.Empty(Clones("EnemyArrow"));
        // By 12.9 s it is shooting and stands 14.5 to 15.1 units from the player.
        Play.Do("wait 10.6");
        Assert.Equal(1, Enemy(1).activateShooting);
        Assert.NotEmpty(Clones("EnemyArrow"));
        Assert.InRange(Vector3.Distance(Enemy(1).transform.position, Player.transform.position), 14.5f, 15.1f);
    }

    [Fact]
    public void L4_EnemySearchesWhereThePlayerHidBehindTheWall()
    {
        Play.Level();
        Play.Do("wait 0.5");
        // Moved behind the wall, the player is lost: Enemy1 drops its target, heads for the last
        // known spot and hides its health bar.
        Player.transform.position = new Vector3(-5, 0, 3);
        Play.Do("wait 0.3");
        Assert.True(Enemy(1).islastPosActivated);
        Assert.Null(Enemy(1).FOV_Component.playerTarget);
        Assert.Equal(new Vector3(-5, 0, 3), Enemy(1).FOV_Component.lastKnowPosition);
        Assert.Equal(new Vector3(-5, 0, 3), Play.Get<UnityEngine.AI.NavMeshAgent>("Enemy1").destination);
        Assert.False(Play.Obj("Enemy1").transform.Find("HealthCanvas").gameObject.activeSelf);

        // Out of the alert radius: the view widened at the lock-on is set back after alertTime.
        Player.transform.position = new Vector3(-5, 0, -200);
        Play.Do("wait 10.5");
        Assert.Equal(Enemy(1).FOV_Component.defaultViewAngle, Enemy(1).FOV_Component.viewAngle);
    }

    [Fact]
    public void L4_CloseEnemyStabsWithItsKnife()
    {
        Play.Level();
        Hide("Enemy2");
        Play.Do("wait 0.5");
        // Placed 1.5 units from Enemy1 on its -z side, the player is close enough for the knife.
        Player.transform.position = Enemy(1).transform.position + new Vector3(0, 0, -1.5f);
        Play.Do("wait 0.3");
        Assert.True(Enemy(1).meleeAttackActivated);
        Assert.True(Play.Get<Animator>("Enemy1").GetBool("EquipKnife"));
        // With these animation events called by name, the knife comes out and a melee attack
        // starts within a second.
        Play.Do("Enemy1 TakeOutKnife", "Enemy1 EquipKnifeAnimStatus", "wait 1");
        Assert.True(Play.Get<Animator>("Enemy1").GetInteger("MeleeAttack") > 0);
        int health = Player.playerHealth;
        // One knife hit takes the knife's damage, then the knife's collider is turned off.
        Play.Do("Enemy1 activateKnifeCollider", "wait 0.1");
        Assert.Equal(health - Enemy(1).knifeAtHand.GetComponent<KnifeDamage>().damage, Player.playerHealth);
        Assert.False(Enemy(1).knifeAtHand.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void L5_PlayerArrowsKillAnEnemy()
    {
        Play.Level();
        Play.Do("wait 0.3");
        DrawAndShoot();
        // The first hit leaves the enemy at 5 health and plays a hit clip; the second hit kills
        // it.
        Play.Do("wait 1");
        Assert.Equal(5, Enemy(1).Health);
        Assert.Equal(5, Enemy(1).healthSlider.value);
        Assert.Contains(Play.Get<AudioSource>("Enemy1").played, c => c.name.StartsWith("hit"));
        Play.Do("wait 2");
        DrawAndShoot();
        Play.Do("wait 1");
        // A kill adds to TotalEnemiesKilled, lowers the enemy count and hides the map icon. 2 s
        // later the Body gives way to the Spine object, and 5 s after that the enemy is hidden.
        Assert.Equal(1, PlayerPrefs.GetInt("TotalEnemiesKilled"));
        Assert.Equal("1", Play.Text("EnemiesCountText"));
        Assert.Equal("Death", Play.Get<Animator>("Enemy1").playedState);
        Assert.False(Play.Shown("Enemy1MapIcon"));
        Play.Do("wait 2");
        Assert.False(Play.Obj("Enemy1").transform.Find("Body").gameObject.activeSelf);
        Assert.True(Play.Obj("Enemy1").transform.Find("Spine").gameObject.activeSelf);
        Play.Do("wait 5");
        Assert.False(Play.Shown("Enemy1"));
        // Both shots count as fired and as hits.
        Assert.Equal(2, LevelCompletion.totalArrowsFired);
        Assert.Equal(2, LevelCompletion.totalArrowsHit);
    }

    [Fact]
    public void L5_HeadshotIsCounted()
    {
        Play.Level();
        Enemy(1).Health = 5;
        Vector3 head = Enemy(1).headCollider.position;
        // Spawned 2 units in front of the head at 30 units a second, the arrow reaches it in about
        // 0.07 s, well inside the 0.2 s wait.
        GameObject arrow = Object.Instantiate(Player.arrowsTPrefab[0], head + new Vector3(0, 0, -2), Quaternion.identity);
        arrow.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 30);
        Play.Do("wait 0.2");
        Assert.Equal(1, PlayerPrefs.GetInt("TotalHeadshots"));
        Assert.True(Enemy(1).headHitImage.gameObject.activeSelf);
        // The headshot is counted, its image is shown and the arrow is destroyed.
        Assert.False(arrow);
    }

    [Fact]
    public void L6_LastEnemyCompletesTheLevelAndItsVideoDoublesTheStars()
    {
        Play.Level();
        // Killing one of the two enemies does not end the level.
        Enemy(1).ApplyDamage(10, 0);
        Assert.False(Play.Shown("LevelCompletePanel"));
        Player.totalArrows = 1;
        // The last arrow is fired while Enemy2 is alive, yet killing Enemy2 right after completes
        // the level.
        DrawAndShoot();
        Enemy(2).ApplyDamage(10, 0);
        Assert.True(LevelCompletion.isLevelCompleted);
        Assert.True(Play.Shown("LevelCompletePanel"));
        Assert.True(PlayerAnim.GetBool("Victory"));
        Assert.Equal("3", Play.Text("StarsText"));
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerStars"));
        // The reward video doubles the level's 3 stars to 6 and disables its button.
        Play.Do("GameplayManager ShowRewardAd");
        Assert.Equal(6, PlayerPrefs.GetInt("PlayerStars"));
        Assert.False(Play.Get<Button>("CompleteRewardButton").interactable);
    }

    [Fact]
    public void L6_StarsOfACompletedLevel()
    {
        Play.Level();
        LevelCompletion completion = Play.Get<LevelCompletion>("GameplayManager");
        LevelCompletion.totalArrowsFired = 4;
        LevelCompletion.totalArrowsHit = 2;
        // With 4 arrows fired, 2 hits and no damage taken, the level gives 3 stars.
        completion.ActivateLevelCompletePanel();
        Assert.Equal("3", Play.Text("StarsText"));

        LevelCompletion.totalArrowsHit = 1;
        Player.ApplyDamage(5);
        // With 1 hit of 4 and 5 damage taken, it gives 1 star, and PlayerStars adds up to 3 + 1 =
        // 4.
        completion.ActivateLevelCompletePanel();
        Assert.Equal("1", Play.Text("StarsText"));
        Assert.Equal(4, PlayerPrefs.GetInt("PlayerStars"));
    }

    [Fact]
    public void L7_DeathRewardRespawnsWithHalfHealthAndBlinks()
    {
        Play.Level();
        Hide("Enemy1", "Enemy2");
        // Within 1.1 s of the killing damage, the game-over panel replaces the controls. Time
        // stops, the music drops to 0.2 and the reward button shows the respawn sprite.
        Player.ApplyDamage(Scenes.levelLives[0]);
        Play.Do("wait 1.1");
        Assert.True(Play.Shown("GameoverPanel") && !Play.Shown("Control0Canvas"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0.2f, Play.Get<AudioSource>("BGMusic").volume);
        Assert.Same(Play.Get<Gameover>("GameplayManager").respawnSprite, Play.Get<Image>("GameoverRewardButton").sprite);

        // The respawn reward restarts time, revives the player with half the level's lives and
        // restores the music.
        Play.Do("GameplayManager ShowRewardAd");
        Assert.Equal(1, Time.timeScale);
        Assert.False(CustomControls.isPlayerDead);
        Assert.Equal(Scenes.levelLives[0] / 2, Player.playerHealth);
        Assert.Equal("复活成功", Play.Text("RewardedMsgText"));
        Assert.Equal(1f, Play.Get<AudioSource>("BGMusic").volume);
        Assert.NotNull(Engine.Find("RespawnFX(Clone)"));
        // While the player blinks, the tag is Untagged and the body mesh goes on and off. By 4.2 s
        // the tag is back and the message is gone.
        Assert.Equal("Untagged", Player.tag);
        Play.Do("wait 0.5");
        Assert.False(Play.Obj("BodyMesh").activeSelf);
        Play.Do("wait 3.7");
        Assert.Equal("Player", Player.tag);
        Assert.True(Play.Obj("BodyMesh").activeSelf);
        Assert.False(Play.Shown("RewardedMsgText"));
    }

    [Fact]
    public void L7_ArrowsAndTimeRewards()
    {
        Play.Level();
        Hide("Enemy1", "Enemy2");
        Player.totalArrows = 1;
        DrawAndShoot();
        // An out-of-arrows reward gives arrowsToReward arrows and sets the game-over reason back
        // to -1.
        Play.Do("wait 1.1", "GameplayManager ShowRewardAd");
        Assert.Equal(Player.arrowsToReward, Player.totalArrows);
        Assert.Equal("获得弓箭奖励", Play.Text("RewardedMsgText"));
        Assert.Equal(-1, Gameover.gameoverReason);

        // With totalMint[0] at 0, the clock runs out within 63 s.
        Play.Get<Timer>("GameplayManager").totalMint[0] = 0;
        Play.Do("wait 63");
        Assert.Equal("时间到了", Play.Text("TimerText"));
        Play.Do("wait 1.1");
        Assert.Same(Play.Get<Gameover>("GameplayManager").timerSprite, Play.Get<Image>("GameoverRewardButton").sprite);
        Play.Do("GameplayManager ShowRewardAd");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("获得时间奖励", Play.Text("RewardedMsgText"));
        Play.Do("wait 1.1");
        // The time reward grants time: 1.1 s later the clock reads 0:59.
        Assert.Equal("0:59", Play.Text("TimerText"));
    }

    [Fact]
    public void L7_GameoverRewardAfterAWeaponVideoInTheMenu()
    {
        Play.Scene(0, 0, () => PlayerPrefs.SetInt("isTutorialCompleted", 1));
        // A weapon video is watched in the menu before the level starts; the death reward still
        // respawns the player, and Arrowvideo stays 1.
        Play.Do("GameManager videoRewardWeapon 2", "GameManager SelectLevel 0", "wait 0.1");
        Hide("Enemy1", "Enemy2");
        Player.ApplyDamage(Scenes.levelLives[0]);
        Play.Do("wait 1.1", "GameplayManager ShowRewardAd");
        Assert.False(CustomControls.isPlayerDead);
        Assert.Equal(1, PlayerPrefs.GetInt("Arrowvideo"));
    }

    [Fact]
    public void L8_TimerCountsDownAndColours()
    {
        Play.Level();
        Hide("Enemy1", "Enemy2");
        // Each text in the order it is shown, with its colour: 1:59 to 0:00, one a second.
        var shown = new System.Collections.Generic.List<string>();
        var colours = new System.Collections.Generic.Dictionary<string, Color>();
        Play.Do("wait 1.5");
        // Samples every 0.1 s, for at most 1300 samples, until the time-up text shows.
        for (int i = 0; i < 1300 && !colours.ContainsKey("时间到了"); i++, Play.Do("wait 0.1"))
        {
            string text = Play.Text("TimerText");
            if (!colours.ContainsKey(text)) shown.Add(text);
            colours[text] = Play.Get<Text>("TimerText").color;
        }
        // The clock shows 1:59 down to 1:00, then 0:59 down to 0:00: 120 texts, followed by the
        // time-up text.
        string[] expected = new[] { 1, 0 }.SelectMany(m => Enumerable.Range(0, 60).Select(s => m + ":" + (59 - s).ToString("00"))).ToArray();
        Assert.Equal(expected.Concat(new[] { "时间到了" }), shown);
        // It is yellow from 0:59 through 0:29 and red from 0:28; running out of time is reason 2.
        Assert.Equal(Color.yellow, colours["0:59"]);
        Assert.Equal(Color.yellow, colours["0:29"]);
        Assert.Equal(Color.red, colours["0:28"]);
        Assert.Equal(2, Gameover.gameoverReason);
        Play.Do("wait 1.1");
        Assert.True(Play.Shown("GameoverPanel"));
        Assert.Equal("时间到了", Play.Text("GameoverCauseText"));
    }

    [Fact]
    public void L9_TutorialOnTheFirstRun()
    {
        // The tutorial text shows at once, while the joystick and aim button stay hidden until 0.6
        // s in.
        Play.Scene(1);
        Assert.True(Play.Shown("TutorialsText"));
        Assert.False(Play.Shown("Joystick") || Play.Shown("AimButton"));
        Play.Do("wait 0.6");
        Assert.True(Play.Shown("AimButton") && Play.Shown("Step1Text"));
        // Each action moves the tutorial on within 0.6 s. Pressing Fire leads to step 2, and
        // releasing it leads to step 3 and shows the joystick. Moving the joystick completes the
        // tutorial.
        Play.Do("press Fire", "wait 0.6");
        Assert.Equal(2, Tutorial.tutorialStepNo);
        Assert.True(Play.Shown("Step2Text") && !Play.Shown("Step1Text"));
        Play.Do("release Fire", "wait 0.6");
        Assert.True(Play.Shown("Joystick") && Play.Shown("Step3Text"));
        Play.Do("joystick 0 1", "wait 0.6", "joystick 0 0");
        Assert.Equal(1, PlayerPrefs.GetInt("isTutorialCompleted"));
        Assert.True(Play.Shown("TutorialMsgText") && !Play.Shown("Step3Text"));
        // The completion message is gone 2.5 s later.
        Play.Do("wait 2.5");
        Assert.False(Play.Shown("TutorialMsgText"));
    }

    [Fact]
    public void L10_PauseStopsTheLevelAndFocusLossPausesAfterTheFade()
    {
        Play.Level();
        Play.Do("wait 0.5");
        // Losing focus early in the level does not pause, because focus pausing is still off
        // during the scene fade.
        Engine.SetFocus(false);
        Assert.False(PauseGame.Paused);
        Play.Do("GameplayManager Pause");
        Assert.True(PauseGame.Paused && Play.Shown("PausePanel"));
        Vector3 at = Enemy(1).transform.position;
        // While paused, Enemy1 does not move for 2 s; a second after Resume it has moved.
        Play.Do("wait 2");
        Assert.Equal(at, Enemy(1).transform.position);
        Play.Do("GameplayManager Resume", "wait 1");
        Assert.False(Play.Shown("PausePanel"));
        Assert.NotEqual(at, Enemy(1).transform.position);

        Assert.True(Play.Get<PauseGame>("GameplayManager").checkFocusPause);
        // Once focus pausing is on, losing focus pauses the game and sets the time scale to 0.
        Engine.SetFocus(false);
        Assert.True(PauseGame.Paused);
        Assert.Equal(0, Time.timeScale);

        // Home loads scene 0 on the levels panel and sets the time scale back to 1.
        Play.Do("GameplayManager Home", "wait 0.1");
        Assert.Equal(0, Engine.loadedScene);
        Assert.True(Play.Shown("LevelsPanel") && !Play.Shown("MainmenuPanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void L11_EnemyFriendsAreCollectedAndAlerted()
    {
        Play.Level();
        // With Enemy2 at identity rotation, it is Enemy1's one friend within 0.1 s, and 0.3 s
        // later it targets the player too.
        Play.Obj("Enemy2").transform.rotation = Quaternion.identity;
        Play.Do("wait 0.1");
        Assert.Equal(new[] { Enemy(2).transform }, Play.Get<EnemyNotification>("Enemy1").enemyFriends);
        Play.Do("wait 0.3");
        Assert.Same(Player.transform, Enemy(2).FOV_Component.playerTarget);

        // Another enemy comes and goes, then a second one named Enemy2: still one Enemy2, and
        // none once that name leaves.
        GameObject other = EnemyNamed("Enemy3", Enemy(1).transform.position), twin = EnemyNamed("Enemy2", new Vector3(40, 0, 40));
        Play.Do("wait 0.1");
        other.transform.position = new Vector3(40, 0, 40);
        Play.Do("wait 0.1");
        twin.transform.position = Enemy(1).transform.position;
        Play.Do("wait 0.1");
        Assert.Equal(new[] { Enemy(2).transform }, Play.Get<EnemyNotification>("Enemy1").enemyFriends);
        Enemy(2).transform.position = new Vector3(40, 0, 40);
        Play.Do("wait 0.1");
        // Moving the real Enemy2 away empties the list, though the twin named Enemy2 still stands
        // by Enemy1.
        Assert.Empty(Play.Get<EnemyNotification>("Enemy1").enemyFriends);
    }
}
