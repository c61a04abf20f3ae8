/*
 * Checks moving UI pieces by reading the game's "[place]" lines. Place sends commands and then
 * "show", and returns the position text printed for one object. Moves polls that text, and X
 * parses its x value. The tests cover the mode carousel, the old store lists that follow a drag
 * and a developer setting, the rank list's snap back to its top, and the menu's prompt and
 * decorations.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

public class WidgetTests
{
    static GameRun Offline(double speed)
    {
        // The server is disposed at once, so the game finds no server and offers the offline
        // button.
        var gone = new TestServer();
        gone.Dispose();
        var game = new GameRun(gone, null, speed);
        game.ScreenWith("offLine [button]");
        return game;
    }

    /// <summary>The place line of an object, "at (x, y) rot z scale (x, y)", right after the commands given.</summary>
    static string Place(GameRun game, string name, params string[] before)
    {
        game.Do(before).Do("show " + name);
        return game.WaitForMatch(@"\[place\] " + name + @" (at .*)").Groups[1].Value;
    }

    /// <summary>Whether the object's place changes from the one seen within two seconds of game time.</summary>
    static bool Moves(GameRun game, string name, string seen)
    {
        for (int i = 0; i < 20; i++)
            if (Place(game, name, "wait 0.1") != seen) return true;
        return false;
    }

    static float X(GameRun game, string name, params string[] before) =>
        float.Parse(Regex.Match(Place(game, name, before), @"at \((-?[\d.]+),").Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void TheModeCarouselTurnsAndTheOldStoreListsFollowTheDragAsTheDeveloperPanelTunesThem()
    {
        using var game = Offline(10);
        game.Do("wait 3", "click offLine").WaitFor("[scene] Menu");
        game.Do("wait 0.5", "click btnBattle").WaitFor("[scene] Network_menu");
        Assert.DoesNotContain("btnLeft", game.Do("wait 0.5").Screen());
        game.Do("click btnRight", "wait 1");
        Assert.Contains("btnLeft [button]", game.Screen());
        // After one step right, the double mode sits centred at full scale and the single mode
        // shrinks to 0.8.
        Assert.StartsWith("at (0.0", Place(game, "btnDouble"));
        Assert.EndsWith("scale (1.00, 1.00)", Place(game, "btnDouble"));
        Assert.EndsWith("scale (0.80, 0.80)", Place(game, "btnSingle"));
        game.Do("click btnRight", "wait 1");
        // The last mode has no right button.
        Assert.DoesNotContain("btnRight", game.Screen());

        game.Do("click btnOldStore").WaitFor("[scene] OldStore");
        game.Do("wait 0.5");
        Assert.Equal(-2, X(game, "CharacterList_txt"));
        // A 20-pixel leftward drag moves the list from x = -2 to somewhere between -7.9 and -2.1.
        float left = X(game, "CharacterList_txt", "drag 520 1000 500 1000", "wait 3");
        Assert.InRange(left, -7.9f, -2.1f);
        Assert.InRange(X(game, "BulletList"), -5, -0.1f);
        // A long drag to the right sends both lists back to their rest places: -2 and 0.
        game.Do("drag 100 1000 1000 1000", "wait 10");
        Assert.Equal(-2, X(game, "CharacterList_txt"));
        Assert.Equal(0, X(game, "BulletList"));

        game.Do("type csPower 0.05");
        Assert.Contains("cspt \"力量0.05\"", game.Screen());
        // After csPower is set to 0.05, the same drag moves the list half as far. For example, if
        // left was -6 its offset was -4, so the new x must be -4 + -2 = -4 within 0.02.
        Assert.Equal((left + 2) / 2, X(game, "CharacterList_txt", "drag 520 1000 500 1000", "wait 3") + 2, 0.02f);
    }

    [Fact]
    public void TheRankListSnapsBackToItsTopWhenDraggedDownPastIt()
    {
        using var server = new TestServer();
        using var game = MenuTests.ToMenu(server);
        game.Do("click btnRank").WaitFor("[scene] Rank");
        game.Do("wait 0.5");
        // The list rests at y = 2.00.
        Assert.StartsWith("at (-1.60, 2.00)", Place(game, "Rank_Rk_Gb_Items"));
        game.Do("drag 540 900 540 1500");
        // A 600-pixel drag down moves it up by 3.89; a 200-pixel drag back lowers it by 1.30.
        Assert.StartsWith("at (-1.60, 5.89)", Place(game, "Rank_Rk_Gb_Items"));
        game.Do("drag 540 1500 540 1300");
        Assert.StartsWith("at (-1.60, 4.59)", Place(game, "Rank_Rk_Gb_Items"));
        game.Do("drag 540 1300 540 600");
        // A further 700-pixel drag would carry it below 2.00, and it is held at its top.
        Assert.StartsWith("at (-1.60, 2.00)", Place(game, "Rank_Rk_Gb_Items"));
    }

    [Fact]
    public void TheMenuPromptWaitsForItsAnimationWhileTheDecorationsSpinPulseAndHide()
    {
        using var game = Offline(20);
        string turned = Place(game, "rotation", "wait 3", "click offLine", "wait 0.5", "click understand", "show AudioHide", "show btnBottle");
        // Half a second after the offline click, the understand button is not yet usable while the
        // prompt animates.
        Assert.Contains("> click understand\nbutton not interactable", game.Output);
        Assert.Contains("[place] AudioHide", game.Output);
        // The bottle's first place comes from the earlier show, before Moves polls it.
        string pulsed = Regex.Match(game.Output, @"\[place\] btnBottle (at .*)").Groups[1].Value;
        Assert.True(Moves(game, "rotation", turned), "rotation did not turn");
        Assert.True(Moves(game, "btnBottle", pulsed), "btnBottle did not pulse");
        // Three seconds later the same click closes the prompt.
        game.Do("wait 3", "click understand");
        Assert.DoesNotContain("promptUi", game.Screen());
        game.Do("wait 60");
        // After 60 seconds of game time the audio decoration is gone from the screen.
        Assert.DoesNotContain("AudioHide", game.Screen());
    }
}
