// Plays the level as example/ builds it, with the same frame loop and input: one test for each thing
// a player does, then the rules those rest on.
using System;
using System.IO;
using System.Linq;
using SavedData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    /// <summary>
    /// Screen-pixel taps used across the tests: the first two pick the level's first and second
    /// build spots, and Nothing lands where no spot is, so it clears the selection.
    /// </summary>
    const string Spot1 = "tap 280 340", Spot2 = "tap 480 300", Nothing = "tap 100 100";
    /// <summary>
    /// Re-read by every call to Start, so after a restart it names the newly built level and not
    /// the one the constructor made.
    /// </summary>
    Level level;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test begins on a freshly built Level1
    /// with fresh prefs.
    /// </summary>
    public LevelTests() => Start();

    /// <summary>
    /// Also called again mid-test to rebuild the level in endless or mouse-input mode, or to clear
    /// saved progress.
    /// </summary>
    void Start(bool endless = false, bool mouse = false)
    {
        // The stub PlayerPrefs reads this file on every GetInt, so pointing it at a temp file and
        // deleting it makes each key read 0 and keeps stars and unlocks from leaking between tests
        // or into a real player's save.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "TowerDefenceTests.PlayerPrefs.txt");
        File.Delete(PlayerPrefs.path);
        Play.Start("Level1", endless, mouse);
        level = Level.current;
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Play.Do(command);
        }
    }

    /// <summary>
    /// Steps whole frames, counting each as Engine.frameTime of simulated time, until done holds or
    /// the time runs out, then fails the test if done still does not hold.
    /// </summary>
    static void WaitUntil(Func<bool> done, float seconds = 60)
    {
        for (float t = 0; t < seconds && !done(); t += Engine.frameTime)
        {
            Engine.Frame();
        }
        Assert.True(done());
    }

    /// <summary>
    /// Counts only direct children named as instantiated copies, the prefab name plus "(Clone)".
    /// </summary>
    static int Children(Component parent, string name) => parent.transform.Cast<Transform>().Count(t => t.gameObject.name == name + "(Clone)");

    /// <summary>
    /// The true argument includes inactive children, which is needed because the ring stays hidden
    /// while the spot is not selected.
    /// </summary>
    GameObject Ring(int spot) => level.spots[spot].GetComponentInChildren<BuildingRange>(true).gameObject;

    /// <summary>
    /// Kept in the order APC, tank, armoured car, sell, which the arrays compared against it
    /// follow.
    /// </summary>
    string[] Labels => new[] { level.gui.Apc_Cost.text, level.gui.Tank_Cost.text, level.gui.ArmoredCar_Cost.text, level.gui.Sell_Cost.text };

    void FinishWaves()
    {
        Do("press start");
        WaitUntil(() => level.endPanel.activeSelf);
    }

    [Fact]
    public void LevelStartShowsCoinsAndHeartsAndBlankLabels()
    {
        Assert.Equal("200", level.gm.Money.text);
        Assert.Equal("10", level.gm.Hearts.text);
        // Blank labels hold a single space, not an empty string.
        Assert.All(Labels, label => Assert.Equal(" ", label));
    }

    [Fact]
    public void TutorialShowsTheNextPanelOneSecondAfterAKeyOrATouch()
    {
        GameObject[] panels = level.tutorial.GetComponent<TutorialHandler>().tutorialGOs;
        // After the key, panel 0 is still shown at 0.9 s and panel 1 replaces it by 1.1 s; the
        // later tap on Nothing advances the panels the same way a key does.
        Do("key", "wait 0.9");
        Assert.True(panels[0].activeSelf);
        Do("wait 0.2");
        Assert.True(panels[1].activeSelf && !panels[0].activeSelf);
        Do(Nothing, "wait 1.1");
        Assert.True(panels[2].activeSelf && !panels[1].activeSelf);
    }

    [Fact]
    public void TutorialClosesAfterTheLastPanelAtNormalSpeed()
    {
        // Slowed before the tutorial starts, so the last assertion shows that closing it resets
        // the speed to 1 rather than keeping 0.5.
        Time.timeScale = 0.5f;
        Do("key", "wait 2.1", "key", "wait 2.1", "key", "wait 2.1");
        Assert.False(level.tutorial.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void WavesPlayInOrderAndTheLevelEndsWhenNoEnemyIsLeft()
    {
        Do("press start");
        Assert.False(level.startPanel.activeSelf);
        // Waiting for the second spawn to produce anything means the first spawn's wave is
        // complete, and it should hold exactly 4 enemies.
        WaitUntil(() => level.spawns[1].transform.Cast<Transform>().Any());
        Assert.Equal(4, level.spawns[0].transform.Cast<Transform>().Count());
        WaitUntil(() => level.endPanel.activeSelf);
        Assert.Empty(Play.Enemies());
        // With no towers built, the level ends with 1 of its 10 hearts left.
        Assert.Equal("1", level.gm.Hearts.text);
    }

    [Fact]
    public void SubWaveWaitsItsDelayThenSpawnsItsCountApart()
    {
        // Traced timings: nothing by 1.9 s after start, one enemy by 2.2 s, two by 3.7 s, and by
        // 8.5 s the first spawn holds three Soldiers and one Brute.
        Do("press start", "wait 1.9");
        Assert.Empty(Play.Enemies());
        Do("wait 0.3");
        Assert.Single(Play.Enemies());
        Do("wait 1.5");
        Assert.Equal(2, Play.Enemies().Length);
        Do("wait 4.8");
        Assert.Equal(3, Children(level.spawns[0], "Soldier"));
        Assert.Equal(1, Children(level.spawns[0], "Brute"));
    }

    [Fact]
    public void EndlessSpawnsOneEveryIntervalAndOneAtEverySpawnEachWave()
    {
        Start(endless: true);
        // The 4 s wait before start shows that spawn timing counts from the start press: nothing
        // at 2.9 s, one at 3.1 s, three at 9.9 s and five at 10.1 s.
        Do("wait 4", "press start");
        Assert.False(level.startPanel.activeSelf);
        Do("wait 2.9");
        Assert.Empty(Play.Enemies());
        Do("wait 0.2");
        Assert.Single(Play.Enemies());
        Do("wait 6.8");
        Assert.Equal(3, Play.Enemies().Length);
        Do("wait 0.2");
        Assert.Equal(5, Play.Enemies().Length);
    }

    [Fact]
    public void EnemyWalksThePathTurningAtItsRotationSpeedAndAttacksAtTheEnd()
    {
        level.baseObject.SetActive(false);
        Do("press start");
        WaitUntil(() => Play.Enemies().Any());
        TDEnemy enemy = Play.Enemies()[0];
        Assert.Same(level.spawns[0].transform, enemy.transform.parent);
        Vector3 facing = enemy.transform.forward;
        Engine.Frame();
        // The angle between the unit forward vectors before and after a single frame should equal
        // one fixed step of turning, rotationSpeed times fixedDeltaTime, to 3 decimals.
        Assert.Equal(enemy.rotationSpeed * Time.fixedDeltaTime, Math.Acos(Vector3.Dot(facing, enemy.transform.forward)), 3);
        Do("wait 3");
        Assert.True(Vector3.Distance(new Vector3(1, 0, 0), enemy.transform.forward) < 0.01f);
        WaitUntil(() => enemy.GetComponent<Animator>().GetBool("isAttacking"));
        Vector3 stop = enemy.transform.position;
        // The enemy stops within 1 unit of (16, 0, -6), and the next assertion checks that a
        // further second of attacking leaves it in place.
        Assert.True(Vector3.Distance(new Vector3(16, 0, -6), stop) <= 1);
        Do("wait 1");
        Assert.Equal(stop, enemy.transform.position);
    }

    [Fact]
    public void KilledEnemyPaysOnceAndIsGoneAboutASecondLater()
    {
        Do("press start");
        WaitUntil(() => Play.Enemies().Any());
        Do("wait 0.1");
        TDEnemy enemy = Play.Enemies()[0];
        // The second hit lands on an already dead enemy and must pay nothing, so the coins are 200
        // + 10 = 210 and kills stays at 1.
        enemy.TakeDamage(100);
        enemy.TakeDamage(100);
        Assert.Equal(210, level.gm.Coins);
        Assert.Equal(1, level.gm.kills);
        Assert.True(enemy.GetComponent<Animator>().GetBool("isDead"));
        Do("wait 0.9");
        // Compared with == rather than Assert.Null, because a destroyed object only equals null
        // through the engine's overloaded operator.
        Assert.True(enemy != null);
        Do("wait 0.2");
        Assert.True(enemy == null);
    }

    [Fact]
    public void TapSelectsASpotAndATapOnNothingClearsIt()
    {
        Do(Spot2, Spot1);
        // Each of the two taps on a spot plays one clip on the camera's AudioSource.
        Assert.Equal(2, Camera.main.GetComponent<AudioSource>().played.Count);
        Assert.True(Ring(0).activeSelf);
        Assert.False(Ring(1).activeSelf);
        Assert.True(level.buttons["apc"].activeSelf);
        // Prices on an empty spot are 50, 80 and 40, and the sell label reads 0 because there is
        // nothing to sell.
        Assert.Equal(new[] { "50", "80", "40", "0" }, Labels);
        Do(Nothing);
        Assert.All(Labels, label => Assert.Equal(" ", label));
        Assert.False(level.buttons["apc"].activeSelf);
        Assert.False(Ring(0).activeSelf);
    }

    [Fact]
    public void TapWhilePausedOnlyClosesThePausePanel()
    {
        // The tap on Spot1 only closes the pause panel: no ring is shown and the labels stay
        // blank.
        Do("press pause", Spot1);
        Assert.False(level.pausePanel.activeSelf);
        Assert.False(Ring(0).activeSelf);
        Assert.Equal(" ", level.gui.Apc_Cost.text);
    }

    [Fact]
    public void MouseClickSelectsASpotAndADragPans()
    {
        Start(mouse: true);
        Do(Spot1);
        Assert.Equal("50", level.gui.Apc_Cost.text);
        // Dragging 100 pixels toward smaller x moves the view toward +x, against the finger.
        Do("drag 400 300 300 300");
        Assert.True(level.touch.transform.position.x > 1);
    }

    [Fact]
    public void BuyPlacesTheTowerForItsLevelZeroPrice()
    {
        Do(Spot1, "press apc");
        // 200 - 50 = 150.
        Assert.Equal(150, level.gm.Coins);
        Assert.Equal(BuildPlace.TowerType.APC, level.spots[0].tType);
        Assert.NotNull(level.spots[0].currentTower.GetComponent<BasicTower>());
        // Next APC level costs 75, the other types show "-", and the sell price is 35, which is
        // 70% of 50.
        Assert.Equal(new[] { "75", "-", "-", "35" }, Labels);
    }

    [Fact]
    public void BuyIsRefusedForTooFewCoinsAnotherTypeOrTheTopLevel()
    {
        // The tank press is refused because the spot already holds an APC.
        Do(Spot1, "press apc", "press tank");
        Assert.Equal(BuildPlace.TowerType.APC, level.spots[0].tType);
        Do("press apc", "press apc");
        Assert.Equal(1, level.spots[0].level);
        // The first extra APC press upgrades for 75 (150 → 75); the second is refused with only 75
        // coins left. With 1000 coins, the upgrade to level 2 costs 100 (1000 → 900), and the next
        // press is refused at the top level, shown as MAX.
        Assert.Equal(75, level.gm.Coins);
        level.gm.Coins = 1000;
        Do("press apc", "press apc");
        Assert.Equal(2, level.spots[0].level);
        Assert.Equal(900, level.gm.Coins);
        Assert.Equal("MAX", level.gui.Apc_Cost.text);
    }

    [Fact]
    public void UpgradeReplacesTheTowerWithTheNextLevelForEachType()
    {
        level.gm.Coins = 1000;
        Do(Spot1, "press apc");
        GameObject old = level.spots[0].currentTower;
        Do("press upgrade");
        Assert.Equal(1, level.spots[0].level);
        // Total spent is 50 to buy plus 75 to upgrade, which is 125; the armoured car below sums
        // to 100 the same way.
        Assert.Equal(125, level.spots[0].totalSpendOnCurTower);
        Assert.True(old == null);
        Do(Spot2, "press car", "press upgrade");
        Assert.Equal(1, level.spots[1].level);
        Assert.Equal(100, level.spots[1].totalSpendOnCurTower);
    }

    [Fact]
    public void SellRefundsSeventyPercentTruncatedAndEmptiesTheSpot()
    {
        Do(Spot1, "press apc", "press upgrade", "press sell");
        // 70% of the 125 spent is 87.5, truncated to 87; added to the 75 coins left after buying
        // and upgrading, the total is 162.
        Assert.Equal(75 + 87, level.gm.Coins);
        Assert.Equal(BuildPlace.TowerType.none, level.spots[0].tType);
        Assert.Null(level.spots[0].currentTower.GetComponent<BasicTower>());
        // An empty spot's ring is scaled to 0.
        Assert.Equal(0, Ring(0).transform.localScale.x);
    }

    [Fact]
    public void TowerShootsEnemiesInRangeAndDropsWhatItKilled()
    {
        Do(Spot1, "press apc", "press start");
        BasicTower tower = level.spots[0].currentTower.GetComponent<BasicTower>();
        // The first bullet's target must be among the tower's tracked monsters, and after one
        // frame the bullet flies at height 0.
        WaitUntil(() => tower.GetComponentInChildren<Bullet>() != null);
        Bullet bullet = tower.GetComponentInChildren<Bullet>();
        TDEnemy target = bullet.target.GetComponent<TDEnemy>();
        Assert.Contains(target.gameObject, tower.monsters);
        Engine.Frame();
        Assert.Equal(0, bullet.transform.position.y);
        WaitUntil(() => target.health < 30);
        Assert.Equal(20, target.health);
        WaitUntil(() => target.isDead);
        Assert.DoesNotContain(target.gameObject, tower.monsters);
        // 200 - 50 for the tower, plus 10 for the kill, is 160.
        Assert.Equal(160, level.gm.Coins);

        WaitUntil(() => tower.GetComponentInChildren<Bullet>() != null);
        bullet = tower.GetComponentInChildren<Bullet>();
        // Destroying the target of a bullet in flight must remove that bullet within 0.1 s.
        UnityEngine.Object.Destroy(bullet.target.gameObject);
        Do("wait 0.1");
        Assert.True(bullet == null);
    }

    [Fact]
    public void EnemyAtTheBaseTakesHeartsAndNoHeartsEndTheLevel()
    {
        Do("press start");
        WaitUntil(() => level.gm.health < 10);
        Assert.Equal("9", level.gm.Hearts.text);
        // The enemy that reached the base counts as dead after taking one heart.
        Assert.Single(Play.Enemies(), enemy => enemy.isDead);
        // Leaving one heart means the next enemy to reach the base takes the last one and opens
        // the end panel.
        level.gm.health = 1;
        WaitUntil(() => level.gm.health < 1);
        Assert.Equal("0", level.gm.Hearts.text);
        Assert.True(level.endPanel.activeSelf);
    }

    [Fact]
    public void LevelEndShowsOncePausedAndKeepsTheBestStars()
    {
        FinishWaves();
        // Ending with 1 heart pauses the game and gives 1 star: one star in the complete colour
        // and two in the fail colour, unlocks level index 2 and saves 1 star for index 0.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, level.end.starsForLevel);
        Color[] colours = level.endPanel.transform.Cast<Transform>().Select(t => t.GetComponent<Image>()).Where(i => i != null).Select(i => i.color).ToArray();
        Assert.Equal(new[] { level.end.StarCompleteColor, level.end.StarFailColor, level.end.StarFailColor }, colours);
        Assert.Equal(1, PlayerPrefs.GetInt(string.Format(ImportantStrings.s_Unlocked, 2)));
        Assert.Equal(1, PlayerPrefs.GetInt(string.Format(ImportantStrings.s_Stars, 0)));
        level.gm.health = 10;
        // Showing the panel a second time, even with full health, must not change the stars
        // already awarded.
        level.end.DisplayGameOverPanel();
        Assert.Equal(1, level.end.starsForLevel);

        // Play.Start is called directly rather than Start, so the saved prefs survive; losing this
        // replay with 0 stars must keep the best result of 1.
        Play.Start("Level1", false, false);
        Level.current.gm.TakeDamage(10);
        Assert.Equal(1, PlayerPrefs.GetInt(string.Format(ImportantStrings.s_Stars, 0)));
    }

    [Theory]
    [InlineData(10, 3)]
    [InlineData(6, 2)]
    [InlineData(5, 1)]
    [InlineData(0, 0)]
    public void StarsFollowTheHeartsLeft(float health, int stars)
    {
        // Hearts map to stars as traced: 10 gives 3, 6 gives 2, 5 gives 1 and 0 gives 0.
        level.gm.health = health;
        level.end.SetStarAmount();
        Assert.Equal(stars, level.end.starsForLevel);
    }

    [Fact]
    public void NextLevelLoadsOnlyWhenUnlocked()
    {
        level.gm.TakeDamage(10);
        Do("press next");
        // After a loss nothing is unlocked, so next stays on Level1 with the game still paused.
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Time.timeScale);
        // Start deletes the prefs, so the unlock that lets next load Level2 comes only from this
        // run's win; Level2 then begins unpaused with 200 coins.
        Start();
        FinishWaves();
        Do("press next");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("200", Level.current.gm.Money.text);
    }

    [Fact]
    public void PauseFreezesTheGameAndResumesAtTheSpeedItHad()
    {
        Do("press start", "wait 2.5");
        // Slowed before pausing, so unpausing must restore 0.5 rather than 1; while paused, the
        // enemy must not move.
        Time.timeScale = 0.5f;
        Do("press pause");
        Vector3 at = Play.Enemies()[0].transform.position;
        Do("wait 1");
        Assert.True(level.pausePanel.activeSelf);
        Assert.Equal(at, Play.Enemies()[0].transform.position);
        Do("press pause");
        Assert.False(level.pausePanel.activeSelf);
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void SwipeMovesTheCameraAgainstTheFingerAndAShortOneIsATap()
    {
        Transform view = level.touch.transform;
        Do("drag 400 300 390 300");
        // A 10-pixel drag counts as a tap and leaves the view at (0, 20, 0); the longer drag
        // toward smaller x and y moves it toward +x and +z.
        Assert.Equal(new Vector3(0, 20, 0), view.position);
        Do("drag 400 300 300 250");
        Assert.True(view.position.x > 1 && view.position.z > 0.5f);
    }

    [Fact]
    public void TowerButtonsGoInAndOutTogetherOnceEachWay()
    {
        TowerButtonsTransition buttons = level.buttonAnim;
        // Replaced with a fresh inactive object so that the effect of SingleTransitionIN can be
        // seen: it stays off after the buttons go in and turns on after they go out.
        buttons.TransitionObject = new GameObject("Single button");
        buttons.TransitionObject.SetActive(false);
        buttons.TransitionInAll();
        Assert.All(buttons.TowerButtons, button => Assert.True(button.activeSelf));
        buttons.SingleTransitionIN();
        Assert.False(buttons.TransitionObject.activeSelf);
        buttons.TransitionOutAll();
        Assert.All(buttons.TowerButtons, button => Assert.False(button.activeSelf));
        buttons.SingleTransitionIN();
        Assert.True(buttons.TransitionObject.activeSelf);
    }

    [Fact]
    public void RangeRingIsSizedByTheTowersRangeAndFlat()
    {
        Assert.Equal(0, Ring(0).transform.localScale.x);
        Do(Spot1, "press apc");
        // The ring is scaled to the tower's range on x and z (5 for a level-0 APC, 6 after an
        // upgrade) and to 0.1 on y, keeping it flat.
        Assert.Equal(new Vector3(5, 0.1f, 5), Ring(0).transform.localScale);
        Do("press upgrade");
        Assert.Equal(6, Ring(0).transform.localScale.x);
    }

    [Fact]
    public void ShowUITogglesTheSpotsRing()
    {
        // Each ShowUI call flips the ring, so two calls turn it on and then off again.
        level.spots[0].ShowUI();
        Assert.True(Ring(0).activeSelf);
        level.spots[0].ShowUI();
        Assert.False(Ring(0).activeSelf);
    }
}
