/*
 * Registers the tutorial scene, a clip event and the tutorial's pool prefabs. NewGuideLevel then
 * hands those prefabs to a SpawnPool and builds the NoviceGuidanceManager with one scripted red
 * turn and four levels. guidePrefabs is filled only by RegisterTutorial, so it must run before the
 * scene is built. The list is only ever appended to, so a second call would add every prefab
 * again.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public static partial class Boot
{
    /// <summary>
    /// The list is shared across the whole program. NewGuideLevel hands the pool a copy of it
    /// rather than the list itself.
    /// </summary>
    static readonly List<Transform> guidePrefabs = new List<Transform>();

    static partial void RegisterTutorial()
    {
        Player.Scenes["new_guide_level"] = NewGuideLevel;
        Clip("END_ziti_xiaoshi_001", 0.5f, (0.5f, "BlueClose"));

        guidePrefabs.Add(Player.Asset("Tutorial/SolderNg", () =>
        {
            NoviceGuidanceSolder s = Obj<NoviceGuidanceSolder>("SolderNg");
            s.tag = "Block";
            s.gameObject.AddComponent<BoxCollider2D>();
            s.textHp = Txt("Hp", s.gameObject);
            s.textHp.gameObject.AddComponent<Outline>();
            return s.gameObject;
        }).transform);
        guidePrefabs.Add(Player.Asset("Tutorial/BulletNg", () =>
        {
            NoviceGuidanceBullet b = Obj<NoviceGuidanceBullet>("BulletNg");
            b.gameObject.AddComponent<SpriteRenderer>();
            // This uses the same mask as the old ball: layers 8, 10 and 11, which is 3328.
            b.groundLayer = 1 << 8 | 1 << 10 | 1 << 11;
            return b.gameObject;
        }).transform);
        guidePrefabs.Add(Player.Asset("Tutorial/BulletPropNg", () =>
        {
            GameObject p = Obj("BulletPropNg");
            p.tag = "Prop";
            p.layer = 8;
            p.AddComponent<NoviceGuidanceBulletAddBulletProp>();
            p.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            return p;
        }).transform);
        // These ten effects are bare empty objects named after the effect. Each loop pass captures
        // its own fx, so each factory names its own object correctly.
        foreach (string fx in new[] { "PF_-1", "PF_+1", "PF_+0", "tanshe_baozha", "xiaobing_posui_lan", "xiaobing_posui_hong",
                                      "daoju_jizhong_texiao", "shengfu_texie_002", "zongbu_baozha", "PF_paodan_+1_lan" })
            guidePrefabs.Add(Player.Asset("Tutorial/" + fx, () => new GameObject(fx)).transform);
    }

    /// <summary>The tutorial: four guided levels on a 7x7 board, then the scripted red turn and the end show.</summary>
    static void NewGuideLevel()
    {
        MainCamera();

        Obj<SpawnPool>("GameObj").prefabs = new List<Transform>(guidePrefabs);
        // The walls are at x = -3.6 and x = 3.6, each 0.2 wide and 12 tall, on layer 8 through
        // GuideBox.
        GuideBox("wallLeft", null, new Vector3(-3.6f, 0), new Vector2(0.2f, 12));
        GuideBox("wallRight", null, new Vector3(3.6f, 0), new Vector2(0.2f, 12));

        NoviceGuidanceManager m = Obj<NoviceGuidanceManager>("NoviceGuidanceManager");
        m.combosTime = 2;
        m.blueCombosObj = Obj("blueCombosObj", m.gameObject, false);
        m.blueAnim = m.blueCombosObj.AddComponent<Animator>();
        m.blueCombosObj.AddComponent<NoviceGuidanceCombos>();
        m.blueText = Txt("blueText", m.blueCombosObj);
        m.blueCbNbObj = ComboNumber("blueCbNbObj", m.blueCombosObj);
        m.redBulletText = Txt("redBulletText", m.gameObject, "x1");
        m.blueBulletText = Txt("blueBulletText", m.gameObject, "x5");
        // Both boxes sit at y = -4.75 and y = 4.75, 7 by 0.5, like the old bases. The blue box
        // starts with its collider disabled.
        m.redBox = GuideBox("redBox", m.gameObject, new Vector3(0, 4.75f), new Vector2(7, 0.5f));
        m.blueBox = GuideBox("blueBox", m.gameObject, new Vector3(0, -4.75f), new Vector2(7, 0.5f));
        m.blueBox.enabled = false;
        m.endAnim = Obj("endAnim", m.gameObject, false);
        Btn("Release", m.endAnim, m.Release);

        GameObject redSeat = Obj("redSeat", m.gameObject);
        redSeat.transform.position = new Vector3(0, 6.6f);
        // An angle of 180 turns Vector3.up into (0, -1), so the red cannon faces down from its
        // seat at y = 6.6.
        m.redCannon = GuideCannon("redCannon", redSeat, MxCamp.CAMP_RED, 180);
        m.redCannon.gameObject.SetActive(false);
        // redPos and redHp line up by index: two red soldiers at (-2, 4) and (2, 4), each with 1
        // hp.
        m.redPos.AddRange(new[] { new Vector3(-2, 4), new Vector3(2, 4) });
        m.redHp.AddRange(new[] { 1, 1 });

        // Each tuple holds x, y and hp. Level 3 alone aims at 345 and places a prop at (1, 1), and
        // level 4 is the only level with blue soldiers as well as red ones.
        GuideLevel(m, 1, 15, new[] { (-1f, 1f, 2), (-3f, 3f, 4) }, new (float, float, int)[0]);
        GuideLevel(m, 2, 15, new (float, float, int)[0], new[] { (-1f, 1f, 1) });
        GuideLevel(m, 3, 345, new[] { (2f, 3f, 2) }, new (float, float, int)[0], new Vector3(1, 1));
        GuideLevel(m, 4, 15, new[] { (-2f, 3f, 2), (-1f, 3f, 2) }, new[] { (-1f, 2f, 5), (1f, 2f, 5) });

        Obj<NoviceGuidanceRole>("Role");
    }

    /// <summary>A level: the prompt, then (on a touch) its board and its blue cannon that fires along angleZ once aimed near it.</summary>
    static void GuideLevel(NoviceGuidanceManager m, int n, float angleZ, (float x, float y, int hp)[] red, (float x, float y, int hp)[] blue, params Vector3[] props)
    {
        // Only LV1 passes true as the third argument.
        NoviceGuidanceMap map = Obj<NoviceGuidanceMap>("LV" + n, m.gameObject, n == 1);
        map.PromptText = Obj("PromptText", map.gameObject);
        map.gameObj = Obj("gameObj", map.gameObject, false);
        GuideCannon("blueCannon", map.gameObj, MxCamp.CAMP_BLUE, angleZ).transform.position = new Vector3(0, -4.4f);
        // Positions and hp values are added in the same pass, so the two lists stay the same
        // length and line up by index.
        foreach (var s in red) { map.redPos.Add(new Vector3(s.x, s.y)); map.redHp.Add(s.hp); }
        foreach (var s in blue) { map.bluePos.Add(new Vector3(s.x, s.y)); map.blueHp.Add(s.hp); }
        map.bulletProp.AddRange(props);
    }

    static NoviceGuidanceCannon GuideCannon(string name, GameObject parent, MxCamp camp, float angleZ)
    {
        NoviceGuidanceCannon c = Obj<NoviceGuidanceCannon>(name, parent);
        c.camp = camp;
        c.angleZ = angleZ;
        // The rotation is about z, and endDirection is that rotation applied to up. With 15, this
        // gives about (-0.259, 0.966), tilted to the left. With 345 it gives about (0.259, 0.966),
        // tilted to the right.
        c.tgPos = Quaternion.Euler(0, 0, angleZ);
        c.endDirection = c.tgPos * Vector3.up;
        return c;
    }

    static BoxCollider2D GuideBox(string name, GameObject parent, Vector3 position, Vector2 size)
    {
        BoxCollider2D box = Obj<BoxCollider2D>(name, parent);
        box.gameObject.layer = 8;
        box.transform.position = position;
        box.size = size;
        return box;
    }
}
