/*
 * Registers the match scenes, the battle's clip events and a list of prefabs, then builds those
 * scenes when they are asked for. RegisterMatch fills matchPrefabs with effects, the soldier, the
 * bullet and the props, all under "GameObj/" paths. NetworkBattle hands that list to a SpawnPool
 * named "GameObj", so it relies on RegisterMatch having run first. The battle scene lays out a
 * walled board, two cannons and the UI animators, then passes every reference and every drop
 * chance to NewGameManger in grouped tuple assignments.
 */
using System.Collections.Generic;
using System.Linq;
using Brinofen;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public static partial class Boot
{
    /// <summary>
    /// Twenty effect names. Each becomes a blank prefab through Effect and keeps this order at the
    /// head of matchPrefabs.
    /// </summary>
    static readonly string[] MatchEffects =
    {
        "tanshe_baozha", "daoju_jizhong_texiao", "baozha_001", "wind_fx_001", "PF_-1", "PF_+1", "PF_+0", "PF_+999",
        "xiaobing_posui_lan", "xiaobing_posui_hong", "close_side_FX_001", "shengfu_texie_002", "zongbu_baozha",
        "PF_paodan_+1_lan", "PF_paodan_+1_hong", "KO blue_win", "KO_red_win", "jiguang_beem_heng", "jiguang_beem_zong", "jiguang_beem_shizi",
    };
    /// <summary>
    /// Filled by RegisterMatch with 20 effects, the soldier, the bullet and 7 props, 29 in all.
    /// </summary>
    static List<Transform> matchPrefabs;

    /// <summary>Matchmaking, heroine choice, the battle (vs computer and online) and the settlement; the pool "GameObj" and the battle's clips.</summary>
    static partial void RegisterMatch()
    {
        Player.Scenes["Network_connect"] = () => Obj<MatchView>("MatchView");
        Player.Scenes["NETwork_Select"] = NetworkSelect;
        Player.Scenes["Network_new_double"] = NetworkBattle;
        Player.Scenes["Network_GameOver"] = NetworkGameOver;

        // Each event is a (time, method) pair on a clip of the given length, and most of them fire
        // at the clip's last moment.
        Clip("RedBgDown", 1, (1, "GameStartAnimEnd"));
        Clip("BlueBgDown", 1, (1, "GameStartAnimEnd"));
        Clip("BlueAnim", 1, (1, "BlueRoundStartEvent"));
        Clip("RedAnim", 1, (1, "RedRoundStarEvent"));
        // The 15 s round clip fires OpenHurry at 10 s, 5 s before its end, then CloseRound at 15
        // s.
        Clip("game_zhong", 15, (10, "OpenHurry"), (15, "CloseRound"));
        Clip("ziti_xiaoshi_001", 0.5f, (0.5f, "BlueClose"));
        Clip("ziti_xiaoshi_002", 0.5f, (0.5f, "RedClose"));
        // This one fires OpenSe halfway through, at 0.5 s of 1 s.
        Clip("BLUE_ready_001", 1, (0.5f, "OpenSe"));
        // The 9 s selection countdown ends in TimeOutEvent and is the entry of blueClock in
        // NetworkSelect.
        Clip("select_daojishi", 9, (9, "TimeOutEvent"));
        Clip("win_blue", 1, (1, "BlueWin"));
        Clip("win_red", 1, (1, "RedWin"));

        matchPrefabs = MatchEffects.Select(Effect).ToList();
        matchPrefabs.Add(Player.Asset("GameObj/Solder", () =>
        {
            // Tagged "Block" with a 0.9 by 0.9 box, it has a head, a background and an outlined HP
            // text as children.
            var go = new GameObject("Solder") { tag = "Block" };
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
            SmallSoldier s = go.AddComponent<SmallSoldier>();
            s.headPortrait = Obj<SpriteRenderer>("Head", go);
            s.brackgroud = Obj<SpriteRenderer>("Bg", go);
            s.textHp = Obj<Text>("Hp", go);
            s.textHp.gameObject.AddComponent<Outline>();
            return go;
        }).transform);
        matchPrefabs.Add(Player.Asset("GameObj/Bullet", () =>
        {
            var go = new GameObject("Bullet");
            go.AddComponent<SpriteRenderer>();
            // A mask of layers 8, 10 and 11 (256 + 1024 + 2048 = 3328), the three bullet collider
            // layers named in Boot.Register. The walls and props sit on layer 8.
            go.AddComponent<BulletCannon>().groundLayer = 1 << 8 | 1 << 10 | 1 << 11;
            return go;
        }).transform);
        matchPrefabs.Add(Prop<AddBulletProp>("BulletProp").transform);
        matchPrefabs.Add(Prop<RandomHurtProp>("RandomHurtProp").transform);
        matchPrefabs.Add(Prop<NineLaserProp>("NineLaserProp").transform);
        matchPrefabs.Add(Prop<DivisionBulletProp>("DivisionProp").transform);
        // The ten-laser prop gets both beams: a 0.5 by 7 vertical one and a 7 by 0.5 horizontal
        // one. Each single laser below takes one of them.
        TenLaserProp ten = Prop<TenLaserProp>("TenLaserProp");
        (ten.vtLength, ten.vtHeight, ten.htLength, ten.htHeight) = (0.5f, 7, 7, 0.5f);
        LaserProp vertical = Prop<LaserProp>("Vertical_Laser");
        (vertical.direction, vertical.length, vertical.height) = (LaserProp.Direction.VERTICAl, 0.5f, 7);
        LaserProp horizontal = Prop<LaserProp>("Horizontal_Laser");
        (horizontal.direction, horizontal.length, horizontal.height) = (LaserProp.Direction.HORIZONTAL, 7, 0.5f);
        // The three laser props join the list only after their sizes are set.
        matchPrefabs.AddRange(new[] { ten.transform, vertical.transform, horizontal.transform });
    }

    /// <summary>A blank effect prefab of the pool "GameObj" ("PF_+999" shows its number, the beams play "beem" on child 0).</summary>
    internal static Transform Effect(string name) => Player.Asset("GameObj/" + name, () =>
    {
        var go = new GameObject(name);
        // Only PF_+999 gets AddHp, and only the three jiguang_beem names get a beem child
        // animator, whose entry stays empty.
        if (name == "PF_+999") go.AddComponent<AddHp>();
        if (name.StartsWith("jiguang_beem")) Anim("beem", go);
        return go;
    }).transform;

    /// <summary>A prop prefab: hit by shots on the walls' layer, tagged "Prop".</summary>
    static T Prop<T>(string name) where T : Component => Player.Asset("GameObj/" + name, () =>
    {
        // Props share layer 8 with the walls, one of the layers in the groundLayer masks. The box
        // is 0.6 by 0.6.
        var go = new GameObject(name) { tag = "Prop", layer = 8 };
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        go.AddComponent<T>();
        return go;
    }).GetComponent<T>();

    static void NetworkSelect()
    {
        NetSelect select = Obj<NetSelect>("NetSelect");
        GameObject go = select.gameObject;
        select.rs = Obj<VsRotate>("rs", go);
        select.ready = Btn("ready", go);
        select.blueLeft = Btn("blueLeft", go);
        select.blueLeft.gameObject.AddComponent<Image>();
        select.blueRight = Btn("blueRight", go);
        select.blueRight.gameObject.AddComponent<Image>();
        // Both role labels start with the same name from GlobleData.
        select.blueRoleText = Txt("blueRoleText", go, GlobleData.GetName0());
        select.redRoleText = Txt("redRoleText", go, GlobleData.GetName0());
        select.blueReadAnim = Anim("blueReadAnim", go);
        select.blueReadAnim.gameObject.AddComponent<NetSelctBlueAnim>();
        // The entry names the 9 s clip registered above, which ends in TimeOutEvent. TimeEvent
        // sits on the same object.
        select.blueClock = Anim("blueClock", go, "select_daojishi");
        select.blueClock.gameObject.AddComponent<TimeEvent>();
    }

    static void NetworkBattle()
    {
        MainCamera();
        // The pool's name matches the GameObj/ asset paths, and its prefab list comes from
        // RegisterMatch.
        Obj<SpawnPool>("GameObj").prefabs = matchPrefabs;
        Obj<MonitorTheDrop>("MonitorTheDrop");
        GameObject background = Obj<SpriteRenderer>("background").gameObject;
        background.AddComponent<ReplaceBg>().obj = background;

        GameObject board = Obj("board");
        // Walls at x = -4 and +4, each 1 wide, leave 7 units between their inner edges (-3.5 to
        // 3.5). That is the same width as each 7-unit base at y = -4.75 and +4.75. All four are on
        // layer 8.
        foreach (var (name, x, y, w, h) in new[] { ("leftWall", -4f, 0f, 1f, 12f), ("rightWall", 4f, 0f, 1f, 12f), ("blueBase", 0f, -4.75f, 7f, 0.5f), ("redBase", 0f, 4.75f, 7f, 0.5f) })
        {
            BoxCollider2D box = Obj<BoxCollider2D>(name, board);
            box.gameObject.layer = 8;
            box.transform.position = new Vector3(x, y, 0);
            box.size = new Vector2(w, h);
        }
        Transform army = Obj("army").transform, armory = Obj("armory").transform;
        // Blue sits below at y = -6.05 with its barrel at 0 degrees, and red sits above at +6.05
        // with its barrel turned 180 degrees. Each is beyond its own base.
        BlueCannon bluecannon = Cannon<BlueCannon>("bluePannel", -6.05f, 0);
        RedCannon redcannon = Cannon<RedCannon>("redPannel", 6.05f, 180);

        GameObject ui = Obj("UI");
        // Each relay is an Animator under UI with one component of type T added on the same
        // object.
        Animator Relay<T>(string name) where T : Component
        {
            Animator a = Anim(name, ui);
            a.gameObject.AddComponent<T>();
            return a;
        }
        Animator redStarAnim = Relay<AnimStartEvent>("redStarAnim"), blueStarAnim = Relay<AnimStartEvent>("blueStarAnim");
        Animator roundStarAnim = Relay<AnimStartEvent>("roundStarAnim");
        Animator blueClock = Relay<BlueClock>("blueClock"), redClock = Relay<RedClock>("redClock");
        Animator blueAnim = Relay<BlueCombos>("blueAnim"), redAnim = Relay<RedCombos>("redAnim");
        GameObject blueCbNbObj = ComboNumber("blueCbNbObj", ui), redCbNbObj = ComboNumber("redCbNbObj", ui);
        // A role under UI with its camp set and a child named speek that holds RoleSpeak.
        RoleManager Role(string name, Camp camp)
        {
            RoleManager r = Obj<RoleManager>(name, ui);
            r.camp = camp;
            r.speek = Obj<RoleSpeak>("speek", r.gameObject);
            return r;
        }
        RoleManager blueRole = Role("BlueRole", Camp.Blue), redRole = Role("RedRole", Camp.Red);
        GameObject blueOcclusion = Obj("blueOcclusion", ui), redOcclusion = Obj("redOcclusion", ui);
        Button btnReturnHome = Btn("btnReturnHome", ui);
        GameObject backObject = Obj("backObject", ui, false), dropLine = Obj("dropLine", ui, false);
        Button btnYes = Btn("btnYes", backObject), btnNo = Btn("btnNo", backObject), btnDone = Btn("btnDone", dropLine);
        btnNo.gameObject.AddComponent<CloseSelfButton>().target = backObject;
        // The lambda reads NewGameManger.instance only when clicked, so it can be wired before the
        // manager below exists.
        GameObject blueEndConfirm = Btn("blueEndConfirm", ui, () => NewGameManger.instance.BlueEndAnim()).gameObject;
        blueEndConfirm.SetActive(false);

        NewGameManger m = Obj<NewGameManger>("NewGameManger");
        (m.army, m.armory, m.bluecannon, m.redcannon) = (army, armory, bluecannon, redcannon);
        // Find relies on the names in the board array above. Renaming a base there makes Find
        // return null, and this line then throws.
        m.blueBase = board.transform.Find("blueBase").gameObject;
        m.redBase = board.transform.Find("redBase").gameObject;
        m.computerInput = Obj<ComputerAlInput>("computerInput", m.gameObject);
        // Uses the same layer mask as the bullet: layers 8, 10 and 11.
        m.computerInput.groundLayer = 1 << 8 | 1 << 10 | 1 << 11;
        (m.redStarAnim, m.blueStarAnim, m.roundStarAnim, m.blueClock, m.redClock, m.blueAnim, m.redAnim) =
            (redStarAnim, blueStarAnim, roundStarAnim, blueClock, redClock, blueAnim, redAnim);
        (m.blueRole, m.redRole, m.blueOcclusion, m.redOcclusion) = (blueRole, redRole, blueOcclusion, redOcclusion);
        (m.blueCbNbObj, m.redCbNbObj) = (blueCbNbObj, redCbNbObj);
        (m.btnReturnHome, m.btnYes, m.btnNo, m.btnDone, m.backObject, m.dropLine, m.blueEndConfirm) =
            (btnReturnHome, btnYes, btnNo, btnDone, backObject, dropLine, blueEndConfirm);
        (m.singleProbability, m.doubleProbability, m.tribleProbability, m.quadraProbability) = (0.4f, 0.3f, 0.2f, 0.1f);
        (m.singlePowerProbability, m.doublePowerProbability, m.triblePowerProbability, m.quadraPowerProbability) = (0.6f, 0.25f, 0.1f, 0.05f);
        (m.maxPowerOfRound, m.addBulletProbability, m.combosTime) = (4, 0.3f, 1.5f);
        // Gives nine entries of 0.15 each, with a new list per call so the six fields never share
        // one. Each of the two sets above sums to 1: 0.4+0.3+0.2+0.1 and 0.6+0.25+0.1+0.05.
        List<float> Chances() => Enumerable.Repeat(0.15f, 9).ToList();
        (m.razer0Probability, m.razer1Probability, m.tenProbability) = (Chances(), Chances(), Chances());
        (m.nineProbability, m.randomProbability, m.divisionProbability) = (Chances(), Chances(), Chances());
    }

    /// <summary>A cannon on its panel: the panel puts the firing line 2 units out at y -4.05 / +4.05; the barrel is rotated toward the enemy.</summary>
    static T Cannon<T>(string panel, float y, float barrelZ) where T : ElasticCannon
    {
        // The panel is placed at the given y. The cannon of type T is its child, named after the
        // type, and the barrel sprite is that cannon's child.
        GameObject p = Obj(panel);
        p.transform.position = new Vector3(0, y, 0);
        T c = Obj<T>(typeof(T).Name, p);
        c.cannon = Obj<SpriteRenderer>("cannon", c.gameObject).gameObject;
        // Only the barrel child is rotated; the cannon object itself keeps no rotation.
        c.cannon.transform.localRotation = Quaternion.Euler(0, 0, barrelZ);
        return c;
    }

    static void NetworkGameOver()
    {
        NetGameOver over = Obj<NetGameOver>("NetGameOver");
        over.gameOverAnim = Anim("gameOverAnim", over.gameObject);
        over.gameOverAnim.gameObject.AddComponent<NetGameOverAnim>();
        // Both benefit panels start hidden, each with its own component.
        over.benefit_Obj = Obj("benefit_Obj", over.gameObject, false);
        over.benefit_Obj.AddComponent<HeadPrize>();
        over.benefitProgress_Obj = Obj("benefitProgress_Obj", over.gameObject, false);
        over.benefitProgress_Obj.AddComponent<HeadProgress>();
    }
}
