/*
 * Plays the first-login tutorial at 15 times speed against a test server. FirstLogin logs in as a
 * guest, names the player and taps through to the first level's prompt. OpenBoard taps the prompt
 * away before each level. The tests check each level's result, the saved NewMan pref that skips
 * the tutorial next time, and that only the right aim fires.
 */
using System.IO;
using Xunit;

public class TutorialTests
{
    // Touches that aim the blue cannon (barrel at pixel 540,281): 15 degrees left, 15 degrees right.
    const string Left = "touch 307 1150", Right = "touch 773 1150";

    /// <summary>A first guest login, named and tapped through, up to the first level's prompt.</summary>
    static GameRun FirstLogin(TestServer server)
    {
        // Speed 15 makes the game's waits pass faster than real time.
        var game = new GameRun(server, speed: 15);
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn");
        game.Name();
        // One and a half seconds of game time pass before the centre of the screen is tapped.
        game.Do("wait 1.5", "touch 540 960").WaitFor("[scene] new_guide_level");
        return game;
    }

    /// <summary>Taps the prompt away, then lets the cannon's first second pass.</summary>
    static void OpenBoard(GameRun game) => game.Do("touch 540 960", "wait 1.2");

    [Fact]
    public void TheTutorialRunsFromTheFirstLoginToMatchmaking()
    {
        using var server = new TestServer();
        string data;
        using (GameRun game = FirstLogin(server))
        {
            data = game.DataDir;
            // The role response arrives before the first level's prompt is read.
            game.WaitFor("receive : [\"role_rsp\"");
            string screen = game.ScreenWith("LV1");
            Assert.Contains("PromptText", screen);
            // The prompt's speech text has been filled in.
            Assert.DoesNotContain("speak \"\"", screen);

            OpenBoard(game);
            game.Do(Left, "wait 2.2"); // the count stands about a second after the sixth kill
            Assert.Contains("blueCombosObj\n      blueText \"6\"", game.Screen());
            game.ScreenWith("LV2");
            OpenBoard(game);
            game.Do(Left);
            game.ScreenWith("LV3");
            OpenBoard(game);
            game.Do(Right, "wait 1.3"); // the ball won from the prop counts until the level ends
            Assert.Contains("blueBulletText \"x6\"", game.Screen());
            game.ScreenWith("LV4");
            OpenBoard(game);
            game.Do(Left);
            Assert.Contains("redCannon", game.ScreenWith("endObj"));
            game.Do("touch 540 960");
            game.ScreenWith("Release [button]");
            game.Do("click Release");
            Assert.Contains("blueWinKo", game.ScreenWith("endOverUi"));
            game.Do("touch 540 960").WaitFor("[scene] Network_connect");
            // The log names all five tutorial steps, in order.
            Assert.Matches("novice_one(.|\n)*novice_two(.|\n)*novice_three(.|\n)*novice_four(.|\n)*novice_end", game.Output);
        }
        // The disposed run has saved NewMan to PlayerPrefs.txt in its data folder.
        Assert.Contains("NewMan", File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")));

        // A new run from the same folder logs in and goes to Menu instead of the tutorial.
        using var again = new GameRun(server, data, 15);
        again.WaitFor("receive : [\"login_rsp\"");
        again.Do("wait 1.5", "touch 540 960").WaitFor("[scene] Menu");
    }

    [Fact]
    public void OnlyAnAimNearTheLevelsAngleFires()
    {
        using var server = new TestServer();
        using GameRun game = FirstLogin(server);
        Assert.DoesNotContain("SolderNg", game.ScreenWith("PromptText"));
        OpenBoard(game);
        // The right-hand aim comes after another aim, a touch at 540,1150 and a touch at 152,1730.
        // It brings up the soldier mark but fires nothing, because level one needs the left aim.
        game.Do(Right, "touch 540 1150", "touch 152 1730", "wait 1.5");
        string screen = game.Screen();
        Assert.Contains("SolderNg", screen);
        Assert.DoesNotContain("BulletNg", screen);
        game.Do(Left, "wait 1.5");
        Assert.Contains("BulletNg", game.Screen());
    }

    [Fact]
    public void TheNextLevelOpensOnlyWhenEveryShotHasStopped()
    {
        using var server = new TestServer();
        using GameRun game = FirstLogin(server);
        game.ScreenWith("PromptText");
        OpenBoard(game);
        game.Do(Left, "wait 1.5");
        string screen = game.Screen();
        // Clone 005 exists but 001 is gone: earlier shots were removed while later ones still fly,
        // and level one is still shown.
        Assert.Contains("BulletNg(Clone)005", screen);
        Assert.DoesNotContain("BulletNg(Clone)001", screen);
        Assert.Contains("LV1", screen);
        // Level two opens only once no shot is left on the board.
        Assert.DoesNotContain("BulletNg", game.ScreenWith("LV2"));
    }
}
