// The rules that the jobs rest on: aiming angles, the enemy's range and difficulty stats, the shop's
// star tiers.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    [Fact]
    public void PlayerClampAngleMapsUpwardPitchAndCapsDownward()
    {
        // Level() starts level 0 with the tutorial marked done, so the player object exists and no
        // tutorial state is in the way.
        Play.Level();
        CustomControls player = Play.Get<CustomControls>("Player");
        Assert.Equal(-30, player.ClampAngle(330, -30, 30));
        Assert.Equal(-10, player.ClampAngle(350, -30, 30));
        // Up stays from the last upward angle: 200 counts as looking up.
        Assert.Equal(-30, player.ClampAngle(200, -30, 30));
        Assert.Equal(10, player.ClampAngle(10, -30, 30));
        Assert.Equal(29, player.ClampAngle(45, -30, 30));
        // The same 200 now clamps to 29 because the last calls went downward (10, then 45), so
        // ClampAngle's answer depends on the side of the previous call.
        Assert.Equal(29, player.ClampAngle(200, -30, 30));
    }

    [Fact]
    public void EnemyClampAngleAlsoSwitchesToShootingWhenThePlayerIsNotInSight()
    {
        Play.Level();
        // Turning detection off puts the enemy in the not-in-sight case, where an out-of-range
        // angle should set isLocked.
        Play.Obj("Enemy1").GetComponent<FieldOfView>().detect = false;
        EnemyController enemy = Play.Get<EnemyController>("Enemy1");
        Animator anim = Play.Get<Animator>("Enemy1");
        Assert.Equal(-30, enemy.ClampAngle(330, -30, 30));
        Assert.False(anim.GetBool("isLocked"));
        // 260 lies outside both ranges, so it clamps to -30 and flips isLocked to true, while 330
        // above only clamps.
        Assert.Equal(-30, enemy.ClampAngle(260, -30, 30));
        Assert.True(anim.GetBool("isLocked"));
        // isLocked is reset so the next two checks show that 20, which is in range, leaves it
        // false and 40, which is capped at 29, sets it again.
        anim.SetBool("isLocked", false);
        Assert.Equal(20, enemy.ClampAngle(20, -30, 30));
        Assert.False(anim.GetBool("isLocked"));
        Assert.Equal(29, enemy.ClampAngle(40, -30, 30));
        Assert.True(anim.GetBool("isLocked"));
    }

    [Fact]
    public void EnemyRangeScalesTheDistanceByTheAlertRadius()
    {
        Play.Level();
        // A 0.3 second wait lets the enemy finish its setup before its range is read.
        Play.Do("wait 0.3");
        EnemyController enemy = Play.Get<EnemyController>("Enemy1");
        Assert.False(enemy.CheckShootRange());
        enemy.transform.position = new Vector3(0, 0, 14);
        Assert.True(enemy.CheckShootRange());
        // With the same distance of 14, a radius of 200 puts the player out of range.
        enemy.FOV_Component.alertRadius = 200;
        Assert.False(enemy.CheckShootRange());
    }

    [Fact]
    public void DifficultyPicksEachEnemyTypesStats()
    {
        // Difficulty 1 comes in through PlayerPrefs, and SetDifficulty reads it again each time it
        // is called.
        Play.Level(0, 1);
        EnemyController enemy = Play.Get<EnemyController>("Enemy2");
        Assert.Equal(0.85f, enemy.normalSpeed);
        Assert.Equal(3.8f, enemy.fireDelay);
        Assert.Equal(6, enemy.knifeAtHand.GetComponent<KnifeDamage>().damage);
        enemy._enemyType = EnemyController.EnemyType.Enemy3Tower;
        enemy.SetDifficulty();
        Assert.Equal(0.8f, enemy.normalSpeed);
        Assert.Equal(3.5f, enemy.fireDelay);
        Assert.Equal(180, enemy.FOV_Component.viewAngle);
        Assert.Equal(8, enemy.arrowPrefab.GetComponent<Arrow>().enemyArrowDamage);

        // The pref is changed after load, so only the explicit SetDifficulty call picks up 5.
        PlayerPrefs.SetInt("Difficulty", 5);
        enemy._enemyType = EnemyController.EnemyType.Enemy0;
        enemy.SetDifficulty();
        Assert.Equal(0.8f, enemy.normalSpeed);
    }

    [Fact]
    public void ShopTiersOpenAtTheirStarsAndOwnedItemsStayUsable()
    {
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("PlayerStars", 12);
            // Bow 5 is marked bought even though 12 stars don't reach its tier.
            PlayerPrefs.SetInt("bowPurchaseStatus5", 1);
        });
        Assert.False(Play.Shown("CharacterLock1"));
        Assert.True(Play.Shown("CharacterLock2"));
        Assert.False(Play.Shown("ArrowLock1"));
        Assert.True(Play.Shown("BowLock1"));
        // The first bow tier asks for 13 stars, one more than the 12 set above.
        Assert.Equal("需达 13", Play.Text("BowStars1"));
        Assert.False(Play.Shown("BowLock5"));
        Assert.True(Play.Get<Button>("Bow5").interactable);
        // An owned item shows no price, and its button stays usable.
        Assert.Equal("", Play.Text("BowPrice5"));
        Assert.Equal("1000金币", Play.Text("BowPrice1"));
        Assert.Equal(Color.red, Play.Get<Text>("BowPrice1").color);
    }
}
