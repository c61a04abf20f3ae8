/*
 * Registers the menu, profile and offline-chooser scenes, the prompt clip and one title sprite per
 * language, and builds each scene in code. Three helpers make buttons that load a scene, buttons
 * that hide their own panel, and texts carrying TextReplaceLanguage. The menu scene nests its
 * panels under one Canvas holding MenuScript, most of them starting hidden, and stores them on
 * MenuScript as they are made. The room carousel and the offline chooser use the same slider
 * spacing, speed and sizes.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Boot
{
    static partial void RegisterMenu()
    {
        Player.Scenes["Menu"] = Menu;
        Player.Scenes["Network_ziji"] = NetworkZiji;
        Player.Scenes["Network_menu"] = NetworkMenu;
        // The prompt clip lasts 3 s and fires Show at its end. Menu's promAnim uses it as its
        // entry.
        Clip("caozuotishi_donghua", 3, (3, "Show"));
        foreach (string lang in new[] { "ch", "en" })
            Player.Asset("Sprite/" + lang + "/img_menu_title", () =>
            {
                var go = new GameObject("img_menu_title");
                // Registers one asset per language, under Sprite/ch and Sprite/en, with the sprite
                // named img_menu_title_ch or img_menu_title_en.
                go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "img_menu_title_" + lang };
                return go;
            });
    }

    /// <summary>A button that loads a scene (SwitchToSceneNormal).</summary>
    static Button GoBtn(string name, GameObject parent, string scene)
    {
        Button b = Btn(name, parent);
        // The scene name is only stored on SwitchToSceneNormal; the button gets no listener here.
        b.gameObject.AddComponent<SwitchToSceneNormal>().sceneName = scene;
        return b;
    }

    /// <summary>A button that hides its panel (CloseSelfButton).</summary>
    static Button CloseBtn(string name, GameObject panel)
    {
        Button b = Btn(name, panel);
        // The target is the panel passed in, which is also the button's parent.
        b.gameObject.AddComponent<CloseSelfButton>().target = panel;
        return b;
    }

    static Text LangTxt(string key, GameObject parent)
    {
        Text t = Txt(key, parent);
        t.gameObject.AddComponent<TextReplaceLanguage>();
        return t;
    }

    /// <summary>The menu: profile, game panel, room choice, wheel and online chest, announcements, options, the operation
    /// prompt (its "understand" greyed until the prompt has played) and decorations.</summary>
    static void Menu()
    {
        MenuScript menu = Obj<MenuScript>("Canvas");
        GameObject root = menu.gameObject;
        Obj<Image>("img_menu_title", root).gameObject.AddComponent<ImagerReplaceSprite>();

        GameObject game = menu.gamePanel = Obj("gamePanel", root);
        // The label is a child of the battle button, and the button opens the room choice through
        // OpenSelect.
        LangTxt("tx_menu_battle", Btn("btnBattle", game, menu.OpenSelect).gameObject);
        menu.btnEndless = GoBtn("btnEndless", game, "SelectSingle");
        // The store, rank, my-data, bottle and announcement buttons each get CloseButton, and
        // building the array also fills MenuScript's fields. The endless button is not among them.
        foreach (Button b in new[] { GoBtn("btnStore", game, "Store"), GoBtn("btnRank", game, "Rank"),
                     menu.btnMydata = Btn("btnMydata", game), menu.btnBottle = Btn("btnBottle", game), menu.btnAnnouncement = Btn("btnAnnouncement", game) })
            b.gameObject.AddComponent<CloseButton>();

        GameObject select = menu.selectPanel = Obj("selectPanel", root, false);
        Btn("btnSelectBack", select, menu.CloseSelect);
        SliderCtrlDoubleHit slider = Obj<SliderCtrlDoubleHit>("List", select);
        slider.objInterval = 3;
        slider.moveSpeed = 10;
        slider.changeSize = Vector3.one;
        slider.initSize = new Vector3(0.8f, 0.8f, 1);
        slider.tfMatchPool = slider.transform;
        slider.arrMatchItem = new Transform[9];
        // The level needed for each of the 9 rooms, rising from 0 to 22.
        slider.arrUnlockValues = new[] { 0, 2, 4, 7, 10, 13, 16, 19, 22 };
        slider.arrStringMatchPoolLockContent = new string[9];
        for (int i = 0; i < 9; i++)
        {
            // Each room loads Network_connect with its own pool number, 0 to 8.
            SwitchToScene room = Obj<Button>("room" + i, slider.gameObject).gameObject.AddComponent<SwitchToScene>();
            room.sceneName = "Network_connect";
            room.matchPoolNo = i;
            Btn("rules_logo_!", room.gameObject);
            // Each room has a hidden rules panel with a back button inside a back object.
            Btn("back", Obj("back", Obj("rules", room.gameObject, false)));
            slider.arrMatchItem[i] = room.transform;
            // The lock text is "Lv" plus the room's level, so room 3 gives "Lv7".
            slider.arrStringMatchPoolLockContent[i] = "Lv" + slider.arrUnlockValues[i];
        }
        // The left arrow calls RightMoveEvent and the right arrow calls LeftMoveEvent, the same
        // wiring as in NetworkMenu.
        slider.btnLeftObj = Btn("btnLeft", select, slider.RightMoveEvent).gameObject;
        slider.btnRightObj = Btn("btnRight", select, slider.LeftMoveEvent).gameObject;
        slider.objLock = Obj("objLock", select, false);
        slider.lockText = Txt("lockText", slider.objLock);

        GameObject wheel = menu.objMiniXiaoyouxi = Obj("objMiniXiaoyouxi", root, false);
        MiniGameManager mini = wheel.AddComponent<MiniGameManager>();
        TimeReward chest = wheel.AddComponent<TimeReward>();
        mini.totationSpeed = 1000;
        // One close button serves the wheel, the chest and MenuScript, and it hides the whole
        // wheel panel.
        mini.btnClose = chest.btnClose = menu.btnCjClose = CloseBtn("btnCjClose", wheel);
        mini.btnClose.gameObject.AddComponent<Image>();
        mini.objGetJinbi = Obj("objGetJinbi", wheel, false);
        mini.txGetjinbiNum = Txt("txGetjinbiNum", mini.objGetJinbi);
        mini.objTime = Obj("objTime", wheel, false);
        chest.time_UI = Txt("time_UI", mini.objTime);
        chest.getGold_Obj = Obj("getGold_Obj", wheel, false);
        chest.gold_Text = Txt("gold_Text", chest.getGold_Obj);
        CloseBtn("btnGoldClose", chest.getGold_Obj);

        AnnouncementManager notes = Obj<AnnouncementManager>("objAnnouncement", root, false);
        menu.objAnnouncement = notes.gameObject;
        Btn("btnNotice", menu.objAnnouncement, notes.OnPublicHighlight);
        Btn("btnActivity", menu.objAnnouncement, notes.OnFestivalHighlight);
        CloseBtn("btnAnnouncementClose", menu.objAnnouncement);

        OptionManager option = Obj<OptionManager>("objOption", root, false);
        option.text = LangTxt("tx_option_language", option.gameObject);
        CloseBtn("btnOptionClose", option.gameObject);
        // The option button sits on the game panel and shows the hidden option panel through the
        // captured option.
        Btn("btnOption", game, () => option.gameObject.SetActive(true));

        menu.objRankReward = Obj("objRankReward", root, false);
        menu.txRankNum = Txt("txRankNum", menu.objRankReward);
        menu.txRankReward = Txt("txRankReward", menu.objRankReward);
        CloseBtn("btnRankRewardClose", menu.objRankReward);

        menu.notGold_UI = Obj<Animator>("notGold_UI", root, false).gameObject;
        CloseBtn("btnNotGoldClose", menu.notGold_UI);

        menu.promptUi = Obj("promptUi", root);
        menu.promAnim = Anim("promAnim", menu.promptUi, "caozuotishi_donghua");
        menu.understand = Btn("understand", menu.promptUi);
        menu.understand.gameObject.AddComponent<Image>();
        menu.onceMore = Btn("onceMore", menu.promptUi);
        // PromptBtn holds the understand button's object, and the prompt animator starts on the 3
        // s clip.
        menu.promAnim.gameObject.AddComponent<PromptBtn>().button = menu.understand.gameObject;

        Obj<rotation>("rotation", root).zRotation = 1;
        // The bottle button gets a ScaleSpring with speed and scale both set to 5.
        ScaleSpring spring = menu.btnBottle.gameObject.AddComponent<ScaleSpring>();
        (spring.speed, spring.scale) = (5, 5);
        Obj<AudioSource>("AudioHide", root).gameObject.AddComponent<AudioHide>();
    }

    /// <summary>My profile.</summary>
    static void NetworkZiji()
    {
        GameObject root = Obj<MyInfoUI>("MyInfo").gameObject;
        GoBtn("btnBack", root, "Menu");
    }

    /// <summary>The offline chooser: a carousel of single, double and the old store with its arrows, back.</summary>
    static void NetworkMenu()
    {
        GameObject root = Obj("Network_menu");
        // Uses the same spacing of 3, speed of 10 and sizes as the room carousel in Menu.
        SliderListMx modes = Obj<SliderListMx>("List", root);
        (modes.objInterval, modes.moveSpeed, modes.changeSize, modes.initSize) = (3, 10, Vector3.one, new Vector3(0.8f, 0.8f, 1));
        // The single button goes to SelectSingle, the same scene as the menu's endless button.
        GoBtn("btnSingle", modes.gameObject, "SelectSingle");
        GoBtn("btnDouble", modes.gameObject, "SelectDouble");
        GoBtn("btnOldStore", modes.gameObject, "OldStore");
        modes.btnLeftObj = Btn("btnLeft", root, modes.RightMoveEvent).gameObject;
        modes.btnRightObj = Btn("btnRight", root, modes.LeftMoveEvent).gameObject;
        GoBtn("btnBack", root, "Menu");
    }
}
