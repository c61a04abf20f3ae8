/*
 * Registers the offline modes' prefabs, animation clip events and six scene builders, then builds
 * each scene's object tree on demand and fills the fields its scripts read. RegisterOldModes
 * creates the effect prefabs first. It then passes them into the factories of the ball, the two
 * block camps and five props, and keeps the results in static fields. OldMain and OldCannon read
 * those statics, so RegisterOldModes has to run before either scene is built; otherwise the map
 * and the cannons get null prefabs. Layers tie the pieces together: walls, bases and props use 8,
 * blue blocks 10 and red blocks 11, and every collider mask here is built from these numbers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The old offline pipeline: endless single (SelectSingle, MainSingle, the additive SingerGameover) and local
/// two-player (SelectDouble, MainDouble, GameOver), all driven by GameManger; its prefabs and clips.
/// </summary>
public static partial class Boot
{
    /// <summary>
    /// Only RegisterOldModes assigns these. OldMain hands the block and prop prefabs to MapManager,
    /// and OldCannon gives oldBall to each cannon.
    /// </summary>
    static GameObject oldBall, oldBlueBlock, oldRedBlock, oldAddBullet, oldRazerUp, oldRazerLeft, oldSpring, oldGold;

    static partial void RegisterOldModes()
    {
        // These effects are shared. The ball and every prop take the same hit effect, and both
        // block camps take the same blast and number effects. Only "PF_+999" passes true, so it is
        // the only effect that gets a canvas with a "text" child.
        GameObject hit = OldEffect("tanshe_baozha"), blast = OldEffect("zongbu_baozha"), plus = OldEffect("PF_+1"),
            minus = OldEffect("PF_-1"), zero = OldEffect("PF_+0"), number = OldEffect("PF_+999", true);
        oldBall = Player.Asset("OldModes/ball", () =>
        {
            Bullet b = Obj<Bullet>("ball");
            b.tag = "Bullet";
            b.gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;
            b.rig = b.gameObject.AddComponent<Rigidbody2D>();
            b.gameObject.AddComponent<SpriteRenderer>();
            // Bits 8, 10 and 11 give 256 + 1024 + 2048 = 3328. This mask covers the walls, bases
            // and props as well as the blocks of both camps.
            b.groundLayer = 1 << 8 | 1 << 10 | 1 << 11;
            b.hitEff = hit;
            return b.gameObject;
        });
        // This local factory is called once per camp. Each call registers its own "OldModes/" +
        // name asset, and camp only changes the layer, the mask and the break effect.
        GameObject OldBlock(string name, Camp camp) => Player.Asset("OldModes/" + name, () =>
        {
            Block b = Obj<Block>(name);
            b.tag = "Block";
            // A block's own layer and its mask are opposite. For a blue block, the layer is 10 and
            // groundLayer is 1 << 11 = 2048, so its mask holds only the red camp's layer. A red
            // block gets the mirror values.
            b.gameObject.layer = camp == Camp.Blue ? 10 : 11;
            b.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
            b.groundLayer = 1 << (camp == Camp.Blue ? 11 : 10);
            GameObject body = Obj("body", b.gameObject);
            Obj<SpriteRenderer>("face", body).gameObject.AddComponent<Animator>();
            Obj("plate", body);
            Txt("hp", Obj("canvas", body));
            Obj<SpriteRenderer>("black", body);
            (b.addOne, b.subOne, b.addZero, b.addNumber) = (plus, minus, zero, number);
            // The break effect is the only per-camp effect. It is looked up inside the factory, so
            // it is requested when the block prefab is built, not when RegisterOldModes starts.
            b.destroyEff = OldEffect(camp == Camp.Blue ? "xiaobing_posui_lan" : "xiaobing_posui_hong");
            b.baozha = blast;
            return b.gameObject;
        });
        oldBlueBlock = OldBlock("lanse_xiaobing 1", Camp.Blue);
        oldRedBlock = OldBlock("hongse_xiaobing 1", Camp.Red);

        // All props share layer 8, the "Prop" tag, a 0.6 box and the common hit effect. tune runs
        // last, so it can change anything set above, and passing null skips it.
        GameObject OldProp<T>(string name, System.Action<T> tune = null) where T : Prop => Player.Asset("OldModes/" + name, () =>
        {
            T p = Obj<T>(name);
            p.tag = "Prop";
            p.gameObject.layer = 8;
            p.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            p.gameObject.AddComponent<SpriteRenderer>();
            p.hitEff = hit;
            tune?.Invoke(p);
            return p.gameObject;
        });
        // Both laser props point their eff at this one beam prefab.
        GameObject beam = Player.Asset("OldModes/jiguang_beem", () =>
        {
            var go = new GameObject("jiguang_beem");
            Anim("beem", go);
            return go;
        });
        oldAddBullet = OldProp<AddBullet>("zidan_yongyuan+2");
        // The two lasers differ only in their axes. The vertical one is 0.5 by 9, the horizontal
        // one is 9 by 0.5, and both have atk 1.
        oldRazerUp = OldProp<Boom>("jiguang_zong", b => { b.atk = 1; b.length = 0.5f; b.height = 9; b.eff = beam; });
        oldRazerLeft = OldProp<Boom>("jiguang_heng", b => { b.atk = 1; b.length = 9; b.height = 0.5f; b.eff = beam; });
        oldSpring = OldProp<Spring>("tanhuang");
        oldGold = OldProp<Gold>("jinbi");

        // RegisterTutorial registers this same clip with the same arguments.
        Clip("END_ziti_xiaoshi_001", 0.5f, (0.5f, "BlueClose"));
        Clip("ziti_xiaoshi_002", 0.5f, (0.5f, "RedClose"));
        Clip("game_zhong 1", 20, (15, "OpenHurry"), (20, "SwitchRole"));
        Clip("line_move_001", 2);

        // Each name maps to a builder. Both main scenes go through OldMain, which differs by mode
        // only in the OnlySpring object.
        Player.Scenes["SelectSingle"] = SelectSingle;
        Player.Scenes["SelectDouble"] = SelectDouble;
        Player.Scenes["MainSingle"] = () => OldMain(GameMode.Single);
        Player.Scenes["MainDouble"] = () => OldMain(GameMode.Double);
        Player.Scenes["SingerGameover"] = SingerGameover;
        Player.Scenes["GameOver"] = OldGameOver;
    }

    /// <summary>An effect of allerio's pool: it hands itself back after a while (DestroySelf).</summary>
    static GameObject OldEffect(string name, bool number = false) => Player.Asset("OldModes/" + name, () =>
    {
        var go = new GameObject(name);
        go.AddComponent<DestroySelf>();
        if (number) Txt("text", Obj("canvas", go));
        return go;
    });

    /// <summary>A Ready button that pulses (RotateSelf scaling) until the pick stops it.</summary>
    static void Pulsing(Button ready)
    {
        RotateSelf pulse = ready.gameObject.AddComponent<RotateSelf>();
        pulse.scale = 0.5f;
        pulse.scaleSpeed = 5;
    }

    /// <summary>Endless heroine pick: the player's Ready, then the computer's heroine spins in the red slot.</summary>
    static void SelectSingle()
    {
        MainCamera();
        // The canvas Animator is switched off as soon as it is created, and nothing in this
        // builder turns it back on.
        Animator canvas = Anim("SelectCanvas", null);
        canvas.enabled = false;
        SelectSingleScript select = Obj<SelectSingleScript>("Select", canvas.gameObject);
        GameObject blue = Obj("Blue", select.gameObject), red = Obj("Red", select.gameObject);
        // Only the blue side gets Left, Right and Ready buttons. The red side has just its dark
        // overlay and a face with a text.
        Btn("Left", blue);
        Btn("Right", blue);
        Pulsing(Btn("Ready", blue));
        Obj<Image>("heise", blue);
        Obj<Image>("heise", red);
        GameObject face = Obj("touxiang", red);
        Obj<Image>("touxiang (1)", face);
        Txt("Text (1)", face);
    }

    /// <summary>Two-player heroine pick: both sides choose and press Ready; the arrow spins for the first side.</summary>
    static void SelectDouble()
    {
        MainCamera();
        SelectDoubleScript select = Obj<SelectDoubleScript>("Select");
        // Both sides get the same tree. Unlike SelectSingle, the arrow buttons here also get an
        // Image, and each FaceSlider holds one face per entry of Heroines, named after that entry.
        foreach (string name in new[] { "Blue", "Red" })
        {
            GameObject side = Obj(name, select.gameObject);
            Btn("Left", side).gameObject.AddComponent<Image>();
            Btn("Right", side).gameObject.AddComponent<Image>();
            Pulsing(Btn("Ready", side));
            Obj<Image>("heise", side);
            GameObject slider = Obj("FaceSlider", side);
            foreach (string h in Heroines)
            {
                GameObject face = Obj(h, slider);
                Txt("Text", face);
                Obj<Image>("touxiang (1)", face);
            }
        }
        select.array = Obj("array", select.gameObject, false);
        select.rs = Obj<VsRotate>("vs", select.gameObject);
        select.blueline = Obj("blueline", select.gameObject);
        select.redline = Obj("redline", select.gameObject);
        select.startGame = Anim("startGame", select.gameObject);
        // startGame is switched off right after it is created, like the canvas in SelectSingle.
        select.startGame.enabled = false;
    }

    /// <summary>The board of GameManger: the object "GameManager", both cannons, walls and bases, the pool, the heroines.</summary>
    static void OldMain(GameMode mode)
    {
        MainCamera();
        GameManger gm = Obj<GameManger>("GameManager");
        gm.gamemode = mode;
        gm.combosTime = 2;
        // MapManager and InputManager sit on the GameManger object. InputManager has to exist
        // before OldCannon runs, because OldCannon writes each cannon into it.
        MapManager map = gm.gameObject.AddComponent<MapManager>();
        InputManager input = gm.gameObject.AddComponent<InputManager>();
        GameObject back = Obj("2d", gm.gameObject);
        // Each side's fade is created before its base, because OldBase hands that fade to the
        // base's OpenCollider.
        FadeBlackEff blueFade = OldFade("BlueBeijingBlack", Obj("BLUE", back), Camp.Blue);
        FadeBlackEff redFade = OldFade("RedBeijingBlack", Obj("RED", back), Camp.Red);
        Obj("zongbu_posui_lanse", gm.gameObject);
        Obj("zongbu_posui_hongse", gm.gameObject);
        gm.pausePanel = Obj("pausePanel", gm.gameObject, false);
        gm.resume = Btn("resume", gm.pausePanel);
        gm.backmenu = Btn("backmenu", gm.pausePanel);
        gm.blueAnim = Anim("blueCombos", gm.gameObject, "", false);
        gm.blueAnim.gameObject.AddComponent<bluecombos>();
        gm.blueCombosObj = gm.blueAnim.gameObject;
        gm.blueText = Txt("blueText", gm.blueCombosObj);
        gm.blueCbNbObj = ComboNumber("blueCbNbObj", gm.blueCombosObj);
        gm.redAnim = Anim("redCombos", gm.gameObject, "", false);
        gm.redAnim.gameObject.AddComponent<redcombos>();
        gm.redCombosObj = gm.redAnim.gameObject;
        gm.redText = Txt("redText", gm.redCombosObj);
        gm.redCbNbObj = ComboNumber("redCbNbObj", gm.redCombosObj);

        // The panels are root objects mirrored at y = -6.05 and y = 6.05. Each cannon is made a
        // child of its panel, so it moves with that panel.
        gm.bluePannel = Anim("bluePannel", null).transform;
        gm.bluePannel.position = new Vector3(0, -6.05f);
        gm.redsPannel = Anim("redsPannel", null).transform;
        gm.redsPannel.position = new Vector3(0, 6.05f);
        Cannon blue = OldCannon("BlueCannon", gm.bluePannel.gameObject, Camp.Blue, input);
        Cannon red = OldCannon("RedCannon", gm.redsPannel.gameObject, Camp.Red, input);
        gm.blueClock = Anim("blueClock", gm.gameObject);
        // Each clock's NetRoundTime is bound to the cannon of its own side.
        gm.blueClock.gameObject.AddComponent<NetRoundTime>().cannon = blue;
        gm.redClock = Anim("redClock", gm.gameObject);
        gm.redClock.gameObject.AddComponent<NetRoundTime>().cannon = red;

        // Two walls stand at x = -4 and x = 4, each 1 wide and 14 tall. Both use layer 8, which is
        // inside the ball's mask.
        foreach (float x in new[] { -4f, 4f })
        {
            BoxCollider2D wall = Obj<BoxCollider2D>("wall");
            wall.gameObject.layer = 8;
            wall.size = new Vector2(1, 14);
            wall.transform.position = new Vector3(x, 0);
        }
        // The second argument is used as the y of the base, so the blue base sits at y = -4.75 and
        // the red one at 4.75. Each base is 7 by 0.5.
        map.blueBase = OldBase("blueBase", -4.75f, blueFade);
        map.redBase = OldBase("redBase", 4.75f, redFade);
        map.blueBlock = oldBlueBlock;
        map.redBlock = oldRedBlock;
        map.addBulletProp = oldAddBullet;
        map.RazerUpProp = oldRazerUp;
        map.RazerLeftProp = oldRazerLeft;
        map.SpringProp = oldSpring;
        map.goldProp = oldGold;
        // The four count weights add up to 0.4 + 0.3 + 0.2 + 0.1 = 1.0, and the four power weights
        // below add up to 0.5 + 0.3 + 0.15 + 0.05 = 1.0.
        map.singleProbability = 0.4f;
        map.doubleProbability = 0.3f;
        map.tribleProbability = 0.2f;
        map.quadraProbability = 0.1f;
        map.singlePowerProbability = 0.5f;
        map.doublePowerProbability = 0.3f;
        map.triblePowerProbability = 0.15f;
        map.quadraPowerProbability = 0.05f;
        map.maxPowerOfRound = 4;
        // The five prop weights add up to 0.3 + 0.1 + 0.1 + 0.1 + 0.2 = 0.8, not 1.
        map.addBulletProbability = 0.3f;
        map.razer0Probability = 0.1f;
        map.razer1Probability = 0.1f;
        map.springProbability = 0.1f;
        map.goldProbability = 0.2f;
        map.red_Times = map.blue_Times = 15;

        Obj<allerio.PoolManager>("PoolManager");
        // Only the endless mode gets OnlySpring. It reuses the map's spring prefab with a wait
        // time of 5.
        if (mode == GameMode.Single)
        {
            OnlySpring spring = Obj<OnlySpring>("OnlySpring");
            spring.waitTime = 5;
            spring.springProp = oldSpring;
        }
        Obj<SpeakController>("SpeakController").combo = 5;
        foreach (Camp camp in new[] { Camp.Blue, Camp.Red })
        {
            // Adding an enum to a string uses its name, so the objects are named "BlueEmotion",
            // "RedSpeak" and so on.
            EmotionManager face = Obj<SpriteRenderer>(camp + "Emotion").gameObject.AddComponent<EmotionManager>();
            face.camp = camp;
            Txt("Text", Obj("Canvas", face.gameObject));
            CharacterSwitch speakers = Obj<CharacterSwitch>(camp + "Speak");
            speakers.camp = camp;
            // One SpeakManager is created per heroine, and its character is the heroine's index
            // cast to Character. The tuple below reads six[0] to six[5], so Heroines needs at
            // least six entries or it throws IndexOutOfRangeException. Any entries past the sixth
            // are created but never assigned to a named slot.
            var six = new GameObject[Heroines.Length];
            for (int i = 0; i < six.Length; i++)
            {
                SpeakManager speak = Obj<SpeakManager>(Heroines[i], speakers.gameObject, false);
                speak.camp = camp;
                speak.character = (Character)i;
                speak.gameObject.AddComponent<Animator>();
                six[i] = speak.gameObject;
            }
            (speakers.Natural, speakers.Yandere, speakers.Tsundere, speakers.Scheming, speakers.Reticene, speakers.Sister) = (six[0], six[1], six[2], six[3], six[4], six[5]);
        }
        Obj<RoundShowCtrl>("RoundShow");
        Obj<Text>("LogScript").gameObject.AddComponent<LogScript>().isOpen = true;
    }

    static FadeBlackEff OldFade(string name, GameObject parent, Camp camp)
    {
        FadeBlackEff fade = Obj<SpriteRenderer>(name, parent, false).gameObject.AddComponent<FadeBlackEff>();
        fade.camp = camp;
        return fade;
    }

    static GameObject OldBase(string name, float y, FadeBlackEff fade)
    {
        BoxCollider2D box = Obj<BoxCollider2D>(name);
        box.gameObject.layer = 8;
        box.size = new Vector2(7, 0.5f);
        box.transform.position = new Vector3(0, y);
        box.gameObject.AddComponent<OpenCollider>().fb = fade;
        return box.gameObject;
    }

    /// <summary>A cannon at its panel's origin: it moves out 2 units to fire; its barrel "paodan (1)" holds the balls.</summary>
    static Cannon OldCannon(string name, GameObject pannel, Camp camp, InputManager input)
    {
        Cannon cannon = Obj<Cannon>(name, pannel);
        cannon.camp = camp;
        cannon.bulletNum = 1;
        cannon.delay = 0.1f;
        cannon.defultBullet = oldBall;
        GameObject barrel = Obj("paodan (1)", cannon.gameObject);
        cannon.pao = barrel.transform;
        // The ball point and the muzzle effect are children of the barrel, so they follow the
        // barrel's rotation.
        cannon.bulletPoint = Obj<SpriteRenderer>("bulletPoint", barrel).transform;
        Anim("huopao_texiao_001", Obj("huopao_texiao", barrel));
        GameObject line = Obj("line", barrel, false);
        cannon.jiazi = Obj<SpriteRenderer>("jiazi", cannon.gameObject).gameObject;
        cannon.bulletNumber = Txt("bulletNumber", cannon.gameObject);
        // Any camp other than Blue fills the red slots of the InputManager.
        if (camp == Camp.Blue) (input.blueCannon, input.blueCan, input.blueLine) = (cannon, barrel, line);
        else (input.redCannon, input.redCan, input.redLine) = (cannon, barrel, line);
        return cannon;
    }

    /// <summary>The two-player result: the winner's panel (WinColor) or, when red wins, the loser's (LOSEColor).</summary>
    static void OldGameOver()
    {
        MainCamera();
        GameOverScript over = Obj<GameOverScript>("GameOver");
        // Marks this result as two-player; SingerGameover sets Single on the same script.
        over.mode = GameMode.Double;
        Btn("Menu", over.gameObject);
        Btn("Restart", over.gameObject);
        over.winObj = Obj("WinColor", over.gameObject, false);
        Obj<Image>("WinCharacter", over.winObj);
        Obj<Image>("beijingkuang", over.winObj);
        Txt("WinName", over.winObj);
        over.failObj = Obj("LOSEColor", over.gameObject, false);
        Obj<Image>("LoserCharacter", over.failObj);
        Txt("LoserName", over.failObj);
    }

    /// <summary>The endless result, loaded over the paused game: score and best, Reborn (back into the game), the daily stages.</summary>
    static void SingerGameover()
    {
        // Unlike the other builders, this one creates no camera of its own.
        GameOverScript over = Obj<GameOverScript>("SingerGameover");
        over.mode = GameMode.Single;
        Btn("Menu", over.gameObject);
        Btn("Restart", over.gameObject);
        Btn("Reborn", over.gameObject, over.ReturnGame);
        GameObject win = Obj("WinColor", over.gameObject);
        Txt("BestNum", win);
        Txt("Num", win);
        SingerGameOverActive active = Obj<SingerGameOverActive>("active", over.gameObject);
        over.active = active;
        (active.oneStage, active.twoStage, active.threeStage, active.fourState) = (20, 50, 100, 200);
        active.activeObj = Obj("activeObj", active.gameObject, false);
        active.showLine = Anim("line", active.activeObj);
        // The loop adds gold1 to gold4 in order, so index 0 of getGlod holds the first stage's
        // mark.
        for (int i = 1; i <= 4; i++) active.getGlod.Add(Anim("gold" + i, active.activeObj));
        active.num = Txt("num", active.activeObj);
        active.getGoldObj = Obj("getGoldObj", active.activeObj, false);
        active.goldText = Txt("goldText", active.getGoldObj);
    }
}
