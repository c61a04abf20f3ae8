/*
 * Builds the Login scene in code: the camera, a DontDestroy object holding the managers, the
 * verification and text objects, App with its hidden update tip and naming panel, then
 * LoginManager with its hidden login, register, reset, bind and welcome-back panels. App is made
 * before LoginManager because the manager is handed it, and each panel is stored on LoginManager
 * as it is made. The three code panels share CodePanel, whose tuple comes back in the order the
 * callers deconstruct it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Boot
{
    /// <summary>The first scene: the persistent objects, the camera, the signature check, App and the login panels.</summary>
    static void Login()
    {
        MainCamera();

        // The managers below are children of this one object, so they go wherever it goes.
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
        // The tip's only button calls App.OnclickUpdateVersion, and the tip itself starts hidden.
        app.tip_Update_Button = Btn("tip_Update_Button", app.tipGameObject, app.OnclickUpdateVersion).gameObject;

        GameObject naming = Obj("setUserName_UI", app.gameObject, false);
        app.setUserName_UI = naming;
        // UserSetNameFunc and its ChangeName sit on the same hidden object.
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
        // CodePanel returns the button, the eye sprites and the phone, password and code fields in
        // that order, matching this deconstruction. Only the register panel passes a fifth hook,
        // so only its password field reacts to each change.
        login.Register_UI = register.gameObject;
        (register.getCode_btn, register.eyeSprites, register.phoneInput, register.passwordInput, register.codeInput) =
            CodePanel(login.Register_UI, register.PhoneInputEnd, register.PasswordInputEnd, register.RegisterCodeInputEnd, register.PasswordInputChanged);

        ResetPasUIFunc reset = Obj<ResetPasUIFunc>("ResetPas_UI", login.gameObject, false);
        login.ResetPas_UI = reset.gameObject;
        (reset.getCode_btn, reset.eyeSprites, reset.phoneInput, reset.passwordInput, reset.codeInput) =
            CodePanel(login.ResetPas_UI, reset.PhoneInputEnd, reset.PasswordInputEnd, reset.ResetPasCodeInputEnd);

        BlindUIFunc bind = Obj<BlindUIFunc>("Blind_UI", login.gameObject, false);
        login.Blind_UI = bind.gameObject;
        (bind.getCode_btn, bind.eyeSprites, bind.phoneInput, bind.passwordInput, bind.codeInput) =
            CodePanel(login.Blind_UI, bind.PhoneInputEnd, bind.PasswordInputEnd, bind.BlindCodeInputEnd);

        login.welcomeBack_guest_UI = Obj("welcomeBack_guest_UI", login.gameObject, false);
        login.welcomeBack_guest_UI.AddComponent<GuestWelcomeFunc>();
        login.welcomeBack_phone_UI = Obj("welcomeBack_phone_UI", login.gameObject, false);
        login.welcomeBack_phone_UI.AddComponent<PhoneWelcomeFunc>();
    }

    /// <summary>A panel that texts a code: the get-code button with its countdown, the eye sprites, and the three fields
    /// with the end-of-edit hooks that the scene makes (the code hooks the others itself).</summary>
    static (Button, Sprite[], InputField, InputField, InputField) CodePanel(GameObject panel, UnityAction<string> phoneEnd,
        UnityAction<string> passwordEnd, UnityAction<string> codeEnd, UnityAction<string> passwordChanged = null)
    {
        Button getCode = Btn("getCode_btn", panel);
        getCode.gameObject.AddComponent<ButtonUnable>();
        // Index 0 is the open eye and index 1 the closed one.
        Sprite[] eyes = { new Sprite { name = "eye_open" }, new Sprite { name = "eye_closed" } };
        // Each field gets its end-of-edit hook, and passwordChanged is left unhooked when it is
        // null.
        return (getCode, eyes, Field("phoneInput", panel, phoneEnd), Field("passwordInput", panel, passwordEnd, passwordChanged), Field("codeInput", panel, codeEnd));
    }
}
