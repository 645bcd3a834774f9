using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static InteractState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the start's scene through the engine stand-in's frames, clicks and keys.
public class GameTests {
    readonly StringWriter output = new();
    readonly Player kim, trump;

    public GameTests() {
        Console.SetOut(output);
        Scene.Build();
        kim = Player.LocalPlayer;
        trump = Engine.Find("Trump").GetComponent<Player>();
    }

    static void Click(string name) => Engine.Click(Engine.Find(name));
    static bool Shown(string name) => Engine.Find(name) != null;
    static Vector3 At(string name) => Engine.Find(name).transform.position;
    int Played(string sound) => output.ToString().Split("sound " + sound + "\n").Length - 1;

    void WalkTo(string city) {
        Game.GetInstance().timeRemaing = 80;
        Click(city);
        Engine.Run(2);
    }

    static void Explode(Vector3 target) {
        Missile missile = GameObject.Instantiate(Player.LocalPlayer.missilePrefab);
        missile.Init(target);
        missile.Explode();
        missile.Explode();
    }

    [Fact]
    public void TitleScreenDissolvesOnlyAfterAKey() {
        var screen = Engine.Find("StartScreen").GetComponent<StartScreen>();
        Engine.Run(1);
        Assert.True(screen.text1.activeSelf && screen.mat.GetFloat("_SliceAmount") == 0);
        Engine.Keys("x");
        Assert.Equal((false, false, 0.01f), (screen.text1.activeSelf, screen.text2.activeSelf, screen.mat.GetFloat("_SliceAmount")));
        Engine.Run(2.1f);
        Assert.False(Shown("StartScreen"));
    }

    [Fact]
    public void CountdownHoldsPlayersAtNinetyAndSidesShowTheirModels() {
        Click("Wonsan");
        Engine.Run(9.5f);
        Assert.Equal((90.5f, 1, -6f), (MathF.Round(Game.GetInstance().timeRemaing, 1), Game.GetInstance().remotePlayerSide, kim.transform.position.x));
        Assert.True(kim.model1.activeSelf && !kim.model2.activeSelf && !trump.model1.activeSelf && trump.model2.activeSelf);
        Engine.Run(1);
        Assert.NotEqual(-6f, kim.transform.position.x);
    }

    [Fact]
    public void OwnCitiesAreWalkedToAndOnlyALoadedOneShowsThePopupToTheLocalPlayer() {
        WalkTo("Washington");
        Assert.Equal(-6f, kim.transform.position.x);
        WalkTo("Pyongyang");
        Assert.True(Shown("CityPopup"));
        trump.transform.position = At("Washington");
        Click("Wonsan");
        Engine.Run(0.2f);
        Assert.Equal(kim.speed * 0.2f, Vector3.Distance(At("Pyongyang"), kim.transform.position), 3);
        Engine.Run(1);
        Assert.Equal((At("Wonsan"), false), (kim.transform.position, Shown("CityPopup")));
        Assert.Equal(At("Washington"), trump.currentCity.transform.position);
    }

    [Fact]
    public void LockedTargetAsksForCodeThenKeyThenConfirmationAndCancelKeepsTheMissile() {
        WalkTo("Pyongyang");
        Click("LaunchMissile");
        Click("Wonsan");
        Click("Trump");
        Assert.Equal((EnteringCode, At("Trump"), 1, 1), (kim.state, kim.targetCityPos, Played("LockTarget"), Played("ConsoleShow")));
        Engine.Keys("9");
        Assert.Equal(("", true), (kim.entercodeUI.codeText.text, Shown("CodePanel")));
        Engine.Keys(Scene.Code);
        Assert.Equal((1, false, true), (Played("UnLockConsole"), Shown("CodePanel"), Shown("Key")));
        Click("Key");
        Assert.Equal((Confirm, false, true), (kim.state, Shown("Key"), Shown("ConfirmPanel")));
        Click("Cancel");
        Assert.Equal((Normal, false, true), (kim.state, Shown("ConfirmPanel"), Shown("PyongyangStand")));
    }

    [Fact]
    public void TipsMarkEnemyCitiesAndLaunchSpawnsMissileAndMarker() {
        WalkTo("Pyongyang");
        Click("LaunchMissile");
        Assert.Equal(new[] { At("NewYork"), At("Washington") }, kim.targetTips.Select(t => t.transform.position));
        Engine.Click(kim.targetTips[1]);
        Assert.Equal(At("Washington"), kim.targetCityPos);
        kim.Confirm();
        Click("Launch");
        Assert.Equal((1, false, false), (Played("Lift"), kim.currentCity.hasMissile, Shown("PyongyangStand")));
        Assert.Equal((At("Pyongyang"), At("Washington")), (At("Missile"), At("TargetingMarker")));
        Engine.Run(9.9f);
        Assert.Equal(At("Washington"), Engine.Active<CityTargetTip>().Single().transform.position);
        Engine.Run(0.2f);
        Assert.False(Shown("TargetTip"));
    }

    [Fact]
    public void MissileClimbsThenFliesToTheTargetAndExplodes() {
        WalkTo("Pyongyang");
        kim.targetCityPos = trump.transform.position = At("Washington");
        kim.StartLaunch();
        Transform missile = Engine.Find("Missile").transform;
        ParticleSystem smoke = missile.GetComponent<Missile>().ps;
        Engine.Run(3);
        Assert.Equal((-8f, 3f), (missile.position.x, MathF.Round(missile.position.y)));
        Engine.Run(1.2f);
        Vector3 top = missile.position;
        Engine.Run(1);
        Assert.Equal(4.5f, Vector3.Distance(top, missile.position), 1);
        while (Shown("Missile"))
            Engine.Frame();
        Assert.Equal(At("Washington") + new Vector3(0, -1, 0), At("BigBlast"));
        Assert.Equal((1, false, Die, Normal), (Played("Explosion"), Shown("WashingtonStand"), trump.state, kim.state));
        Assert.False(smoke.isPlaying || smoke.transform.parent != null);
        Engine.Run(1.6f);
        Assert.False(Shown("Smoke"));
    }

    [Fact]
    public void BlastsStrikeOnlyNearPlayersOnceAndOpenGroundNobody() {
        trump.transform.position = At("NewYork");
        Explode(At("Trump") + new Vector3(0, 0.6f, 0));
        Assert.Equal(Normal, trump.state);
        Explode(At("NewYork"));
        Assert.Equal((2, Die, Normal), (Played("Explosion"), trump.state, kim.state));
    }

    [Fact]
    public void StruckPlayerHidesConsolesAndPopupAndRecoversAfterRecoveryTime() {
        WalkTo("Pyongyang");
        kim.entercodeUI.Show();
        Explode(At("Pyongyang"));
        Engine.Frame();
        Animator model1 = kim.model1.GetComponent<Animator>(), model2 = kim.model2.GetComponent<Animator>();
        Assert.Equal((Die, "KimBlack", "TrumpBlack", false, false), (kim.state, model1.state, model2.state, Shown("CodePanel"), Shown("CityPopup")));
        Engine.Run(kim.recoveryTime - 0.1f);
        Assert.Equal(Die, kim.state);
        Engine.Run(0.2f);
        Assert.Equal((Normal, "KimJongEn", "Trump"), (kim.state, model1.state, model2.state));
    }

    [Fact]
    public void MarkerSpinsByRotEachFrameAndGoesAfterFiveSeconds() {
        GameObject marker = GameObject.Instantiate(kim.targetingTipPrefab);
        Engine.Run(4.9f);
        Assert.Equal(245 * marker.GetComponent<SelfRotate>().rot.z, marker.transform.rotation.z, 2);
        Engine.Run(0.2f);
        Assert.False(Shown("TargetingMarker"));
    }

    [Fact]
    public void SoundPlaysTheClipAtItsIndexAndNoneNothing() {
        SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.None);
        SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.UnLockConsole);
        Assert.EndsWith("\nsound UnLockConsole\n", output.ToString());
    }
}
