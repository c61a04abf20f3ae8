using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the engine holds before the first scene: the layer table, the art placeholders, the clips and
/// their animation events, and one setup per scene (the objects, components and references it holds).
/// </summary>
public static partial class Boot
{
    static readonly string[] Heroines = { "Merry", "Isabella", "Victoria", "Arisa", "Sylphyn", "Natalya" };

    public static void Register()
    {
        Player.Layers["BulletCollider"] = 8;
        Player.Layers["BlueBulletCollider"] = 10;
        Player.Layers["RedBulletCollider"] = 11;

        foreach (string h in Heroines)
            foreach (string suffix in new[] { "ct_pt", "ct_kx", "ct_hp", "ct_dy", "xb_pt", "xb_sj" })
                Art("Sprite/" + h + "_" + suffix);
        foreach (string bg in new[] { "bg_red_pt", "bg_red_max", "bg_blue_pt", "bg_blue_max" }) Art("Sprite/" + bg);
        for (int id = 2001; id <= 2009; id++) Art("Sprite/" + id);
        for (int id = 3001; id <= 3008; id++) Art("Sprite/" + id);
        foreach (int id in new[] { 4001, 4002, 4003, 5001, 5002 }) { Art("Sprite/" + id); Art("Sprite/" + id + "1"); }
        foreach (string map in new[] { "A1_liebing", "A2_xiashi", "A3_zhongshi", "A4_shangshi", "A5_shangwei", "A6_zhongwei", "A7_shaowei", "A8_shaoxiao" })
            Player.Asset("Background/" + map, () => new Sprite { name = map });

        Player.Scenes["Login"] = Login;
        RegisterMenu();
        RegisterStore();
        RegisterMatch();
        RegisterTutorial();
        RegisterOldModes();
        RegisterExamples();
    }

    // Each area of the game registers its scenes, prefabs and clips in its own file.
    static partial void RegisterMenu();
    static partial void RegisterStore();
    static partial void RegisterMatch();
    static partial void RegisterTutorial();
    static partial void RegisterOldModes();
    static partial void RegisterExamples();

    /// <summary>A blank art placeholder: a prefab holding a SpriteRenderer whose sprite is named after the path.</summary>
    static void Art(string path) => Player.Asset(path, () =>
    {
        var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = go.name };
        return go;
    });

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (!active) go.SetActive(false);
        return go;
    }

    static T Obj<T>(string name, GameObject parent = null, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

    static Button Btn(string name, GameObject parent, UnityAction onClick = null)
    {
        Button b = Obj<Button>(name, parent);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Text Txt(string name, GameObject parent, string text = "")
    {
        Text t = Obj<Text>(name, parent);
        t.text = text;
        return t;
    }

    static InputField Field(string name, GameObject parent, UnityAction<string> onEndEdit = null, UnityAction<string> onValueChanged = null)
    {
        InputField f = Obj<InputField>(name, parent);
        if (onEndEdit != null) f.onEndEdit.AddListener(onEndEdit);
        if (onValueChanged != null) f.onValueChanged.AddListener(onValueChanged);
        return f;
    }

    static Animator Anim(string name, GameObject parent, string entry = "", bool active = true)
    {
        Animator a = Obj<Animator>(name, parent, active);
        a.entry = entry;
        return a;
    }

    /// <summary>The camera tagged MainCamera, orthographic at (0,0,-10).</summary>
    static void MainCamera()
    {
        Camera camera = Obj<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
    }

    /// <summary>A combo number: it swells on each combo and Big eases it back to its size.</summary>
    static GameObject ComboNumber(string name, GameObject parent)
    {
        Big big = Obj<Big>(name, parent);
        big.initV = Vector3.one;
        big.bigSpeed = 10;
        return big.gameObject;
    }

    static void Clip(string state, float length, params (float at, string method)[] events) => Animator.Clips[state] = (length, events);
}
