/*
 * Plays the Menu scene from launch through the shop, the exit and rating dialogs, button sounds
 * and Inspector colour edits. It checks state in three places: HUD texts, the text dump from
 * Game.Screen, and the game's log lines. PlayerPrefs values set before Start seed the launch
 * state, and Restart on the same save folder checks that purchases and colours persist. Vary
 * rebuilds a scene with a change applied before it starts, which lets a test cover setups the
 * example's scenes do not have. One test calls ItemColors directly on a hand-built mesh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Menu scene's jobs, J1 to J10, played through the example's scenes.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// This picks the one line of the screen dump that starts with "shown item". First throws if
    /// the dump has no such line, which fails the test.
    /// </summary>
    string ShownItemColours => Screen().Split('\n').First(l => l.StartsWith("shown item"));

    [Fact]
    public void J1_LaunchFadesOutShowsCashDefaultItemsAndInitialisesAds()
    {
        // Cash is set before Start, so the menu reads 75 when it launches.
        PlayerPrefs.SetInt("Cash", 75);
        Start();

        Assert.Contains("[anim] Fader FadeOut", Output);
        Assert.Equal("75", TextOf("Cash"));
        Assert.Contains("wears: pants Jeans (mesh Jeans), shirt T-Shirt (mesh T-Shirt), shoes Boots (mesh Boots), belt Belt (mesh Belt), " +
            "hat Cap (on Head), glasses nothing, beard nothing, weapon Rifle (on RightHand)", Screen());
        Assert.Contains("[ad] initialised: interstitial video", Output);
    }

    [Fact]
    public void J2_PlayFadesInThenLoadsGameplay()
    {
        Start();
        // One second after the tap, the fade-in is still running in Menu. By 1.6 seconds, Gameplay
        // is active.
        Play("tap Play", "wait 1");
        Assert.Equal("Menu", Host.ActiveScene);
        Play("wait 0.6");
        Assert.Equal("Gameplay", Host.ActiveScene);
    }

    [Fact]
    public void J2_PlayFadesInWhenTheSceneOpenedWithoutAFade()
    {
        Start();
        // With fadeOutOnStartScene off, the reloaded Menu leaves the Fader hidden. Play must still
        // fade in and reach Gameplay. SceneManager only queues the load, so the wait lets the load
        // happen.
        Vary("Menu", () => Host.Set(Find("Fader").GetComponent<Fader>(), "fadeOutOnStartScene", false));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Play("wait 0.1");
        Assert.False(Shown("Fader"));
        Play("tap Play", "wait 2");
        Assert.Equal("Gameplay", Host.ActiveScene);
    }

    [Fact]
    public void J3_ExitDialogOpensClosesAndQuits()
    {
        Start();
        Play("tap Quit");
        Assert.True(Shown("ExitView"));
        Play("key Escape");
        Assert.False(Shown("ExitView"));

        // Escape with the shop open closes only the shop. Only the next Escape opens the exit
        // dialog.
        Play("tap Shop", "key Escape");
        Assert.False(Shown("ShopView"));
        Assert.False(Shown("ExitView"));
        Play("key Escape");
        Assert.True(Shown("ExitView"));
        Play("tap No");
        Assert.False(Shown("ExitView"));

        Play("tap Quit", "tap Yes");
        Assert.True(Host.QuitRequested);
        Assert.Contains("[app] quit", Output);
    }

    [Fact]
    public void J4_ShopBrowsesDepartmentsWithWrapAroundAndWeaponStats()
    {
        Start();
        Play("tap Shop");
        Assert.Equal("Rifle", TextOf("ItemName"));
        Assert.Equal("40", TextOf("Damage"));
        // The department that is currently selected cannot be tapped again, so Weapons is not
        // interactable until another department is chosen.
        Assert.False(Interactable("Weapons"));

        Play("tap Hats");
        Assert.Equal("Cap", TextOf("ItemName"));
        Assert.False(Shown("WeaponInfo"));
        Assert.True(Interactable("Weapons"));
        Assert.False(Find("Weapons").GetComponent<Toggle>().isOn);

        Play("tap Prev");
        Assert.Equal("Nothing", TextOf("ItemName"));
        Assert.Equal("0", TextOf("ItemPrice"));
        // Two Nexts from Nothing pass Cap and reach the Cowboy Hat at 40.
        Play("tap Next", "tap Next");
        Assert.Equal("Cowboy Hat", TextOf("ItemName"));
        Assert.Equal("40", TextOf("ItemPrice"));

        Play("tap Weapons", "tap Next");
        Assert.Equal("Shotgun", TextOf("ItemName"));
        Assert.Equal("100", TextOf("Damage"));
    }

    [Fact]
    public void J5_BuyTakesThePriceOnceAndSlotsAreKept()
    {
        PlayerPrefs.SetInt("Cash", 100);
        Start();
        Play("tap Shop", "tap Hats", "tap Next");
        Assert.Equal("BUY", TextOf("BuySetText"));
        Play("tap BuySet");
        // Buying the Cowboy Hat at 40 takes the cash from 100 to 60. The label switches to SET and
        // the hat is worn.
        Assert.Equal("60", TextOf("Cash"));
        Assert.Equal("SET", TextOf("BuySetText"));
        Assert.Contains("hat Cowboy Hat (on Head)", Screen());
        // Setting the Cap and then the owned Cowboy Hat again charges nothing.
        Play("tap Prev", "tap BuySet", "tap Next", "tap BuySet");
        Assert.Equal("60", TextOf("Cash"));

        Play("tap Beards", "tap Next", "tap BuySet", "tap Pants", "tap Next");
        Assert.Contains("beard nothing", Screen());
        Assert.Equal("BUY", TextOf("BuySetText"));
        Play("tap BuySet", "tap Weapons", "tap Next");
        // With the cash left after the shorts, BuySet is disabled for the Shotgun. Once cash is
        // set back to 100, buying it leaves 40, so its price is 60.
        Assert.False(Interactable("BuySet"));
        Assert.Contains("pants Shorts (mesh Shorts)", Screen());

        PlayerPrefs.SetInt("Cash", 100);
        Play("tap Hats", "tap Weapons", "tap Next", "tap BuySet");
        Assert.Equal("40", TextOf("Cash"));
        Buyer buyer = Object.FindObjectOfType<Buyer>();
        // Equipping the weapon must hand the weapon's private animator controller to the IK
        // animator as the same object, not a copy.
        Assert.Same(typeof(WeaponItem).GetField("animationController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(buyer.weaponSlot.item), buyer.IK_Controller.IK_Animator.runtimeAnimatorController);

        Play("key Escape", "tap Play", "wait 2");
        string worn = "pants Shorts (mesh Shorts), shirt T-Shirt (mesh T-Shirt), shoes Boots (mesh Boots), belt Belt (mesh Belt), " +
            "hat Cowboy Hat (on Head), glasses nothing, beard nothing, weapon Shotgun (on RightHand)";
        Assert.Contains(worn, Screen());
        // The same outfit must be worn in Gameplay and again after a restart on the same save
        // folder. The purchase is also kept as a pref of 1 under the item's name.
        Restart();
        Assert.Contains(worn, Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("Cowboy Hat"));
    }

    [Fact]
    public void J6_RecolourPaintsResetsKeepsAndUndoes()
    {
        Start();
        Play("tap Shop", "tap Hats");
        // Cap has two colour groups, so swatch 2 is shown and swatch 3 is not.
        Assert.True(Shown("Color2"));
        Assert.False(Shown("Color3"));
        Play("tap Color1");
        Assert.True(Shown("ColorPicker"));
        Play("drag Brightness 410 390 410 300", "drag Wheel 200 390 230 400");
        // Dragging brightness and then the wheel changes only group 1; group 2 stays white.
        Assert.StartsWith("shown item Cap colour groups: 1 (0.", ShownItemColours);
        Assert.EndsWith("2 (1.00, 1.00, 1.00)", ShownItemColours);
        Assert.NotEqual(Color.white, Find("Swatch1").GetComponent<Image>().color);

        Play("tap Reset");
        Assert.Equal("shown item Cap colour groups: 1 (1.00, 1.00, 1.00), 2 (1.00, 1.00, 1.00)", ShownItemColours);
        Assert.False(Shown("ColorPicker"));

        // An unbought colour change is undone when the player browses away and back.
        Play("tap Color2", "drag Brightness 410 390 410 300", "tap Next", "tap Prev");
        Assert.Equal("shown item Cap colour groups: 1 (1.00, 1.00, 1.00), 2 (1.00, 1.00, 1.00)", ShownItemColours);

        // BuySet keeps the changed colours, and they survive closing and reopening the shop.
        Play("tap Color2", "drag Brightness 410 390 410 300", "tap BuySet");
        string kept = ShownItemColours;
        Assert.DoesNotContain("2 (1.00", kept);
        Play("key Escape", "tap Shop", "tap Hats");
        Assert.Equal(kept, ShownItemColours);

        // A change made and left without BuySet is discarded, so the colours kept earlier remain.
        Play("tap Color1", "drag Brightness 410 390 410 300", "key Escape", "tap Shop", "tap Hats");
        Assert.Equal(kept, ShownItemColours);

        Restart();
        Play("tap Shop", "tap Hats");
        Assert.Equal(kept, ShownItemColours);
    }

    [Fact]
    public void J6_ASmallFirstColourGroupJoinsTheNextGroupOfItsMesh()
    {
        Color red = new Color(1, 0, 0);
        // There are 4 red vertices, then 16 white. The red group is small and comes first, so it
        // merges into the white one. The result is a single default group holding all 20 indexes.
        var mesh = new Mesh { colors = Enumerable.Repeat(red, 4).Concat(Enumerable.Repeat(Color.white, 16)).ToArray() };
        var colors = new ItemColors(new[] { mesh });
        Assert.Single(colors.defaultColorIndexes);
        Assert.Equal(Enumerable.Range(0, 20), colors[0].Value.indexes.OrderBy(i => i));
    }

    [Fact]
    public void J8_RatePromptAfterEnoughGamesWhenOnline()
    {
        PlayerPrefs.SetInt("PlayedGames", 2);
        Start();
        // Two played games are not enough to prompt while the device reports no internet
        // connection. Once it is reachable over the network, a restart shows the prompt.
        Assert.False(Shown("RateAppView"));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Restart();
        Assert.True(Shown("RateAppView"));
        Play("tap NotNow");
        Assert.False(Shown("RateAppView"));
        Assert.Equal(1, PlayerPrefs.GetInt("DidUserDeclineRate"));

        int starts = 0;
        // Each restart uses a new seed, starting at 0, until one shows the prompt again or 50
        // tries pass. Tapping Rate opens the store link, and five further restarts must never
        // prompt again.
        do { Restart(starts); starts++; } while (!Shown("RateAppView") && starts < 50);
        Play("tap Rate");
        Assert.Contains("[url] market://details?id=", Output);
        for (int i = 0; i < 5; i++)
        {
            Restart();
            Assert.False(Shown("RateAppView"));
        }
    }

    [Fact]
    public void J9_ButtonsAndTogglesPlayTheirSounds()
    {
        Start();
        Play("key Escape", "tap No");
        // Each check looks only at the last log line, so it sees the sound of the most recent tap.
        Assert.EndsWith("[sound] button press\n", Output.Replace("\r", ""));
        Play("tap Shop");
        Assert.EndsWith("[sound] button press\n", Output.Replace("\r", ""));
        Play("tap Hats");
        Assert.EndsWith("[sound] toggle click\n", Output.Replace("\r", ""));
    }

    [Fact]
    public void J10_InspectorEditRecoloursDynamicGraphicsAtTheirBrightness()
    {
        Start();
        Play("set ColorsManager DynamicColorsManager menuColor 1,0,0");
        // The Background shows menuColor at 0.8 brightness, so pure red becomes (0.8, 0, 0). The
        // Title shows fontColor at 0.5, so blue becomes (0, 0, 0.5).
        Assert.Equal(new Color(0.8f, 0, 0), Find("Background").GetComponent<Image>().color);
        Play("set ColorsManager DynamicColorsManager fontColor 0,0,1");
        Assert.Equal(new Color(0, 0, 0.5f), Find("Title").GetComponent<Text>().color);
    }
}
