using UnityEngine;
using UnityEngine.UI;

public static partial class Boot
{
    /// <summary>The first scene: the persistent objects, the camera, the signature check, App and the login panels.</summary>
    static void Login()
    {
        MainCamera();

        GameObject keep = Obj("DontDestroy");
        keep.AddComponent<DontDestroy>();
        Obj<NetManager>("NetManager", keep);
        Obj<WWWCharacter>("WWWCharacter", keep);
        Obj<AudioManager>("AudioManager", keep).audioPlayerDelay = 0.1f;
        Obj<NetBackgroundLogin>("NetBackgroundLogin", keep);
        Obj<TimeRecord>("TimeRecord", keep);
        Obj<MAppsFlyer>("MAppsFlyer", keep);
        Obj<ErrorSystem>("ErrorSystem", keep);
        Obj("waitForLoading", keep).tag = "waitForLoading";

        Obj<VerifyApp>("VerifyApp");
        Obj<TextInit>("TextInit");

        App app = Obj<App>("App");
        app.tipGameObject = Obj("tipGameObject", app.gameObject, false);
        app.tip_Update_Button = Btn("tip_Update_Button", app.tipGameObject, app.OnclickUpdateVersion).gameObject;

        GameObject naming = Obj("setUserName_UI", app.gameObject, false);
        app.setUserName_UI = naming;
        naming.AddComponent<UserSetNameFunc>().m_ChangeName = naming.AddComponent<ChangeName>();

        LoginManager login = Obj<LoginManager>("LoginManager");
        login.m_App = app;
        login.m_SMS = Obj<My_SMS>("SMS");
        login.m_SMS.gameObject.AddComponent<cn.SMSSDK.Unity.SMSSDK>();

        LoginUIFunc phoneLogin = Obj<LoginUIFunc>("login_UI", login.gameObject, false);
        login.login_UI = phoneLogin.gameObject;
        phoneLogin.phoneInput = Field("phoneInput", login.login_UI, phoneLogin.PhoneInputEnd);
        phoneLogin.passwordInput = Field("passwordInput", login.login_UI, phoneLogin.PasswordInputEnd);

        RegisterUIFunc register = Obj<RegisterUIFunc>("Register_UI", login.gameObject, false);
        login.Register_UI = register.gameObject;
        register.getCode_btn = CodeButton(login.Register_UI);
        register.eyeSprites = EyeSprites();
        register.phoneInput = Field("phoneInput", login.Register_UI, register.PhoneInputEnd);
        register.passwordInput = Field("passwordInput", login.Register_UI, register.PasswordInputEnd, register.PasswordInputChanged);
        register.codeInput = Field("codeInput", login.Register_UI, register.RegisterCodeInputEnd);

        ResetPasUIFunc reset = Obj<ResetPasUIFunc>("ResetPas_UI", login.gameObject, false);
        login.ResetPas_UI = reset.gameObject;
        reset.getCode_btn = CodeButton(login.ResetPas_UI);
        reset.eyeSprites = EyeSprites();
        reset.phoneInput = Field("phoneInput", login.ResetPas_UI, reset.PhoneInputEnd);
        reset.passwordInput = Field("passwordInput", login.ResetPas_UI, reset.PasswordInputEnd);
        reset.codeInput = Field("codeInput", login.ResetPas_UI, reset.ResetPasCodeInputEnd);

        BlindUIFunc bind = Obj<BlindUIFunc>("Blind_UI", login.gameObject, false);
        login.Blind_UI = bind.gameObject;
        bind.getCode_btn = CodeButton(login.Blind_UI);
        bind.eyeSprites = EyeSprites();
        bind.phoneInput = Field("phoneInput", login.Blind_UI, bind.PhoneInputEnd);
        bind.passwordInput = Field("passwordInput", login.Blind_UI, bind.PasswordInputEnd);
        bind.codeInput = Field("codeInput", login.Blind_UI, bind.BlindCodeInputEnd);

        login.welcomeBack_guest_UI = Obj("welcomeBack_guest_UI", login.gameObject, false);
        login.welcomeBack_guest_UI.AddComponent<GuestWelcomeFunc>();
        login.welcomeBack_phone_UI = Obj("welcomeBack_phone_UI", login.gameObject, false);
        login.welcomeBack_phone_UI.AddComponent<PhoneWelcomeFunc>();
    }

    /// <summary>A get-code button: the Button and its countdown on one object.</summary>
    static Button CodeButton(GameObject panel)
    {
        Button b = Btn("getCode_btn", panel);
        b.gameObject.AddComponent<ButtonUnable>();
        return b;
    }

    static Sprite[] EyeSprites() => new[] { new Sprite { name = "eye_open" }, new Sprite { name = "eye_closed" } };
}
