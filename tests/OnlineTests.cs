/*
 * Exercises the game's online features against a Server that the tests fill and query themselves:
 * publishing an own level, browsing, downloading and playing published levels, listing and
 * deleting downloaded ones, rating, and the server version shown in settings. Levels are written
 * into the data folder with SaveLevel, loaded and test-played through the test sequence, and
 * solved with split. The screen text, the files left in Levels or Downloaded, and the server's
 * replies to Post are then checked. Server(version: 4) and Server.Unreachable cover the
 * version-mismatch and failed-connection paths.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>A yellow beam for a red and a green receiver: it needs a 2-way splitter turned twice at 0 0.</summary>
    static readonly string[] prism = { "1 0 -2 0 5", "2 -2 0 90 0", "2 2 0 270 1" };
    /// <summary>
    /// Chooses the 2-way splitter from its group, places it at 0 0, taps it again to open the tool
    /// editor, turns it twice and confirms. On prism this completes the level.
    /// </summary>
    static readonly string[] split = { "click b_LightSplitter", "click b_LightSplitter2Way", "tap 0 0", "tap 0 0", "click b_Rotate", "click b_Rotate", "click b_Finalize" };
    /// <summary>
    /// Opens the level editor, reloads the files in Levels, loads the level and starts a test run
    /// of it.
    /// </summary>
    static readonly string[] test = { "click b_LevelEditor", "click b_LoadExisting", "click b_ReloadLevels", "click b_Load", "click b_Menu", "click b_TestLevel" };

    /// <summary>
    /// Full path of a file in the game's Levels folder for the given Play.
    /// </summary>
    static string Levels(Play game, string file) { return Path.Combine(game.Data, "Levels", file); }

    [Fact]
    public void PublishingUploadsTheLevelAndWritesItsNewIdIntoTheFileUnderTheNewName()
    {
        // The server exists before the game starts, so every request the game makes reaches it.
        using (var server = new Server())
        using (var game = new Play("hasPlayed=1"))
        {
            // The ID "notset" marks the file as not yet published; the refusal test uses "7" to
            // mark one that has an ID.
            game.SaveLevel("Levels", "prism.xml", "Prism", "notset", 5, prism);
            // Publishing is reached from the completion screen of a successful test run; a
            // two-letter name is typed first.
            string panel = game.Do(Play.Steps(test, split, new[] { "click b_Simulate", "wait 3", "click b_Publish_LC", "type fieldName ab" }));
            Assert.Contains("p_PublishLevel\n  tx_Title: Publish Level\n  tx_Name: Name:\n  fieldName: \"ab\"", panel);
            // With the name "ab", the Publish button stays disabled.
            Assert.Contains("[b_Publish] Publish (disabled)", panel);
            // A longer name enables Publish, and the upload succeeds.
            string done = game.Do("type fieldName Prism Split", "click b_Publish");
            Assert.Contains("tx_Publishing: Published!", done);
            // Publishing renames the file: prism.xml is gone, replaced by the lower-cased new
            // name.
            Assert.False(File.Exists(Levels(game, "prism.xml")));
            string saved = File.ReadAllText(Levels(game, "prism split.xml"));
            // The ID the server assigned, 1 for the first upload, is written into the saved file
            // along with the new name.
            Assert.Contains("<LevelData ID=\"1\" Name=\"Prism Split\"", saved);
            // GetLevelInfo returns pipe-separated fields. The description "A test", the size 5 and
            // the budget 300 come from the file LevelXml wrote.
            Assert.Equal("1|Prism Split|A test|0|0|0|5|300|3", server.Post("Func=GetLevelInfo", "ID=1"));
            // The stored data must hash the same as the local file, so the comparison does not
            // depend on formatting differences.
            Assert.Equal(Gamefile.GenerateHashCode(XDocument.Parse(saved)), Gamefile.GenerateHashCode(XDocument.Parse(server.Post("Func=GetLevelData", "ID=1"))));
            // Uploading the same content again is refused even under another name.
            Assert.Equal("Level already exists", server.Upload("Again", saved));
        }
    }

    [Fact]
    public void PublishingIsRefusedForCheapLevelsUnlitToolsAndLevelsThatHaveAnId()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // Two tools; the player adds one reflector, whose cost is too low to publish.
            game.SaveLevel("Levels", "cheap.xml", "Cheap", "notset", 5, "1 0 -2 0 0", "2 2 0 270 0");
            string cheap = game.Do(Play.Steps(test, Play.Place("b_LightReflector", 0, 0), new[] { "click b_Simulate", "wait 3", "click b_Publish_LC" }));
            // Instead of the publish form, the panel shows the reason and a Rearrange button.
            Assert.Contains("tx_Debug: Spend more than $200 on tools before publishing\n  [b_Rearrange] Rearrange\n", cheap);
            // No Publish button is shown at all on this path.
            Assert.DoesNotContain("[b_Publish]", cheap);
        }
        using (var game = new Play("hasPlayed=1"))
        {
            game.SaveLevel("Levels", "prism.xml", "Prism", "notset", 5, prism);
            // Adds a reflector at -2 2 to the working split solution; this tool is not lit, so
            // publishing is refused.
            string unlit = game.Do(Play.Steps(test, split, Play.Place("b_LightReflector", -2, 2), new[] { "click b_Simulate", "wait 3", "click b_Publish_LC" }));
            Assert.Contains("tx_Debug: Every reflector, mixer and splitter must be lit before publishing\n  [b_Rearrange] Rearrange\n", unlit);
        }
        using (var game = new Play("hasPlayed=1"))
        {
            // ID 7 instead of notset.
            game.SaveLevel("Levels", "prism.xml", "Prism", "7", 5, prism);
            string published = game.Do(Play.Steps(test, split, new[] { "click b_Simulate", "wait 3", "click b_Publish_LC" }));
            // Here the reason is shown together with a disabled Publish button, rather than a
            // Rearrange button.
            Assert.Contains("tx_Debug: This level has already been published\n  [b_Publish] Publish (disabled)\n", published);
        }
    }

    [Fact]
    public void PublishingShowsAnOutdatedVersionALevelThatExistsAndAFailedConnection()
    {
        // The full path up to the Publish click; the second case runs it without the final click.
        string[] publish = Play.Steps(test, split, new[] { "click b_Simulate", "wait 3", "click b_Publish_LC", "click b_Publish" });
        // A server at version 4, above the game version 3 that the settings test shows.
        using (new Server(version: 4))
        using (var game = new Play("hasPlayed=1"))
        {
            game.SaveLevel("Levels", "prism.xml", "Prism", "notset", 5, prism);
            Assert.Contains("[b_GoToMenu] Main Menu\n  p_Publishing\n    tx_Publishing: This version of the game can no longer publish levels; please update\n", game.Do(publish));
        }
        using (var server = new Server())
        using (var game = new Play("hasPlayed=1"))
        {
            game.SaveLevel("Levels", "prism.xml", "Prism", "notset", 5, prism);
            // Stops before Publish so the same file can be uploaded to the server first.
            game.Do(publish.Take(publish.Length - 1).ToArray());
            server.Upload("First", File.ReadAllText(Levels(game, "prism.xml")));
            // Because that content is already stored, the game's upload is refused and the message
            // is shown.
            Assert.Contains("[b_GoToMenu] Main Menu\n  p_Publishing\n    tx_Publishing: This level has already been published\n", game.Do("click b_Publish"));
        }
        using (Server.Unreachable())
        using (var game = new Play("hasPlayed=1"))
        {
            game.SaveLevel("Levels", "prism.xml", "Prism", "notset", 5, prism);
            // When the connection fails, the yielding image stays on the panel beside the message.
            Assert.Contains("p_Publishing\n    img_Yielding\n    tx_Publishing: Connection failed", game.Do(publish));
        }
    }

    [Fact]
    public void TheLevelBrowserListsPagesOfTenSortsSearchesShowsDetailsDownloadsAndPlays()
    {
        using (var server = new Server())
        using (var game = new Play("hasPlayed=1"))
        {
            // Uploads twelve levels. Their tool x comes from i % 5 and their colour from i / 5, so
            // no two files match; i = 11, for example, gives x -1 and colour 2.
            for (int i = 1; i <= 12; i++) server.Upload("Level " + i.ToString("00"), Play.LevelXml("x", "notset", 5, "1 " + (i % 5 - 2) + " -2 0 " + i / 5, "2 " + (i % 5 - 2) + " 2 180 " + i / 5));
            // One rating for level 3 and one data fetch for level 5 give the Top Rated and Most
            // Played sorts a clear leader.
            server.Post("Func=RateLevel", "ID=3", "Rate=5");
            server.Post("Func=GetLevelData", "ID=5");
            string first = game.Do("click b_LevelBrowser", "wait 0.1");
            // Ten entries per page, in upload order.
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "Level " + i.ToString("00")), Play.Names(first));
            // On page 1, Previous is disabled.
            Assert.Contains("[b_Prev] Previous (disabled)\n      tx_PageCount: 1\n      [b_Next] Next\n", first);
            string second = game.Do("click b_Next", "wait 0.1");
            // Page 2 holds the remaining two levels, and Next is disabled.
            Assert.Equal(new[] { "Level 11", "Level 12" }, Play.Names(second));
            Assert.Contains("[b_Prev] Previous\n      tx_PageCount: 2\n      [b_Next] Next (disabled)\n", second);
            // Newest puts the last upload first, Top Rated the rated level 3, and Most Played
            // level 5, whose data was fetched.
            Assert.Equal("Level 12", Play.Names(game.Do("click b_Newest"))[0]);
            Assert.Equal("Level 03", Play.Names(game.Do("click b_TopRated"))[0]);
            Assert.Equal("Level 05", Play.Names(game.Do("click b_MostPlayed"))[0]);
            // Searching for "11" leaves only Level 11.
            Assert.Equal(new[] { "Level 11" }, Play.Names(game.Do("click b_Search", "type fieldSearch 11", "click b_Search")));
            // Opens the details of the single search result.
            string details = game.Do("click b_View");
            // Nothing has been played or rated yet, and the objective comes from the budget of
            // 300.
            Assert.Contains("p_LevelViewer\n    [b_CloseLV] X\n    tx_LevelName: Level 11\n    tx_LevelDesc: About Level 11\n    tx_LevelPlays: Plays: 0\n"
                + "    tx_LevelRating: Rating: 0 (0 votes)\n    tx_LevelSize: Size: 5x5\n    tx_LevelBudget: Objective: Spend at most $300\n"
                + "    [b_Play] Play\n    [b_Download] Download\n", details);
            Assert.Contains("tx_Yielding: Downloaded!", game.Do("click b_Download"));
            // The download is saved under Downloaded with the server's ID, using the lower-cased
            // name as the file name.
            Assert.Contains("<LevelData ID=\"11\" Name=\"Level 11\"", File.ReadAllText(Path.Combine(game.Data, "Downloaded", "level 11.xml")));
            string playing = game.Do("click b_Yielding", "click b_Play");
            // The level loads with its receiver at -1 2 and its emitter at -1 -2, both at x -1 as
            // derived for i = 11.
            Assert.Equal("Rbv Eb^", Play.Cell(playing, -1, 2) + " " + Play.Cell(playing, -1, -2));
            // The fourth field, 0 right after upload in the publishing test, is 2 here after
            // Download and Play.
            Assert.Contains("|2|0|0|5|300|3", server.Post("Func=GetLevelInfo", "ID=11"));
        }
    }

    [Fact]
    public void TheLevelBrowserWarnsOfNewerLevelsAndShowsAFailedConnection()
    {
        using (var server = new Server(version: 4))
        using (var game = new Play("hasPlayed=1"))
        {
            // The level is uploaded for version 4 on a version-4 server.
            server.Upload("Future", Play.LevelXml("x", "notset", 5, "1 0 -2 0 0"), 4);
            string details = game.Do("click b_LevelBrowser", "click b_View");
            // The viewer warns about the newer version and offers neither Play nor Download.
            Assert.Contains("tx_VersionAlert: This level needs a newer version of the game", details);
            Assert.DoesNotContain("[b_Play]", details);
            Assert.DoesNotContain("[b_Download]", details);
        }
        using (Server.Unreachable())
        using (var game = new Play("hasPlayed=1"))
            Assert.Contains("p_Yielding\n    tx_Yielding: Connection failed\n    [b_Yielding] OK", game.Do("click b_LevelBrowser"));
    }

    [Fact]
    public void DownloadedLevelsAreListedTintedByResultPlayedAndDeleted()
    {
        // c_Level_21=3 gives level 21 a saved result, while level 22 has none.
        using (var game = new Play("hasPlayed=1", "c_Level_21=3"))
        {
            game.SaveLevel("Downloaded", "a.xml", "A", "21", 5, prism);
            game.SaveLevel("Downloaded", "b.xml", "B", "22", 5, prism);
            string list = game.Do("click b_SelectLevel", "click b_Downloaded");
            // The names are sorted before comparing, so the check does not depend on the listing
            // order.
            Assert.Equal(new[] { "A (ID: 21)", "B (ID: 22)" }, Play.Names(list).OrderBy(n => n));
            // The 1-based position of A, used to address its delete button as b_Delete#n.
            int a = System.Array.IndexOf(Play.Names(list), "A (ID: 21)") + 1;
            // The level with a saved result has its Play button tinted yellow.
            Assert.Contains("tx_Name: A (ID: 21)\n        [b_Play] Play (tint (1.00, 1.00, 0.00))\n", list);
            // Deleting A removes its entry and its file.
            Assert.Equal(new[] { "B (ID: 22)" }, Play.Names(game.Do("click b_Delete#" + a)));
            Assert.False(File.Exists(Path.Combine(game.Data, "Downloaded", "a.xml")));
            // Only B is left, so b_Play refers to it unambiguously.
            string playing = game.Do("click b_Play", "click b_Simulate", "wait 1");
            Assert.Equal("Ey^", Play.Cell(playing, 0, -2));
            // The budget goal of 300 comes from LevelXml.
            Assert.Contains("tx_Budget: Spent: $0  -  Goal: $300", playing);
        }
    }

    [Fact]
    public void ADownloadedLevelIsRatedAfterCompletingItAndAFailedConnectionIsShown()
    {
        using (var server = new Server())
        using (var game = new Play("hasPlayed=1"))
        {
            // The ID that the server returns for the upload becomes the local file's ID, so the
            // rating goes to that server record.
            game.SaveLevel("Downloaded", "prism.xml", "Prism", server.Upload("Prism", Play.LevelXml("Prism", "notset", 5, prism)), 5, prism);
            string rate = game.Do(Play.Steps(new[] { "click b_SelectLevel", "click b_Downloaded", "click b_Play" }, split, new[] { "click b_Simulate", "wait 3", "click b_Rate", "click b_4Star" }));
            Assert.Contains("tx_LevelComplete: Level 'Prism' Completed!", rate);
            // With 4 chosen, the 5-star button is dimmed to half alpha.
            Assert.Contains("[b_3Star] 3\n  [b_4Star] 4\n  [b_5Star] 5 (tint (1.00, 1.00, 1.00, 0.50))", rate);
            Assert.Contains("tx_Rating: Rated!", game.Do("click b_Submit"));
            // The server now records a rating of 4 with 1 vote.
            Assert.Equal("1|Prism|About Prism|0|4|1|5|300|3", server.Post("Func=GetLevelInfo", "ID=1"));
            // The completion is saved under the level's server ID as c_Level_1 with 3 stars.
            Assert.Equal(3, PlayerPrefs.GetInt("c_Level_1"));
        }
        using (Server.Unreachable())
        using (var game = new Play("hasPlayed=1"))
        {
            // ID 1 makes the level ratable, but the submit cannot reach a server.
            game.SaveLevel("Downloaded", "prism.xml", "Prism", "1", 5, prism);
            string failed = game.Do(Play.Steps(new[] { "click b_SelectLevel", "click b_Downloaded", "click b_Play" }, split,
                new[] { "click b_Simulate", "wait 3", "click b_Rate", "click b_5Star", "click b_Submit" }));
            Assert.Contains("tx_Rating: Connection failed", failed);
        }
    }

    [Fact]
    public void SettingsShowTheServersVersionOrDotsWhenItCannotBeReached()
    {
        using (new Server())
        using (var game = new Play("hasPlayed=1"))
            Assert.Contains("tx_VersionInfo: Game version: 3 (2.4.1)\n  Server version: 3\n", game.Do("click b_Settings"));
        using (Server.Unreachable())
        using (var game = new Play("hasPlayed=1"))
            Assert.Contains("tx_VersionInfo: Game version: 3 (2.4.1)\n  Server version: ...\n", game.Do("click b_Settings"));
    }
}
