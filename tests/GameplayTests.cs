/*
 * Plays the Gameplay scene as a player would, through the fixture's script lines: taps, presses,
 * drags, waits and field sets. Each round starts from the fixture's fixed seed and fresh save
 * folder, so where birds and pickups appear is repeatable. Results are read from HUD Text
 * components, from the log lines the game prints, and from private fields reached by reflection.
 * Timing-dependent checks poll one frame at a time through Host.Step with a time limit, instead of
 * waiting a fixed time. Shooting helpers re-aim before every shot, because targets keep moving
 * between frames.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Gameplay scene's jobs, J11 to J19, and the round statistics (J7).</summary>
public class GameplayTests : GameTest
{
    /// <summary>
    /// GetField never returns private fields declared on a base class, so the search climbs from
    /// the runtime type through each base type with DeclaredOnly. The first match wins, so a field
    /// in a subclass hides a base field with the same name. It throws ArgumentException naming the
    /// field when no type declares it.
    /// </summary>
    static object Field(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new ArgumentException(name);
    }

    /// <summary>
    /// Host.Objects holds only objects active in the hierarchy, so killed or deactivated birds drop
    /// out. Each read builds a fresh array.
    /// </summary>
    static Bird[] Birds => Host.Objects.Select(g => g.GetComponent<Bird>()).Where(b => b != null).ToArray();
    /// <summary>
    /// This is the viewport point aimed at: the bird's position plus the offset Bird defines for
    /// its hit box.
    /// </summary>
    static Vector2 HitBox(Bird b) => Viewport(b.gameObject, Bird.birdOriginViewportOffset);

    /// <summary>Waits up to the given seconds for a condition, a frame at a time.</summary>
    static bool WaitFor(Func<bool> condition, float seconds)
    {
        // This counts 60 steps per second of the limit, so 40 seconds allows up to 2400 steps. The
        // condition is checked before each step and once more after the last one.
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition()) return true;
            Host.Step();
        }
        return condition();
    }

    /// <summary>Aims at the target and fires single shots until the condition holds.</summary>
    void ShootAt(Func<Vector2> target, Func<bool> done, int shots = 12)
    {
        // Each shot presses and releases Shot, then waits 0.3 seconds, so an automatic weapon
        // fires about once per press. Aiming is repeated every time because the target moves. The
        // loop stops once done holds or the shots run out, and the caller asserts the result.
        for (int i = 0; i < shots && !done(); i++)
        {
            AimAt(target);
            Play("down Shot", "up Shot", "wait 0.3");
        }
    }

    Bird BirdOnScreen()
    {
        Bird bird = null;
        // The assignment inside the lambda keeps the bird that matched. Only a hit box between 0.2
        // and 0.7 across the viewport counts, so the bird is not about to leave the screen. The
        // test fails if no bird qualifies within 30 seconds.
        Assert.True(WaitFor(() => (bird = Birds.FirstOrDefault(b => HitBox(b).x > 0.2f && HitBox(b).x < 0.7f)) != null, 30));
        return bird;
    }

    [Fact]
    public void J11_DragTurnsThePlayerWithinItsRangesAndMovesTheCrosshair()
    {
        StartRound();
        Transform player = Find("Character").transform;
        Animator animator = player.GetComponent<Animator>();
        Vector2 before = Crosshair;
        Play("drag DragPanel 900 500 1000 700");
        Assert.Equal(187f, player.eulerAngles.y, 1);
        Assert.Equal(14f / 65, animator.GetFloat("xAngle"), 3);
        Assert.True(Crosshair.x > before.x && Crosshair.y > before.y);

        // A drag across the whole panel saturates both axes: yaw stops at 240 degrees and xAngle
        // at 1.
        Play("drag DragPanel 0 0 1900 1000");
        Assert.Equal(240f, player.eulerAngles.y, 1);
        Assert.Equal(1f, animator.GetFloat("xAngle"));
        // Two full drags back to the origin must stop at the lower limits of 150 degrees and 0.
        // The second drag shows that the limit holds.
        Play("drag DragPanel 1900 1000 0 0", "drag DragPanel 1900 1000 0 0");
        Assert.Equal(150f, player.eulerAngles.y, 1);
        Assert.Equal(0f, animator.GetFloat("xAngle"));
    }

    [Fact]
    public void J11_YawNearZeroTurnsAcrossZeroWithoutJumping()
    {
        Start();
        // Vary registers Gameplay before "tap Play", so the rebuilt scene starts with the player
        // at 10 degrees of yaw before any Start runs.
        Vary("Gameplay", () => Find("Character").transform.eulerAngles = new Vector3(0, 10, 0));
        Play("tap Play", "wait 2");
        Transform player = Find("Character").transform;
        Play("drag DragPanel 900 500 600 500");
        // eulerAngles reports angles within 0 to 360, so a turn past zero reads as 349 rather than
        // a negative value. The second drag has to carry on from there, to 340.
        Assert.Equal(349f, player.eulerAngles.y, 1);
        Play("drag DragPanel 900 500 600 500");
        Assert.Equal(340f, player.eulerAngles.y, 1);
    }

    [Fact]
    public void J12_ShootingFiresAtTheFireRateWithEffectsAndSpread()
    {
        StartRound();
        LineRenderer trace = Find("Rifle").GetComponent<LineRenderer>();
        Vector2 part = ((RectTransform)Find("CrosshairPart0").transform).anchoredPosition;
        Play("down Shot");
        // The log must list the shot sound, then the muzzle flash, then the sleeve, in that order.
        // Carriage returns are stripped so the check passes whatever the platform's line ending.
        Assert.Contains("[sound] Rifle shot\n[particles] Rifle MuzzleFlash\n[particles] Rifle Sleeve", Output.Replace("\r", ""));
        Assert.Equal("9", TextOf("Magazine"));
        // The bar scale follows magazine over capacity: 9 of 10 gives 0.9.
        Assert.Equal(0.9f, Find("MagazineBar").transform.localScale.x, 3);
        Assert.True(trace.enabled);
        Assert.True(((RectTransform)Find("CrosshairPart0").transform).anchoredPosition.y > part.y);
        // Holding for 0.4 seconds more fires three further shots, 9 down to 6. After release the
        // count stays at 6, the trace turns off, and the crosshair part returns to where it
        // started.
        Play("wait 0.4", "up Shot");
        Assert.Equal("6", TextOf("Magazine"));
        Play("wait 1");
        Assert.False(trace.enabled);
        Assert.Equal(part, ((RectTransform)Find("CrosshairPart0").transform).anchoredPosition);
        Assert.Equal("6", TextOf("Magazine"));
    }

    [Fact]
    public void J12_SemiAutoShotgunFiresOncePerPressAndEjectsOnReload()
    {
        // A pref named after an item set to 1 is what a purchase leaves behind; J5 checks the same
        // for the hat. So BuySet here equips the Shotgun without buying it.
        PlayerPrefs.SetInt("Shotgun", 1);
        Start();
        Play("tap Shop", "tap Weapons", "tap Next", "tap BuySet", "key Escape", "tap Play", "wait 2");
        // Holding for a full second fires only one shell, and firing ejects no sleeve; the sleeve
        // appears only on reload.
        Play("down Shot", "wait 1");
        Assert.Equal("3", TextOf("Magazine"));
        Assert.DoesNotContain("Shotgun Sleeve", Output);
        Play("up Shot", "down Shot", "up Shot");
        Assert.Equal("2", TextOf("Magazine"));
        Play("tap Reload", "wait 0.1");
        Assert.Contains("[particles] Shotgun Sleeve", Output);
    }

    [Fact]
    public void J13_EmptyMagazineReloadsFromTheReserve()
    {
        StartRound();
        // Holding for 1.2 seconds empties the ten-round magazine. An automatic reload then starts,
        // which locks Shot and Reload and hides the crosshair.
        Play("down Shot", "wait 1.2", "up Shot");
        Assert.Equal("0", TextOf("Magazine"));
        Assert.Contains("[anim] IK Reload", Output);
        Assert.False(Interactable("Shot"));
        Assert.False(Interactable("Reload"));
        Assert.False(Shown("Crosshair"));
        Play("wait 1.5");
        Assert.Equal("10", TextOf("Magazine"));
        Assert.Equal("20", TextOf("Reserve"));
        Assert.True(Interactable("Shot"));
        Assert.True(Shown("Crosshair"));

        // A manual reload after one shot tops up only the round that was used, so the reserve goes
        // from 20 to 19.
        Play("down Shot", "up Shot", "tap Reload", "wait 1.6");
        Assert.Equal("10", TextOf("Magazine"));
        Assert.Equal("19", TextOf("Reserve"));
    }

    [Fact]
    public void J13_NoReserveHoldsTheReloadStateUntilAmmoComes()
    {
        StartRound();
        // Each cycle spends 10 rounds and reloads 10, so after three cycles the magazine is 10 and
        // the reserve is 0. The Reload button stays locked and turns grey.
        for (int i = 0; i < 3; i++) Play("down Shot", "wait 1.2", "up Shot", "wait 1.6");
        Assert.Equal("10", TextOf("Magazine"));
        Assert.Equal("0", TextOf("Reserve"));
        Assert.False(Interactable("Reload"));
        Assert.False(Interactable("Shot"));
        Assert.Equal(new Color(0.4f, 0.4f, 0.4f), Find("Reload").GetComponent<Image>().color);

        Play("down Shot", "up Shot", "tap Reload", "wait 1.6");
        Assert.False(Interactable("Reload"));
        Assert.Equal("9", TextOf("Magazine"));

        GameObject box = null;
        // The box must first appear and fall below 0.9 of the viewport height, so it is on screen
        // and can be aimed at.
        Assert.True(WaitFor(() => (box = Find("AmmoBox")) != null && Viewport(box).y < 0.9f, 40));
        ShootAt(() => Viewport(box), () => TextOf("Reserve") != "0", 8);
        Assert.NotEqual("0", TextOf("Reserve"));
        Assert.True(Interactable("Reload"));
        Assert.True(Interactable("Shot"));
        Assert.Equal(Color.white, Find("Reload").GetComponent<Image>().color);
    }

    [Fact]
    public void J13_AnEmptyReserveAnnouncedOutsideAReloadShowsTheReloadState()
    {
        StartRound();
        WeaponItem weapon = Session.Instance.Player.Weapon;
        // This is the delegate behind the weapon's reserve event, read by reflection. Invoking it
        // directly lets the listeners hear a count while no reload is running. A count of 0 must
        // lock both buttons, and 5 must unlock them.
        var announce = (Action<int>)Field(weapon, "EventOnTotallBulletsChanged");
        announce(0);
        Assert.False(Interactable("Reload"));
        Assert.False(Interactable("Shot"));
        Play("tap Reload", "wait 1.6");
        Assert.False(Interactable("Reload"));
        announce(5);
        Assert.True(Interactable("Reload"));
        Assert.True(Interactable("Shot"));
    }

    [Fact]
    public void J14_AimToggleZoomsAndSwitchesFireAnimation()
    {
        StartRound();
        Animator ik = Find("IK").GetComponent<Animator>();
        Assert.True(ik.GetBool("IdleFire"));
        Play("tap Aim", "wait 1.1");
        // Aiming eases the camera from an orthographic size of 3 down to 1.85. The 1.1 second wait
        // covers that change.
        Assert.Equal(1.85f, Camera.main.orthographicSize, 2);
        Assert.True(ik.GetBool("AimFire"));
        Assert.False(ik.GetBool("IdleFire"));
        Play("tap Aim", "wait 1.1");
        Assert.Equal(3f, Camera.main.orthographicSize, 2);
        Assert.True(ik.GetBool("IdleFire"));
    }

    [Fact]
    public void J15_HitsWoundAndSlowBirdsAndKillsPayTheReward()
    {
        StartRound();
        Bird bird = BirdOnScreen();
        // flighSpeed is private and is read by reflection. Its value before any hit is the
        // baseline that the slowdown and the recovery are measured against.
        float speed = (float)Field(bird, "flighSpeed");
        ShootAt(() => HitBox(bird), () => Output.Contains("[sound] bird hit"));
        Assert.Contains("wound", Output);
        Assert.True((float)Field(bird, "flighSpeed") < speed);
        Play("wait 2.2");
        // Within 2.2 seconds of the wound, the speed must return to the baseline, to three
        // decimals.
        Assert.Equal(speed, (float)Field(bird, "flighSpeed"), 3);

        ShootAt(() => HitBox(bird), () => !bird.gameObject.activeInHierarchy);
        Assert.Contains("[sound] bird kill", Output);
        Assert.Contains("death", Output);
        Assert.Contains("[anim] Main Camera Shake", Output);
        Play("wait 0.5");
        Assert.Equal("1", TextOf("Kills"));
        // The bonus shown is the bird's KillReward plus 5.
        Assert.Equal((bird.KillReward + 5).ToString(), TextOf("KillBonus"));
    }

    [Fact]
    public void J15_DifficultySpawnsFasterFasterAndMoreAdvancedBirds()
    {
        StartRound();
        // The set line changes diffucultSpeed on the Birds object. The 1.5 second wait lets the
        // controller pick it up; after that, difficult must read 1 and spawnAfter 1.5.
        Play("set Birds BirdsController diffucultSpeed 1", "wait 1.5");
        var controller = Find("Birds").GetComponent<BirdsController>();
        Assert.Equal(1f, (float)Field(controller, "difficult"));
        Assert.Equal(1.5f, (float)Field(controller, "spawnAfter"), 1);
        int before = Birds.Length;
        Play("wait 4");
        Bird[] birds = Birds;
        Assert.True(birds.Length >= before + 2);
        // Within 4 seconds at least two more birds appear, and one of them is an AdvancedBird
        // faster than 1.1.
        Assert.Contains(birds, b => b.name == "AdvancedBird" && (float)Field(b, "flighSpeed") > 1.1f);
    }

    [Fact]
    public void J16_EscapedBirdsCostLivesAndGameOverReturnsToTheMenu()
    {
        StartRound();
        Assert.Equal("5", TextOf("Lives"));
        Assert.True(WaitFor(() => TextOf("Lives") == "4", 40));
        // When the last life is lost, time slows below a scale of 1 before the return to Menu.
        // Once Menu is loaded, the scale must be back at 1, and the played-games count must be 1.
        Assert.True(WaitFor(() => Time.timeScale < 1, 120));
        Assert.True(WaitFor(() => Host.ActiveScene == "Menu", 10));
        Play("wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayedGames"));
        Assert.True(Shown("StatisticView"));
    }

    [Fact]
    public void J7_RoundStatisticsShowAndContinueAddsTheEarnings()
    {
        StartRound();
        Bird bird = BirdOnScreen();
        ShootAt(() => HitBox(bird), () => !bird.gameObject.activeInHierarchy);
        // One extra shot at nothing makes shots exceed hits, so accuracy falls below 100.
        Play("down Shot", "up Shot");
        // The counts are read while still in Gameplay, so they can be compared with the statistics
        // view in Menu.
        int shots = StatisticManager.Instance.Shots, hits = StatisticManager.Instance.Hits;
        Assert.True(WaitFor(() => Host.ActiveScene == "Menu", 150));
        Play("wait 0.1");

        Assert.Equal(shots.ToString(), TextOf("Shots"));
        Assert.Equal(hits.ToString(), TextOf("Hits"));
        // Accuracy uses integer division: 3 hits in 5 shots gives 300 / 5 = 60.
        Assert.Equal((hits * 100 / shots).ToString(), TextOf("Accuracy"));
        Assert.Equal("1", TextOf("Kills"));
        int earned = bird.KillReward + 5;
        Assert.Equal(earned.ToString(), TextOf("Earned"));
        MyTime time = StatisticManager.Instance.PlayedTime;
        Assert.Equal(time.minutes.ToString("00") + ":" + time.seconds.ToString("00"), TextOf("Minutes") + ":" + TextOf("Seconds"));

        Play("tap Continue");
        // Cash ends equal to the earnings, because this round began with no cash stored.
        Assert.Equal(earned.ToString(), TextOf("Cash"));
        Assert.False(Shown("StatisticView"));
        Assert.Contains("[ad] shown: ", Output);
    }

    [Fact]
    public void J17_LifePickupAddsALife()
    {
        StartRound();
        int escapes = 0;
        // Escapes are counted during the test, so the expected lives allow for however many birds
        // got away.
        BirdsController.Instance.EventOnBirdEscaped += () => escapes++;
        // At least one escape must happen first, so a life is missing when the pickup is
        // collected.
        Assert.True(WaitFor(() => TextOf("Lives") == "4", 40));
        GameObject life = null;
        Assert.True(WaitFor(() => (life = Find("Life")) != null && Viewport(life).y < 0.9f, 40));
        ShootAt(() => Viewport(life), () => !life.activeInHierarchy, 8);
        Assert.Contains("[particles] Life particles\n[sound] Life pickup", Output.Replace("\r", ""));
        Assert.Contains("[anim] HUD AddLives", Output);
        Assert.Equal(5 - escapes + 1, Session.Instance.Lives);
        Play("wait 0.3");
        Assert.Equal(Session.Instance.Lives.ToString(), TextOf("Lives"));
    }

    [Fact]
    public void J17_APickupThatFallsOffScreenVanishes()
    {
        StartRound();
        // A fall speed of 3 lets the box cross the whole screen within the 5 second limit.
        Play("set Bonuses BonucesDropper fallSpeed 3", "down Shot", "up Shot");
        GameObject box = null;
        Assert.True(WaitFor(() => (box = Find("AmmoBox")) != null, 20));
        Assert.True(WaitFor(() => !box.activeInHierarchy, 5));
        // The box must vanish below the bottom of the viewport without being collected, so the
        // reserve stays at 30.
        Assert.True(Viewport(box).y < 0);
        Assert.Equal("30", TextOf("Reserve"));
    }

    [Fact]
    public void J17_AmmoPickupAddsRandomAmmoCappedAtTheMaximum()
    {
        StartRound();
        // Emptying the magazine and reloading leaves a reserve of 20. That is the base the random
        // bonus is added to.
        Play("down Shot", "wait 1.2", "up Shot", "wait 1.6");
        GameObject box = null;
        Assert.True(WaitFor(() => (box = Find("AmmoBox")) != null && Viewport(box).y < 0.9f, 40));
        ShootAt(() => Viewport(box), () => !box.activeInHierarchy, 8);
        int added = int.Parse(TextOf("AmmoBonus"));
        Assert.True(added > 0);
        Assert.Contains("[anim] HUD AddAmmo", Output);
        Assert.Equal(20 + added, int.Parse(TextOf("Reserve")));
        // The starting 10 in the magazine plus 30 in the reserve, 40 in all, caps what a pickup
        // may raise the total to.
        Assert.True(int.Parse(TextOf("Magazine")) + int.Parse(TextOf("Reserve")) <= 40);
    }

    [Fact]
    public void J18_HudShowsTimerAmmoAndLives()
    {
        StartRound();
        Play("wait 5");
        Assert.Equal("0", TextOf("Minutes"));
        // The separate zero objects supply the leading digit. At 5 seconds both are shown, and at
        // 11 seconds the seconds zero is hidden.
        Assert.True(Shown("MinutesZero"));
        Assert.Equal("5", TextOf("Seconds"));
        Assert.True(Shown("SecondsZero"));
        Play("wait 6");
        Assert.Equal("11", TextOf("Seconds"));
        Assert.False(Shown("SecondsZero"));
        Assert.Equal("10", TextOf("Magazine"));
        Assert.Equal("30", TextOf("Reserve"));
        Assert.Equal("5", TextOf("Lives"));
    }

    [Fact]
    public void J19_SceneryMoves()
    {
        StartRound();
        // A cloud must move more than 0.2 units in a second, and both the windmill and the spinner
        // must turn.
        Transform cloud = Host.Objects.First(g => g.name == "Cloud1").transform;
        Vector3 cloudAt = cloud.position;
        Quaternion windmill = Find("Windmill").transform.localRotation, spinner = Find("Spinner").transform.localRotation;
        Play("wait 1");
        Assert.True((cloud.position - cloudAt).magnitude > 0.2f);
        Assert.NotEqual(windmill, Find("Windmill").transform.localRotation);
        Assert.NotEqual(spinner, Find("Spinner").transform.localRotation);
        // The fog is drawn by a blit, and the stub records the last material used.
        Assert.Equal("FogMaterial", Graphics.lastBlitMaterial.name);
    }

    [Fact]
    public void J3_EscapeShowsTheExitDialogInGameplay()
    {
        StartRound();
        Play("key Escape");
        Assert.True(Shown("ExitView"));
        Play("tap No");
        Assert.False(Shown("ExitView"));
    }
}
