/*
 * Registers the Store, Rank and OldStore scene builders, the five store item prefabs and the rank
 * row prefab. Each builder assembles a tree of named children and assigns the fields of the
 * manager script on its root. Rank builds its four boards through RankBoard, whose returned tuple
 * fills four fields per board. rankItem is assigned only in RegisterStore, so registration must
 * come before the Rank scene is built.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Boot
{
    /// <summary>
    /// Rank copies this prefab into NewRank.prfRankItem.
    /// </summary>
    static GameObject rankItem;

    static partial void RegisterStore()
    {
        Player.Scenes["Store"] = Store;
        Player.Scenes["Rank"] = Rank;
        Player.Scenes["OldStore"] = OldStore;
        // The arguments are the item name, its currency child, its label child and a flag for the
        // gear extras. Avatar is the only item without the extras, and diamond items use "zuanshi"
        // while gold items use "jinbi".
        StoreItem("Avatar", "zuanshi", "Name", false);
        StoreItem("BulletDiamond", "zuanshi", "show", true);
        StoreItem("BulletGold", "jinbi", "show", true);
        StoreItem("CannonDiamond", "zuanshi", "number", true);
        StoreItem("CannonGold", "jinbi", "number", true);
        rankItem = Player.Asset("Rank/prfRankItem", () =>
        {
            GameObject row = Obj("prfRankItem");
            // The three medal marks, the TH text and the crash points text are all switched off
            // when the row is built. Only gold, level, ID and photo are left showing.
            foreach (string mark in new[] { "1th_pic", "2th_pic", "3th_pic" }) Obj(mark, row, false);
            Txt("TH", row).gameObject.SetActive(false);
            Txt("gold", Obj("gold_pic", row));
            Txt("crash_pionts", row).gameObject.SetActive(false);
            Txt("lv_num", row);
            Txt("ID_TXT", row);
            Obj<Image>("photo", Obj("touxiang", row));
            return row;
        });
    }

    /// <summary>A store item prefab (Store/*): the children its Item*Ui script looks up by name.</summary>
    static void StoreItem(string name, string currency, string label, bool gear) => Player.Asset("Store/" + name, () =>
    {
        GameObject item = Obj(name);
        item.AddComponent<Image>();
        Obj<Image>("Imager", item);
        Txt(label, item);
        Txt("money", item);
        Obj(currency, item);
        Obj("xuanzhong", item, false);
        // Only gear items get an Animator, a lock with a level text, and a background.
        if (gear)
        {
            item.AddComponent<Animator>();
            Txt("lv", Obj("lock", item));
            Obj<Image>("beijing", item);
        }
        return item;
    });

    /// <summary>The store: avatars, gold and diamond balls, gold and diamond cannons.</summary>
    static void Store()
    {
        StoreManager store = Obj<StoreManager>("Store");
        GameObject root = store.gameObject;
        GoBtn("btnBack", root, "Menu");
        store.objAvatarList = Obj("objAvatarList", root);
        // Each list is a child of its own panel. The panel is created inside the argument,
        // assigned to its field, and then used as the list's parent.
        store.objBulletGoldList = Obj("objBulletGoldList", store.bulletGdUi = Obj("bulletGdUi", root));
        store.objBulletDiamondList = Obj("objBulletDiamondList", store.bulletDdUi = Obj("bulletDdUi", root));
        store.objCannonGOldList = Obj("objCannonGOldList", store.cannonGdUi = Obj("cannonGdUi", root));
        store.objCannonDiamondList = Obj("objCannonDiamondList", store.cannonDdUi = Obj("cannonDdUi", root));
        // Each of the three popups gets its own close button inside it.
        store.shpingUi = Obj("shpingUi", root, false);
        store.shping = Btn("shping", store.shpingUi);
        CloseBtn("btnShpingClose", store.shpingUi);
        store.notGold_UI = Obj<Animator>("notGold_UI", root, false).gameObject;
        CloseBtn("btnNotGoldClose", store.notGold_UI);
        store.objExplain = Obj("objExplain", root, false);
        CloseBtn("btnExplainClose", store.objExplain);
    }

    /// <summary>The rankings: weekly gold (global, league, national) and endless boards, the player's own place.</summary>
    static void Rank()
    {
        NewRank rank = Obj<NewRank>("Rank");
        GameObject root = rank.gameObject;
        RankUI ui = root.AddComponent<RankUI>();
        ui.VSTotalButton = Btn("VSTotalButton", root);
        ui.VSTotalButton.gameObject.AddComponent<Image>();
        GoBtn("btnBack", root, "Menu");
        rank.prfRankItem = rankItem;
        (rank.objRank_Rk_GbPic, rank.objRank_Rk_GbItems, rank.objRk_Gb_loading, rank.objRk_Gb_ImgReconnect) = RankBoard(rank, "Rank_Rk_Gb");
        (rank.objRank_Rk_LgPic, rank.objRank_Rk_LgItems, rank.objRk_Lg_loading, rank.objRk_Lg_ImgReconnect) = RankBoard(rank, "Rank_Rk_Lg");
        (rank.objRank_Rk_NtPic, rank.objRank_Rk_NtItems, rank.objRk_Nt_loading, rank.objRk_Nt_ImgReconnect) = RankBoard(rank, "Rank_Rk_Nt");
        (rank.objRank_Ed_GbPic, rank.objRank_Ed_GbItems, rank.objEd_Gb_loading, rank.objEd_Gb_ImgReconnect) = RankBoard(rank, "Rank_Ed_Gb");
        rank.objFourthAndHigher = Txt("objFourthAndHigher", root).gameObject;
        rank.tfSelfGold = Obj("tfSelfGold", root).transform;
        Txt("gold", rank.tfSelfGold.gameObject);
        rank.tfSelfCrashPoints = Txt("tfSelfCrashPoints", root).transform;
    }

    /// <summary>One board: its panel (the weekly global one shown first), the rows' parent, the loading mark and the reconnect button.</summary>
    static (GameObject, GameObject, GameObject, GameObject) RankBoard(NewRank rank, string name)
    {
        // Only "Rank_Rk_Gb" passes true as the third argument.
        GameObject pic = Obj(name + "_Pic", rank.gameObject, name == "Rank_Rk_Gb");
        GameObject items = Obj(name + "_Items", pic);
        // The rows' RectTransform becomes the ScrollRect's content, and the rows start at local
        // position (-1.6, 2).
        pic.AddComponent<ScrollRect>().content = items.AddComponent<RectTransform>();
        items.transform.localPosition = new Vector3(-1.6f, 2, 0);
        pic.AddComponent<PositionEndDragSetZero>();
        // The lambda captures name, so each reconnect button reports its own board to
        // BtnResetRecheckEvent.
        GameObject again = Btn(name + "_ImgReconnect", pic, () => rank.BtnResetRecheckEvent(name)).gameObject;
        again.SetActive(false);
        // The loading mark is created inside the return expression, after the reconnect button.
        return (pic, items, Obj(name + "_loading", pic), again);
    }

    /// <summary>The old offline store: heroes and balls bought with the PlayerPrefs gold, both lists dragged sideways
    /// between the places its arrows jump to; a developer panel retunes the drag.</summary>
    static void OldStore()
    {
        GameObject canvas = Obj("Canvas");
        GameObject background = Obj<StoreScript>("Background", canvas).gameObject;
        SliderListCtrl heroes = Obj<SliderListCtrl>("CharacterList_txt", background);
        heroes.transform.position = new Vector3(-2, 0, 0);
        foreach (string h in new[] { "A", "B", "C", "D", "E", "F" })
        {
            // An ordinal comparison against "C" decides the type. "B" compares below "C" and stays
            // a plain object, while "C", "D", "E" and "F" become buttons. Only the buttons get an
            // Image and a SliderCtrl set to BuyType.Character.
            GameObject hero = string.CompareOrdinal(h, "C") >= 0 ? Btn(h, heroes.gameObject).gameObject : Obj(h, heroes.gameObject);
            Txt("LYN", hero);
            if (hero.GetComponent<Button>() != null)
            {
                Obj<Image>("Image", hero);
                hero.AddComponent<SliderCtrl>().bt = SliderCtrl.BuyType.Character;
            }
        }
        // These eight buttons are created without a click handler.
        foreach (string b in new[] { "jiantou", "jiantou (1)", "jiantou (2)", "jiantou (3)", "<", "mai G", "mai G (4)", "mai G (5)" })
            Btn(b, background);
        SliderListCtrl balls = Obj<SliderListCtrl>("BulletList", background);
        (balls.leftAxis, balls.rightAxis) = (-5, 0);
        for (int i = 0; i < 8; i++)
        {
            BuyBall ball = Btn("ball" + i, balls.gameObject).gameObject.AddComponent<BuyBall>();
            ball.gameObject.AddComponent<SliderCtrl>();
            ball.gameObject.AddComponent<Image>();
            Obj<Image>("qiu", ball.gameObject);
            ball.saveStr = "ball" + i;
            // The price rises by 300 per slot: ball0 costs 0, ball3 costs 900 and ball7 costs
            // 2100. saveStr uses the same "ball" + i names.
            ball.gold = 300 * i;
            ball.noBuySr = new Sprite { name = "ball_unbought" };
            ball.buySr = new Sprite { name = "ball" + i };
        }

        SliderDevelop develop = Obj<SliderDevelop>("SliderDevelop", canvas);
        (develop.cs, develop.bs) = (heroes, balls);
        GameObject panel = develop.gameObject;
        // Each field parses its text with the invariant culture, so "0.5" reads as 0.5 whatever
        // the device locale is. Text that is not a number, such as an empty field, makes
        // float.Parse throw FormatException.
        Field("csPower", panel, v => develop.CsPowerChange(Number(v)));
        Field("csSub", panel, v => develop.CsSubChange(Number(v)));
        Field("bsPower", panel, v => develop.BsPowerChange(Number(v)));
        Field("bsSub", panel, v => develop.BsSubChange(Number(v)));
        (develop.cspt, develop.csst, develop.bspt, develop.bssp) = (Txt("cspt", panel), Txt("csst", panel), Txt("bspt", panel), Txt("bssp", panel));
    }

    static float Number(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
}
