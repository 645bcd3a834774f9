// The host's part: builds the scene (placeholders, no art) and spawns the players.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in code: unseen prefabs, the managers and consoles, four cities, then two
/// spawned players, with one frame after the cities and one after the players.
/// </summary>
public static class Scene {
    /// <summary>
    /// The console's expected text; the tests type it.
    /// </summary>
    public const string Code = "1234";

    /// <summary>
    /// Places a named object at (x, 0, 0) under parent; an inactive one and its children stay out
    /// of Engine.Active and Engine.Find.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, bool active = true) {
        var g = new GameObject(name);
        g.transform.position = new(x, 0, 0);
        g.transform.SetParent(parent?.transform);
        g.SetActive(active);
        return g;
    }

    static T Make<T>(string name, GameObject parent = null, float x = 0) where T : Component, new() =>
        Make(name, parent, x).AddComponent<T>();

    public static void Build() {
        // Prefabs, left out of the scene.
        var popup = Make<CityPopup>("CityPopup");
        popup.launchButton = Make<Button>("LaunchMissile", popup.gameObject);
        var missile = Make<Missile>("Missile");
        missile.ps = Make<ParticleSystem>("Smoke", missile.gameObject);
        var tip = Make<CityTargetTip>("TargetTip");
        SelfRotate[] spinning = { Make<SelfRotate>("TargetingMarker"), Make<SelfRotate>("Blast"), Make<SelfRotate>("BigBlast") };
        foreach (SelfRotate s in spinning)
            s.rot = new(0, 0, 5);
        // Clearing the list drops the prefabs from frames and Find while Instantiate can still
        // copy them; copies join the list.
        Engine.objects.Clear();

        var game = Make<Game>("Game");
        game.timeRemaing = 100;
        game.blastRadius = 2;
        game.blastPrefab = spinning[1].gameObject;
        game.bigBlastPrefab = spinning[2].gameObject;
        var sound = Make<SoundEffectManager>("Sound");
        sound._AudioSource = sound.gameObject.AddComponent<AudioSource>();
        // Each member with a non-negative value gets a clip named after it, in enum order.
        sound._Clips = Enum.GetValues<SoundName>().Where(s => s >= 0).Select(s => new AudioClip { name = s.ToString() }).ToList();
        var screen = Make<StartScreen>("StartScreen");
        screen.mat = new();
        screen.text1 = Make("Title", screen.gameObject);
        screen.text2 = Make("PressAnyKey", screen.gameObject);
        var code = Make<EnterCodeUI>("CodeConsole");
        code.panel = Make("CodePanel", code.gameObject, active: false);
        code.codeText = Make<Text>("Code", code.panel);
        code.code = Code;
        var key = Make<InsertKey>("KeyConsole");
        key.panel = Make("KeyPanel", key.gameObject, active: false);
        key.key = Make<Button>("Key", key.panel);
        var confirm = Make<ConfirmUI>("ConfirmDialog");
        confirm.panel = Make("ConfirmPanel", confirm.gameObject, active: false);
        confirm.launchButton = Make<Button>("Launch", confirm.panel);
        confirm.cancelButton = Make<Button>("Cancel", confirm.panel);

        string[] cities = { "Pyongyang", "Wonsan", "NewYork", "Washington" };
        for (int i = 0; i < 4; i++) {
            // i / 2 is integer division: x runs -8, -4, 4, 8 and the side is 0 for the first pair,
            // 1 for the second.
            float x = i * 4 - 8 + i / 2 * 4;
            var city = Make<City>(cities[i], null, x);
            city.gameObject.AddComponent<Collider2D>();
            city.side = i / 2;
            // i % 3 == 0 loads only Pyongyang and Washington, and the stand's visibility follows.
            city.hasMissile = i % 3 == 0;
            city.missileStand = Make(cities[i] + "Stand", city.gameObject, x, city.hasMissile);
            city.popupPrefab1 = popup;
        }
        // Runs Awake, Start and Update on every active behaviour made so far, so the Game instance
        // and UI listeners exist before the players spawn.
        Engine.Frame();

        NetworkClient.active = true;
        foreach (var (name, side) in new[] { ("Kim", 0), ("Trump", 1) }) {
            // Kim at x -6, Trump at 6.
            float x = side * 12 - 6;
            var player = Make<Player>(name, null, x);
            player.gameObject.AddComponent<Collider2D>();
            player.side = side;
            // Must precede Spawn, which calls OnStartLocalPlayer only on behaviours already marked
            // local: here Kim.
            player.isLocalPlayer = side == 0;
            player.recoveryTime = 5;
            player.missilePrefab = missile;
            player.targetTipPrefab = tip.gameObject;
            player.targetingTipPrefab = spinning[0].gameObject;
            player.model1 = Make<Animator>(name + "Model1", player.gameObject, x).gameObject;
            player.model2 = Make<Animator>(name + "Model2", player.gameObject, x).gameObject;
            NetworkServer.Spawn(player.gameObject);
        }
        Engine.Frame();
    }
}
