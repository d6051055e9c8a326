/*
 * Drives the game headlessly through a simulated engine. Each test starts in the Menu scene,
 * presses menu buttons through Program.Button, steps the engine frame by frame, injects mouse and
 * key input, then checks named objects, component fields and the current scene. The test's own
 * time arithmetic counts 30 frames per second. Aim turns world points into mouse positions. Fire
 * and WalkTo build on Aim, so the tests can shoot at and walk to places in the world.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time, each from a fresh start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test re-registers the scenes, restarts
    /// in Menu and has one frame already run before its first step.
    /// </summary>
    public GameTests()
    {
        Scenes.Register();
        Engine.Start("Menu");
        Engine.Frame();
    }

    static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Clones are named with a "(Clone)" suffix, so callers pass the full name; unlike Find, this
    /// returns every match, or an empty array.
    /// </summary>
    static GameObject[] All(string name) => Engine.objects.Where(o => o.name == name).ToArray();
    static PlayerController Player(int number) => Find("Character" + number).GetComponent<PlayerController>();
    static GameController Controller => Find("GameController").GetComponent<GameController>();
    /// <summary>
    /// A sound name missing from the array makes Array.Find return null, and reading source then
    /// throws.
    /// </summary>
    static bool Playing(string sound) => Array.Find(AudioManager.instance.sounds, s => s.name == sound).source.isPlaying;
    static string Money => Find("Money").GetComponent<Text>().text;

    static void Aim(Vector3 target)
    {
        // The screen point's z is dropped, because only x and y reach the mouse.
        var pointer = Camera.main.WorldToScreenPoint(target);
        Engine.SetMouse(pointer.x, pointer.y);
    }

    // One round: a click, then the shot's animation of two sprites of 8 frames.
    static void Fire(Vector3 target)
    {
        Aim(target);
        Engine.Click(0);
        Frames(16);
    }

    /// <summary>
    /// The key stays down for exactly the given number of frames and is released after the last
    /// one.
    /// </summary>
    static void Hold(KeyCode key, int frames)
    {
        Engine.Press(key);
        Frames(frames);
        Engine.Release(key);
    }

    // The playing character faces the target and walks forward until it is there.
    static void WalkTo(Vector3 target)
    {
        // The transform is read once, so a turn change during the walk does not switch which
        // character is tracked.
        var walker = Controller.CurrentPlayer().transform;
        Engine.Press(KeyCode.UpArrow);
        // The walk stops within 0.3 units or after 300 frames; it does not assert arrival, so
        // callers check the outcome.
        for (int i = 0; i < 300 && (walker.position - target).magnitude > 0.3f; i++) {
            // Re-aiming every frame keeps the facing on the target as the character moves, since
            // forward follows the mouse.
            Aim(target);
            Engine.Frame();
        }
        Engine.Release(KeyCode.UpArrow);
    }

    [Fact]
    public void PlayLoadsMainWithSceneryOnItsGridAndCharacter1First()
    {
        Assert.Equal("$ 0", Money);
        Program.Button("Play");
        Assert.Equal("Main", Engine.scene);
        var scenery = Engine.objects.Where(o => o.name is "Bush(Clone)" or "Rock(Clone)" or "Paper(Clone)" or "Can(Clone)").ToList();
        Assert.NotEmpty(scenery);
        // Scenery sits only on a grid of x in {-4, -2, 0, 2} and y in {3, 1.5, 0, -1.5}.
        Assert.All(scenery, o => Assert.Contains(o.transform.position.x, new[] { -4f, -2, 0, 2 }));
        Assert.All(scenery, o => Assert.Contains(o.transform.position.y, new[] { 3f, 1.5f, 0, -1.5f }));
        Assert.True(Player(1).canPlay);
        Assert.False(Player(2).canPlay);
        Assert.Equal(Find("Character1"), Find("MainCamera").GetComponent<FollowCharacter>().character);
        Frames(60);
        // Sixty frames later the camera has moved toward Character1 but has not fully reached it.
        Assert.InRange(Find("MainCamera").transform.position.x, -2, -1.5f);
    }

    [Fact]
    public void MuteResumesOnlyWhatWasPlayingAndTheMusicTurnsOffAndOn()
    {
        Assert.True(Playing("MainTheme"));
        Program.Button("MusicOff");
        Assert.False(Playing("MainTheme"));
        // Mute and then Unmute does not restart the theme, because it was already off when muted.
        Program.Button("Mute");
        Program.Button("Unmute");
        Assert.False(Playing("MainTheme"));
        Program.Button("MusicOn");
        Assert.True(Playing("MainTheme"));
        Program.Button("Mute");
        Assert.False(Playing("MainTheme"));
        // MusicOn while muted stays silent, and the following Unmute is what starts it.
        Program.Button("MusicOn");
        Assert.False(Playing("MainTheme"));
        Program.Button("Unmute");
        Assert.True(Playing("MainTheme"));
    }

    [Theory]
    [InlineData("WASD", KeyCode.W, KeyCode.Z)]
    [InlineData("ZQSD", KeyCode.Z, KeyCode.W)]
    public void TheLayoutPicksTheLetterThatMovesThePlayingCharacter(string layout, KeyCode up, KeyCode other)
    {
        Program.Button(layout);
        Program.Button("Play");
        var playing = Find("Character1").transform;
        var waiting = Find("Character2").transform.position;
        // Aiming straight up makes forward movement run along +y.
        Aim(playing.position + new Vector3(0, 10, 0));
        Hold(other, 10);
        Assert.Equal(0, playing.position.y, 3);
        Hold(up, 10);
        // Ten frames with the layout's up letter move the character about one unit.
        Assert.Equal(1, playing.position.y, 1);
        Assert.Equal(waiting, Find("Character2").transform.position);
    }

    [Fact]
    public void ClicksFireTheMagazineThenTheDrySoundAndARightClickPassesTheTurn()
    {
        Program.Button("Play");
        var character = Player(1);
        // A right click before any shot leaves the turn with Character1.
        Engine.Click(1);
        Engine.Frame();
        Assert.True(character.canPlay);
        Aim(character.transform.position + new Vector3(5, 5, 0));
        Engine.Click(0);
        Engine.Frame();
        var bullet = Assert.Single(All("Bullet(Clone)")).transform;
        // Target (+5, +5) lies 45 degrees right of up, so z is -45, read back as 315.
        Assert.Equal(315, character.transform.rotation.eulerAngles.z, 1);
        Assert.Equal(315, bullet.rotation.eulerAngles.z, 1);
        var start = bullet.position;
        Frames(15);
        // Equal x and y travel means the bullet flies diagonally along its facing, more than 3
        // units in 15 frames.
        Assert.Equal(bullet.position.x - start.x, bullet.position.y - start.y, 2);
        Assert.True(bullet.position.x - start.x > 3);
        Fire(new Vector3(-2, 10, 0));
        Fire(new Vector3(-2, 10, 0));
        // Three shots empty the magazine, and the fourth click below only plays Dry and adds no
        // bullet.
        Assert.False(character.isLoaded);
        Engine.Click(0);
        Engine.Frame();
        Assert.True(Playing("Dry"));
        Assert.Equal(3, All("Bullet(Clone)").Length);
        // After shooting, a right click passes the turn, and the camera switches to Character2.
        Engine.Click(1);
        Engine.Frame();
        Assert.False(character.canPlay);
        Assert.True(Player(2).canPlay);
        Assert.Equal(Find("Character2"), Find("MainCamera").GetComponent<FollowCharacter>().character);
    }

    [Fact]
    public void ShiftDashesForItsFramesAndTheNextDashWaitsTwoSeconds()
    {
        Program.Button("Play");
        var character = Player(1);
        float speed = character.speed;
        Hold(KeyCode.LeftShift, 7);
        // The boost lasts through the seven held frames and ends on the next frame.
        Assert.Equal(speed * character.dashBoost, character.speed);
        Engine.Frame();
        Assert.Equal(speed, character.speed);
        // Fifty-five idle frames after the dash ends are still short of the wait, so this press is
        // ignored; four more frames cross it.
        Frames(55);
        Hold(KeyCode.LeftShift, 1);
        Assert.Equal(speed, character.speed);
        Frames(4);
        Hold(KeyCode.LeftShift, 1);
        Assert.Equal(speed * character.dashBoost, character.speed);
    }

    [Fact]
    public void EnnemiesComeAt5SecondsFaceTheNearerCharacterWanderDieToABulletAndBringTheBoss()
    {
        Program.Button("Play");
        // Nothing spawns during the first 148 frames after Play; three more frames reach 5 seconds
        // and bring two enemies.
        Frames(148);
        Assert.Empty(All("Ennemy(Clone)"));
        Frames(3);
        // Sorting by y puts the lower enemy at index 0 and the upper one at index 1.
        var ennemies = All("Ennemy(Clone)").OrderBy(e => e.transform.position.y).ToArray();
        Assert.Equal(2, ennemies.Length);
        // The lower enemy faces up (0) and the upper one faces down (180).
        Assert.Equal(0, ennemies[0].transform.rotation.eulerAngles.z, 1);
        Assert.Equal(180, ennemies[1].transform.rotation.eulerAngles.z, 1);
        Frames(45);
        Assert.True(ennemies[0].transform.position.y > -13.8f, "the lower one wanders up, toward the centre");
        Assert.True(ennemies[1].transform.position.y < 13.8f, "the upper one wanders down, toward the centre");
        Fire(ennemies[1].transform.position);
        Frames(60);
        // One kill earns between 10 and 11, and the Money text shows the value after "$ ".
        Assert.InRange(Controller.earnedMoney, 10, 11);
        Assert.Equal("$ " + Controller.earnedMoney, Money);
        Assert.Single(All("BloodPool(Clone)"));
        Assert.Single(All("Heal(Clone)"));
        Fire(ennemies[0].transform.position);
        Frames(245);
        // After the second kill and 245 frames, the third enemy is the one whose canPlay is set.
        var third = All("Ennemy(Clone)").First(e => e.GetComponent<IAEnnemy>().canPlay);
        Assert.Empty(All("Boss(Clone)"));
        Fire(third.transform.position);
        Frames(40);
        Assert.Single(All("Boss(Clone)"));
        // The boss arrives after the third kill, and the kill count goes back to 0.
        Assert.Equal(0, Controller.killedEnnemies);
    }

    [Fact]
    public void TheHealItemHealsBothUpToTheirMaximumAndThePointsItemPays100At30Seconds()
    {
        Program.Button("Play");
        Fire(Find("Character2").transform.position);
        // One hit costs a point of health, taking Character2 from 4 to 3.
        Assert.Equal(3, Player(2).healthPoints);
        Frames(140);
        Fire(All("Ennemy(Clone)").First(e => e.transform.position.y > 0).transform.position);
        Frames(30);
        WalkTo(Assert.Single(All("Heal(Clone)")).transform.position);
        Assert.Empty(All("Heal(Clone)"));
        // The heal restores Character2 to 4 and leaves Character1 at 4, so neither rises above its
        // maximum.
        Assert.Equal(4, Player(1).healthPoints);
        Assert.Equal(4, Player(2).healthPoints);
        WalkTo(new Vector3(-2, 0, 0));
        float money = Controller.earnedMoney;
        // The cast truncates the frame count, which stops just before 29.9 seconds; at Engine.time
        // 20, (9.9 × 30) gives 297 frames.
        Frames((int)((29.9 - Engine.time) * 30));
        Assert.Empty(All("Points(Clone)"));
        Frames(6);
        // Where it lands on a character, that one has taken it already.
        foreach (var points in All("Points(Clone)")) WalkTo(points.transform.position);
        Assert.Empty(All("Points(Clone)"));
        // The total rises by exactly 100 however many Points objects fell.
        Assert.Equal(money + 100, Controller.earnedMoney);
    }

    // Character1 hits Character2 three times, Character2 spends its magazine (on an ennemy when
    // earning), then Character1's fourth hit kills it.
    static void Match(bool earning)
    {
        Program.Button("Play");
        var target = Find("Character2").transform.position;
        // Three hits leave Character2 alive, and the right click then hands it the turn.
        for (int i = 0; i < 3; i++) Fire(target);
        Engine.Click(1);
        Engine.Frame();
        if (earning) {
            // Waiting 110 frames lets the enemies appear before one below the middle is shot.
            Frames(110);
            Fire(All("Ennemy(Clone)").First(e => e.transform.position.y < 0).transform.position);
            Frames(30);
            Assert.True(Controller.earnedMoney > 0);
        }
        // These shots go to x 20 so they hit nothing, and the loop stops once the magazine is
        // empty.
        for (int i = 0; i < 3 && Player(2).isLoaded; i++) Fire(new Vector3(20, 0, 0));
        Engine.Click(1);
        Engine.Frame();
        Assert.False(Player(2).isDead);
        Fire(target);
        Assert.True(Player(2).isDead);
    }

    [Fact]
    public void FourHitsKillAndTheMenuKeepsTheBestEarnings()
    {
        Match(true);
        float best = Controller.earnedMoney;
        // Thirty frames after death the Dead sprite shows; thirty more switch to GameOver.
        Frames(30);
        Assert.Equal("Dead", Player(2).deathRenderer.sprite.name);
        Assert.Equal("Main", Engine.scene);
        Frames(30);
        Assert.Equal("GameOver", Engine.scene);
        Program.Button("BackToMenu");
        Assert.Equal("$ " + best, Money);
        Match(false);
        Frames(60);
        Program.Button("BackToMenu");
        // The second match earns nothing, yet the menu still shows the first match's higher total.
        Assert.Equal("$ " + best, Money);
    }

    [Fact]
    public void TheGridSortsChancesIntoCumulativeRangesAndScalesTheWeightOfNothing()
    {
        Program.Button("Play");
        // The chances {1, 2} turn into the cumulative ranges {1, 3}, and the weight of nothing
        // becomes 3.
        Assert.Equal(new[] { 1f, 2 }, Controller.randomObjects.Select(o => o.spawnChance));
        Assert.Equal(new[] { 1f, 3 }, Controller.randomObjects.Select(o => o.spawnRange));
        Assert.Equal(3, Controller.chanceOfNothing);
        Assert.Equal(3, Controller.shitChanceOfNothing);
    }

    [Fact]
    public void SetIfNullTakesZeroAsUnset()
    {
        float unset = 0, set = 2;
        int count = 0;
        // Zero counts as unset for both float and int, and the call returns the resulting value.
        Assert.Equal(5, Variables.SetIfNull(ref unset, 5));
        Assert.Equal(2, Variables.SetIfNull(ref set, 5));
        Assert.Equal(7, Variables.SetIfNull(ref count, 7));
    }

    [Fact]
    public void TheHatGrowsAsHealthFalls()
    {
        Program.Button("Play");
        var character = Player(1);
        // Each lost point of health raises the hat by one step, and health 0 keeps Hat4 like
        // health 1.
        foreach (var (health, hat) in new[] { (4f, "Hat1"), (3f, "Hat2"), (2f, "Hat3"), (1f, "Hat4"), (0f, "Hat4") }) {
            character.healthPoints = health;
            character.RefreshHat();
            Assert.Equal(hat, character.hat.sprite.name);
        }
    }

    [Fact]
    public void TheBloodPoolAdvancesEvery13FramesAndHoldsItsLastFrame()
    {
        Program.Button("Play");
        // The prefab is reached through the spawner's ennemy1, so no enemy needs to die first.
        var prefab = Find("EnnemySpawner").GetComponent<SpawnEnnemies>().ennemy1.GetComponent<IAEnnemy>().bloodPool;
        var spill = GameObject.Instantiate(prefab, new Vector3(), Quaternion.identity).GetComponent<Spill>();
        Frames(12);
        Assert.Equal("BloodPool", spill.myRenderer.sprite.name);
        Frames(1);
        // The sprite changes on the 13th frame, and after 113 frames it still holds BloodPool3.
        Assert.Equal("BloodPool2", spill.myRenderer.sprite.name);
        Frames(100);
        Assert.Equal("BloodPool3", spill.myRenderer.sprite.name);
    }

    [Fact]
    public void TheCameraEasesTowardTheCharacterWithZPinned()
    {
        Program.Button("Play");
        var camera = Find("MainCamera").transform;
        // Subtracting (0, 0, 10) removes the camera's pinned -10 z offset, so Gap measures only
        // the distance in the plane.
        float Gap() => (Find("Character1").transform.position - camera.position - new Vector3(0, 0, 10)).magnitude;
        float before = Gap();
        Engine.Frame();
        float after = Gap();
        Engine.Frame();
        Assert.True(after < before);
        // Each step covers less ground than the one before it, which is what easing toward the
        // character looks like.
        Assert.True(after - Gap() < before - after);
        Assert.Equal(-10, camera.position.z);
    }
}
