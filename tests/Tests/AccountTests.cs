/*
 * Drives the game's account flows end to end. Each test starts a TestServer, runs one or more
 * harness processes of the game against it as GameRun, types commands and waits for their logged
 * traffic and screens, then checks the server's stored users. WaitFor, WaitForMatch and ScreenWith
 * each move the run's read mark past what they matched, so the waits in a test must follow the
 * order in which the game prints. A later run given an earlier run's DataDir starts from its saved
 * prefs, which is how the welcome-back and binding tests reach an already logged-in device, at
 * speed 2 so its short-lived panels can be caught.
 */
using System.Linq;
using Xunit;

public class AccountTests
{
    /// <summary>Fills a panel's phone, password and texted code, as a user does, and presses its button.</summary>
    static void WithCode(GameRun game, string phone, string password, string button)
    {
        game.Do("type phoneInput " + phone, "type passwordInput " + password, "click getCode_btn");
        // The server logs the code it texts; the first capture group holds the digits, and the
        // match moves the mark past that line so a later code request is read afresh.
        string code = game.WaitForMatch(@"verification code is (\d+)").Groups[1].Value;
        game.Do("type codeInput " + code, "click " + button);
    }

    /// <summary>
    /// Registers a phone account through the Register panel and returns the still running game once
    /// the login reply carries blindPhone 1 and the game has then asked for a name; callers that
    /// only need the account dispose it at once.
    /// </summary>
    static GameRun Register(TestServer server, string phone, string password)
    {
        var game = new GameRun(server);
        game.ScreenWith("register_btn [button]");
        game.Do("click register_btn");
        WithCode(game, phone, password, "register_btn");
        game.WaitFor("\"blindPhone\":1");
        game.WaitFor("send : [\"getName_CN\"");
        return game;
    }

    /// <summary>
    /// A guest logged in and named; Name returns only after the server has accepted the name.
    /// </summary>
    static GameRun GuestWithName(TestServer server)
    {
        var game = new GameRun(server);
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn");
        game.Name();
        return game;
    }

    [Fact]
    public void AGuestNamesHimselfAndGoesOnAfterATap()
    {
        using var server = new TestServer();
        using var game = new GameRun(server);
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn");
        string name = game.Name();
        // 1.5 s of game time pass before the tap, after which the game must load new_guide_level.
        game.Do("wait 1.5", "touch 540 960").WaitFor("[scene] new_guide_level");
        // Single also proves that the guest login made exactly one user.
        Assert.Equal(name, server.Server.Users.Single().NickName);
    }

    [Fact]
    public void ARegisteredPhoneLogsInWithItsPassword()
    {
        using var server = new TestServer();
        Register(server, "13800000001", "secret1").Dispose();
        using var game = new GameRun(server);
        game.ScreenWith("phoneLogin_btn [button]");
        game.Do("type phoneInput 13800000001", "type passwordInput secret1", "click phoneLogin_btn");
        // err ok on the login reply, followed by the name request's reply, shows the stored
        // password was accepted.
        game.WaitFor("\"err\":\"ok\"");
        game.WaitFor("getName_rsp_CN");
    }

    [Fact]
    public void PhoneLoginShowsWhatIsWrong()
    {
        using var server = new TestServer();
        Register(server, "13800000001", "secret1").Dispose();
        using var game = new GameRun(server);
        game.ScreenWith("phoneLogin_btn [button]");
        // Both fields are out of range here (a seven-digit phone, a three-character password); the
        // tip is expected on the very next screen, with no wait for a server reply.
        game.Do("type phoneInput 1380000", "type passwordInput 123", "click phoneLogin_btn");
        Assert.Contains("errotTip_Text \"手机号码无效,密码6-16位\"", game.Screen());
        // An unregistered number gets failType 0 and its tip; a registered number with a wrong
        // password gets failType 1 and a different tip.
        game.Do("type phoneInput 13900000009", "type passwordInput secret1", "click phoneLogin_btn");
        game.WaitFor("\"failType\":\"0\"");
        Assert.Contains("errotTip_Text \"未注册的用户\"", game.ScreenWith("login_UI"));
        game.Do("type phoneInput 13800000001", "type passwordInput secret2", "click phoneLogin_btn");
        game.WaitFor("\"failType\":\"1\"");
        Assert.Contains("errotTip_Text \"密码错误\"", game.ScreenWith("login_UI"));
    }

    [Fact]
    public void RegisterRefusesAWrongCodeAndATakenPhone()
    {
        using var server = new TestServer();
        Register(server, "13800000001", "secret1").Dispose();
        using var game = new GameRun(server);
        game.ScreenWith("register_btn [button]");
        game.Do("click register_btn", "type phoneInput 13800000002", "type passwordInput secret2", "click getCode_btn");
        game.WaitFor("verification code is");
        // A fixed wrong code: the server logs the rejection, the panel shows its error tip, and no
        // user is added.
        game.Do("type codeInput 000000", "click register_btn");
        game.WaitFor("wrong verification code");
        Assert.Contains("errotTip_Text \"验证码错误\"", game.ScreenWith("Register_UI"));
        Assert.Single(server.Server.Users);

        // 31 s of game time pass before the code button is used again.
        game.Do("wait 31", "type phoneInput 13800000001");
        WithCode(game, "13800000001", "secret1", "register_btn");
        // The already registered phone gets failType 1, and still only one user exists.
        game.WaitFor("\"failType\":\"1\"");
        Assert.Single(server.Server.Users);
    }

    [Fact]
    public void AResetPasswordLetsThePhoneLogInWithTheNewOne()
    {
        using var server = new TestServer();
        Register(server, "13800000001", "secret1").Dispose();
        using var game = new GameRun(server);
        game.ScreenWith("forgetPas_btn [button]");
        game.Do("click forgetPas_btn");
        // Resetting for a phone no user holds is refused with failType 1.
        WithCode(game, "13900000009", "secret2", "resetPas_btn");
        game.WaitFor("\"failType\":\"1\"");
        game.Do("wait 31", "type phoneInput 13800000001", "type passwordInput secret2", "click getCode_btn");
        // The real code is kept and used after the wrong attempt below, so a single wrong try must
        // not spoil it.
        string code = game.WaitForMatch(@"verification code is (\d+)").Groups[1].Value;
        game.Do("type codeInput 000000", "click resetPas_btn");
        game.WaitFor("wrong verification code");
        Assert.Contains("errotTip_Text \"验证码错误\"", game.ScreenWith("ResetPas_UI"));
        game.Do("type codeInput " + code, "click resetPas_btn");
        // After an accepted reset the game is logged in with the phone (blindPhone 1), and the
        // stored password is the new one.
        game.WaitFor("resetPas_rsp_CN\",{\"err\":\"ok\"");
        game.WaitFor("\"blindPhone\":1");
        Assert.Equal("secret2", server.Server.Users.Single().Password);
    }

    [Fact]
    public void AGuestBindsAPhoneAndKeepsHisAccount()
    {
        using var server = new TestServer();
        string data;
        // The guest run is disposed here, quitting its process; only its data folder carries on.
        using (var guest = GuestWithName(server)) data = guest.DataDir;
        int roleId = server.Server.Users.Single().RoleId;
        // Same data folder at speed 2: the run opens on the saved guest's welcome-back panel,
        // whose blind_btn ClickWhenShown catches.
        using var game = new GameRun(server, data, 2);
        game.ClickWhenShown("blind_btn");
        WithCode(game, "13800000001", "secret1", "blind_btn");
        game.WaitFor("blind_rsp_CN\",{\"err\":\"ok\"");
        game.WaitFor("\"blindPhone\":1");
        // Binding keeps the account: the user now holding the phone has the guest's role id.
        Assert.Equal(roleId, server.Server.Users.Single(u => u.Phone == "13800000001").RoleId);
    }

    [Fact]
    public void BindingRefusesAWrongCodeATakenPhoneAndAnUnknownAccount()
    {
        using var server = new TestServer();
        // This number is taken before the guest tries to bind it.
        Register(server, "13800000002", "secret2").Dispose();
        string data;
        using (var guest = GuestWithName(server)) data = guest.DataDir;
        using (var game = new GameRun(server, data, 2))
        {
            game.ClickWhenShown("blind_btn");
            game.Do("type phoneInput 13800000001", "type passwordInput secret1", "click getCode_btn");
            game.WaitFor("verification code is");
            game.Do("type codeInput 000000", "click blind_btn");
            game.WaitFor("wrong verification code");
            Assert.Contains("errotTip_Text \"验证码错误\"", game.ScreenWith("Blind_UI"));
            game.Do("wait 31");
            WithCode(game, "13800000002", "secret1", "blind_btn");
            // A taken phone gets failType -2.
            game.WaitFor("\"failType\":\"-2\"");
            Assert.Contains("号码已被注册", game.ScreenWith("Blind_UI"));
        }
        // The wrong code left the first number unbound.
        Assert.DoesNotContain(server.Server.Users, u => u.Phone == "13800000001");

        // A fresh server has no users, so the guest saved in data is unknown to it and binding
        // gets failType -1.
        using var otherServer = new TestServer();
        using var stale = new GameRun(otherServer, data, 2);
        stale.ClickWhenShown("blind_btn");
        WithCode(stale, "13800000001", "secret1", "blind_btn");
        stale.WaitFor("\"failType\":\"-1\"");
        Assert.Contains("账号不存在", stale.ScreenWith("Blind_UI"));
    }

    [Fact]
    public void AnAutoLoginRefusedAfterAResetElsewhereTakesTheSpinnerDown()
    {
        using var server = new TestServer();
        // first stays open, logged in with the old password, while another run resets that
        // password.
        using var first = Register(server, "13800000001", "secret1");
        first.Name();
        first.Do("wait 1.5", "touch 540 960").WaitFor("[scene] new_guide_level");
        using (var other = new GameRun(server))
        {
            other.ScreenWith("forgetPas_btn [button]");
            other.Do("click forgetPas_btn");
            WithCode(other, "13800000001", "secret2", "resetPas_btn");
            other.WaitFor("\"blindPhone\":1");
        }
        // The first run then receives a refusal with failType 1; a second later its screen must no
        // longer show waitForLoading.
        first.WaitFor("\"failType\":\"1\"");
        first.Do("wait 1");
        Assert.DoesNotContain("waitForLoading", first.Screen());
    }

    [Fact]
    public void TheWelcomeBackPanelsSwitchAccountOrBind()
    {
        using var server = new TestServer();
        string guestData;
        using (var guest = GuestWithName(server)) guestData = guest.DataDir;
        using (var guest = new GameRun(server, guestData, 2))
        {
            Assert.Contains("welcomeBack_guest_UI", guest.ClickWhenShown("switch_btn"));
            Assert.Contains("guestLogin_btn [button]", guest.ScreenWith("login_UI"));
            guest.Do("wait 3");
            // Output is the whole output of this run, so no login request may have been sent at
            // any point, the welcome-back panel included.
            Assert.DoesNotContain("send : [\"login_CN\"", guest.Output);
        }
        string phoneData;
        using (var phone = Register(server, "13800000001", "secret1")) phoneData = phone.DataDir;
        using var again = new GameRun(server, phoneData, 2);
        // The phone's welcome-back panel names the number before switch_btn leads back to
        // login_UI.
        Assert.Contains("phoneName_Text \"13800000001\"", again.ClickWhenShown("switch_btn"));
        again.ScreenWith("login_UI");
    }
}
