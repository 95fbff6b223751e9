/*
 * Covers the main menu and its panels: the saved star and key counts, the first-run intro and
 * language choice, the rate prompt, the back key, settings that persist, the help texts, the
 * star-paid player store, the full-access offer, and the Google Play screens. Each test seeds
 * PlayerPrefs through Play's constructor, drives the game with text commands, and checks the
 * rendered screen, PlayerPrefs or store balances. Restart is used wherever a choice must survive a
 * new start on the same data folder. FullAccess grants the store item to tests that need the paid
 * features, and takes it back when they end.
 */
using System.Globalization;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartShowsSavedCountsAndAFirstRunTypesTheIntroInTheSystemLanguage()
    {
        // Play writes each seeded pref as an int entry, so the four counters should appear on the
        // start screen exactly as given.
        using (var saved = new Play("hasPlayed=1", "o_Points=7", "c_Points=3", "p_Points=12", "r_Keys=2"))
        {
            string screen = saved.Do();
            Assert.Contains("tx_OStars: 7\n  tx_CStars: 3\n  tx_PStars: 12\n  tx_RKeys: 2", screen);
            Assert.Contains("[b_SelectLevel] Select Level", screen);
            // With hasPlayed=1 the intro dialogue never opens.
            Assert.DoesNotContain("Dialogue", screen);
        }
        // The first run picks its language from the UI culture, so the culture is fixed before the
        // game starts, which makes the saved language predictable.
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        using (var first = new Play())
        {
            // The intro is typed out over time: right at the start only the first letter shows,
            // and one second later a longer prefix.
            Assert.Contains("[Dialogue(Clone)] W\n", first.Do());
            Assert.Contains("[Dialogue(Clone)] Welcome! St", first.Do("wait 1"));
            // The first click completes the text up to its continue marker; the second click
            // closes the dialogue.
            Assert.Contains("learn how light behaves here. <img_Continue>", first.Do("click Dialogue(Clone)"));
            Assert.DoesNotContain("Dialogue", first.Do("click Dialogue(Clone)"));
            // The first run stores the language it chose, here "en" from the en-US culture.
            Assert.Equal("en", PlayerPrefs.GetString("language"));
        }
    }

    [Fact]
    public void TheRateBoxAsksAtTwentyOfficialStarsUntilItIsAnswered()
    {
        const string box = "obj_MessageBox_Rate\n  tx_MessageBox_Rate_Msg: Enjoying the game? Please rate it in the store!\n"
            + "  [b_MessageBox_Rate_Yes] Yes\n  [b_MessageBox_Rate_Later] Later\n  [b_MessageBox_Rate_No] No\n";
        // 19 official stars is below the threshold, so the box stays hidden.
        using (var game = new Play("hasPlayed=1", "o_Points=19"))
            Assert.DoesNotContain("obj_MessageBox_Rate", game.Do());
        using (var game = new Play("hasPlayed=1", "o_Points=20"))
        {
            // At exactly 20 stars the box appears, with its three answers in this order.
            Assert.Contains(box, game.Do());
            // No only closes the box for this session. After the restart the box is shown again,
            // which is why Later can be clicked there.
            Assert.DoesNotContain("obj_MessageBox_Rate", game.Do("click b_MessageBox_Rate_No"));
            game.Restart();
            // Later saves hasRated as 2, and the Rate button does not appear in the same session.
            Assert.DoesNotContain("b_RateGame", game.Do("click b_MessageBox_Rate_Later"));
            Assert.Equal(2, PlayerPrefs.GetInt("hasRated"));
            game.Restart();
            // With hasRated at 2, later starts skip the box but offer a Rate button on the menu
            // instead.
            string later = game.Do();
            Assert.DoesNotContain("obj_MessageBox_Rate", later);
            Assert.Contains("[b_RateGame] Rate", later);
            // The Rate button opens the store page through Application.OpenURL.
            Assert.Contains("> Application.OpenURL(market://details?id=", game.Do("click b_RateGame"));
        }
        using (var game = new Play("hasPlayed=1", "o_Points=20"))
        {
            // Yes opens the store page right away and saves hasRated as 1.
            Assert.Contains("> Application.OpenURL(market://details?id=", game.Do("click b_MessageBox_Rate_Yes"));
            Assert.Equal(1, PlayerPrefs.GetInt("hasRated"));
            game.Restart();
            // After Yes, neither the box nor the Rate button appears on later starts.
            Assert.DoesNotContain("Rate", game.Do());
        }
    }

    [Fact]
    public void TheBackKeyClosesTheOpenPanelOrAsksToQuit()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // With the settings panel open, Escape closes only that panel.
            Assert.DoesNotContain("p_Settings", game.Do("click b_Settings", "key escape"));
            // With nothing open, Escape brings up the quit confirmation.
            Assert.Contains("obj_MessageBox_Quit\n  tx_MessageBox_Quit_Msg: Do you really want to quit?\n", game.Do("key escape"));
            Assert.DoesNotContain("obj_MessageBox_Quit", game.Do("click b_MessageBox_Quit_No"));
            // Confirming calls Application.Quit, and Engine.QuitRequested records the request.
            Assert.Contains("> Application.Quit()", game.Do("key escape", "click b_MessageBox_Quit_Yes"));
            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void SettingsChangeTheLanguageThemeSoundAndScaleAndKeepThemForTheNextStart()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // The language list is filled with one cloned entry per language, shown by its own
            // name.
            Assert.Contains("obj_LanguageContainer\n      [LanguageEntry(Clone)] Deutsch\n      [LanguageEntry(Clone)] English\n",
                game.Do("click b_Settings", "click b_Languages"));
            // Picking Deutsch relabels the menu at once and saves "de".
            Assert.Contains("[b_SelectLevel] Level wählen", game.Do("click Deutsch"));
            Assert.Equal("de", PlayerPrefs.GetString("language"));
            string changed = game.Do("click b_Settings", "click b_ThemeBlue", "slide sl_UIScale 1.2", "toggle tg_SoundEffects off");
            // The blue theme shows up as the camera's background colour, and the slider sets the
            // UI scale to 1.20.
            Assert.Contains("Camera Main Camera: background (0.08, 0.15, 0.40)\nUI scale 1.20\n", changed);
            // The restart checks that theme, scale, sound toggle and language are all reloaded
            // from saved data.
            game.Restart();
            string kept = game.Do("click b_Settings");
            Assert.Contains("Camera Main Camera: background (0.08, 0.15, 0.40)\nUI scale 1.20\n", kept);
            Assert.Contains("[ ] tg_SoundEffects", kept);
            Assert.Contains("sl_UIScale = 1.2", kept);
            Assert.Contains("[b_SelectLevel] Level wählen", kept);
            // Plays level 02_5 with sound effects off; after four seconds of simulation the cell
            // at 0 2 shows '*'.
            string silent = game.Do("click b_Close", "click b_SelectLevel", "click b_5", "click cont5/2", "click b_Simulate", "wait 4");
            Assert.Equal("*", Play.Cell(silent, 0, 2));
            // With the toggle off, the screen lists no played sounds.
            Assert.DoesNotContain("Sounds:", silent);
        }
        // A fresh game with default settings does list a sound on Simulate, so the silence above
        // comes from the toggle.
        using (var game = new Play("hasPlayed=1"))
            Assert.Contains("Sounds: LightEmitter(Clone)", game.Do(Play.Open("5", 2).Concat(new[] { "click b_Simulate" }).ToArray()));
    }

    [Fact]
    public void HelpDescribesEachToolAndCloses()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            string help = game.Do("click b_Help");
            // Each of the seven tools has its own help text in the form ": The<b> name </b>".
            foreach (string tool in new[] { "Emitter", "Receiver", "Reflector", "Mixer", "3 Way Mixer", "Splitter", "3 Way Splitter" })
                Assert.Contains(": The<b> " + tool + " </b>", help);
            // One entry is checked in full, including its cost line.
            Assert.Contains("tx_Mixer3Way: The<b> 3 Way Mixer </b>mixes red, green and blue from its left, right and back into white. Cost: $175.", help);
            // The path picks the close button inside p_Help, since b_Close alone is the name used
            // for the settings panel's button.
            Assert.DoesNotContain("p_Help", game.Do("click p_Help/b_Close"));
        }
    }

    [Fact]
    public void ThePlayerStoreShowsOnlyWithFullAccessAndSellsThreeResetKeysForStars()
    {
        // Without full access the menu has no player store button.
        using (var game = new Play("hasPlayed=1", "o_Points=6", "c_Points=10"))
            Assert.DoesNotContain("b_Store", game.Do());
        using (new FullAccess())
        using (var game = new Play("hasPlayed=1", "o_Points=6", "c_Points=10", "r_Keys=1"))
        {
            string store = game.Do("click b_Store");
            // A pack costs 5 official or 15 custom stars. With 6 and 10 only the official price is
            // affordable, so the custom one is disabled.
            Assert.Contains("[b_BuyWithOP] 5 official stars\n  [b_BuyWithCP] 15 custom stars (disabled)\n", store);
            // Buying asks for confirmation, and the confirmation names the pack size.
            Assert.Contains("p_ConfirmPurchase\n    tx_ConfirmPurchase: Buy 3 reset keys?\n", game.Do("click b_BuyWithOP"));
            string bought = game.Do("click b_Confirm");
            // Confirming takes 5 official stars (6 to 1), leaves custom stars at 10, and adds 3
            // keys (1 to 4).
            Assert.Equal(new[] { 1, 10, 4 }, new[] { "o_Points", "c_Points", "r_Keys" }.Select(k => PlayerPrefs.GetInt(k)));
            // With 1 official star left, the official price is disabled at once.
            Assert.Contains("[b_BuyWithOP] 5 official stars (disabled)", bought);
            Assert.Contains("tx_RKeys: 4\n", bought);
        }
    }

    [Fact]
    public void TheFullAccessOfferOpensAndClosesAndOnlyAnOwnedItemUnlocksTheProFeatures()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // b_OpenStore toggles the in-app store: its label reads Close while p_InAppStore is
            // open.
            Assert.Contains("[b_OpenStore] Close\np_InAppStore\n  tx_PurchaseFullAccessInfo: <b>Get the whole game...</b>", game.Do("click b_OpenStore"));
            string unpaid = game.Do("click b_PurchaseFullAccess");
            // Billing does not complete the payment here, so the full_access balance stays 0.
            Assert.Contains("> Billing: full_access was not paid for", unpaid);
            Assert.Equal(0, StoreInventory.GetItemBalance("full_access"));
            // A second click on the same button closes the panel.
            Assert.DoesNotContain("p_InAppStore", game.Do("click b_OpenStore"));
        }
        using (new FullAccess())
        using (var game = new Play("hasPlayed=1"))
        {
            string pro = game.Do();
            // Owning the item hides the full-access offer and shows the player store instead.
            Assert.DoesNotContain("b_OpenStore", pro);
            Assert.Contains("[b_Store] Player Store", pro);
            // A market refund of the item brings its balance back to 0.
            StoreEvents.MarketRefund(new LifetimeVG("Full Access", "", "full_access", new PurchaseWithMarket("full_access", 0.99)));
            Assert.Equal(0, StoreInventory.GetItemBalance("full_access"));
            // After a restart the menu is built without the item, so the offer returns and the
            // store is gone.
            game.Restart();
            string refunded = game.Do();
            Assert.Contains("[b_OpenStore] Get Full Access", refunded);
            Assert.DoesNotContain("b_Store", refunded);
        }
    }

    [Fact]
    public void GooglePlaySignsInAndOutShowsItsScreensAndGetsAchievementsAndLifetimePoints()
    {
        // Seeds 20 lifetime points and results for four levels, with hasCheckedLifetime already
        // set.
        using (var game = new Play("hasPlayed=1", "hasCheckedLifetime=1", "p_Points=20", "o_Level01_5=3", "o_Level02_5=3", "o_Level03_5=3", "o_Level04_5=1"))
        {
            // When signed in, the Google Play panel lists Achievements, Leaderboards and Sign Out.
            Assert.Contains("obj_ButtonContainer\n  [b_Achievements] Achievements\n  [b_Leaderboards] Leaderboards\n  [b_SignOut] Sign Out\n", game.Do("click b_GooglePlay"));
            // The leaderboards screen shows the lifetime points from p_Points.
            Assert.Contains("> Google Play leaderboards screen: LEADERBOARD_ID_LIFETIME_POINTS 20", game.Do("click b_Leaderboards"));
            // No achievement has been reported yet, so the screen shows none.
            Assert.Contains("> Google Play achievements screen: (none)", game.Do("click b_Achievements"));
            // Signing out leaves only Sign In, and signing in brings the three buttons back.
            Assert.Contains("obj_ButtonContainer\n  [b_SignIn] Sign In\n", game.Do("click b_SignOut"));
            Assert.Contains("[b_SignOut] Sign Out", game.Do("click b_SignIn"));
            // Solves level 05_5 with a mixer and a 3-way mixer placed at 0 0, turned three times.
            string fifth = game.Do(Play.Open("5", 5).Concat(new[] { "click b_LightMixer" }).Concat(Play.Place("b_LightMixer3Way", 0, 0, 3))
                .Concat(new[] { "click b_Simulate", "wait 3" }).ToArray());
            // Completing it reports achievement 2 at 100%.
            Assert.Contains("> Google Play: achievement ACHIEVEMENT_ID_2 reported at 100%", fifth);
            // Replaying the same configuration reports nothing again.
            Assert.DoesNotContain("reported", game.Do("click b_ReplayWithConfig", "click b_Simulate", "wait 3"));
        }
        // Without hasCheckedLifetime, the leaderboards screen shows none even though p_Points is
        // 15.
        using (var game = new Play("hasPlayed=1", "p_Points=15"))
            Assert.Contains("> Google Play leaderboards screen: (none)", game.Do("click b_GooglePlay", "click b_Leaderboards"));
    }
}
