/*
 * Drives the game end to end: each test gets a fresh Scene.Build, works it through Engine clicks,
 * keys and frame runs, and checks what Find shows, positions, player states and the sound lines
 * captured from Console. The assembly attribute keeps tests serial, since the engine, its object
 * list, time and Console are all static.
 */
using System;
using UnityEngine;
using Xunit;
using static InteractState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    readonly System.IO.StringWriter output = new();
    readonly Player kim, trump;

    public GameTests() {
        Console.SetOut(output);
        Scene.Build();
        kim = Player.LocalPlayer;
        trump = Engine.Find("Trump").GetComponent<Player>();
    }

    static void Click(string name) => Engine.Click(Engine.Find(name));
    /// <summary>
    /// Find skips inactive and removed objects, so hidden and destroyed ones both count as not
    /// shown.
    /// </summary>
    static bool Shown(string name) => Engine.Find(name) != null;
    static Vector3 At(string name) => Engine.Find(name).transform.position;
    /// <summary>
    /// Splitting on one exact sound line gives one piece more than its count: two Lift lines give
    /// three pieces.
    /// </summary>
    int Played(string sound) => output.ToString().Split("sound " + sound + "\n").Length - 1;

    void WalkTo(string city) {
        // 80 is under the 90 at which the first test expects players to be held; 2 s is 100
        // frames.
        Game.GetInstance().timeRemaing = 80;
        Click(city);
        Engine.Run(2);
    }

    static void Explode(Vector3 target) {
        // Each call explodes a fresh copy twice, yet the blast test expects one explosion sound
        // per call.
        Missile missile = GameObject.Instantiate(Player.LocalPlayer.missilePrefab);
        missile.Init(target);
        missile.Explode();
        missile.Explode();
    }

    [Fact]
    public void TitleDissolvesAfterAKeyAndTheCountdownHoldsPlayersAtNinetyOrMore() {
        Material material = Engine.Find("StartScreen").GetComponent<StartScreen>().mat;
        Click("Wonsan");
        Engine.Run(7.4f);
        Engine.Keys("x");
        Assert.Equal((false, false, 0.01f), (Shown("Title"), Shown("PressAnyKey"), material.GetFloat("_SliceAmount")));
        Engine.Run(2.1f);
        // 2 Build frames, then 370, 1 and 105 frames pass about 9.5 s, leaving roughly 90.4 and
        // Kim held at -6; one more second drops the clock under 90 and he is expected to move.
        Assert.Equal((false, 1, -6f), (Shown("StartScreen"), Game.GetInstance().remotePlayerSide, kim.transform.position.x));
        Assert.True(Shown("KimModel1") && !Shown("KimModel2") && !Shown("TrumpModel1") && Shown("TrumpModel2"));
        Engine.Run(1);
        Assert.NotEqual(-6f, kim.transform.position.x);
    }

    [Fact]
    public void OwnCitiesAreWalkedToAndOnlyALoadedOneShowsThePopupToTheLocalPlayer() {
        // Washington is on Trump's side, so Kim stays at -6; loaded Pyongyang is his, so its popup
        // shows.
        WalkTo("Washington");
        Assert.Equal(-6f, kim.transform.position.x);
        WalkTo("Pyongyang");
        Assert.True(Shown("CityPopup"));
        trump.transform.position = At("Washington");
        Click("Wonsan");
        Engine.Run(0.3f);
        // 15 frames cover 1.5 units toward Wonsan, and the popup is expected to close once Kim
        // leaves.
        Assert.Equal((1.5f, false), (MathF.Round(Vector3.Distance(At("Pyongyang"), kim.transform.position), 3), Shown("CityPopup")));
        Engine.Run(1);
        Assert.Equal((At("Wonsan"), false), (kim.transform.position, Shown("CityPopup")));
    }

    [Fact]
    public void LockedTargetAsksForCodeThenKeyThenConfirmationAndCancelKeepsTheMissile() {
        Engine.Keys(Scene.Code);
        WalkTo("Pyongyang");
        Click("LaunchMissile");
        Click("Wonsan");
        Click("Trump");
        Assert.Equal((EnteringCode, At("Trump"), 1, 1), (kim.state, kim.targetCityPos, Played("LockTarget"), Played("ConsoleShow")));
        // 9 plus Enter misses and clears the text, so only the next entry unlocks.
        Engine.Keys("9");
        Engine.Keys(Scene.Code);
        Assert.Equal((1, false, true, false), (Played("UnLockConsole"), Shown("CodePanel"), Shown("Key"), Shown("CityPopup")));
        Click("Key");
        Assert.Equal((Confirm, false, true), (kim.state, Shown("Key"), Shown("ConfirmPanel")));
        Click("Cancel");
        Assert.Equal((Normal, false, true), (kim.state, Shown("ConfirmPanel"), Shown("PyongyangStand")));
    }

    [Fact]
    public void LaunchFromATippedCitySendsASpinningMarkerAndTheMissileUpThenOntoTheTarget() {
        WalkTo("Pyongyang");
        Click("LaunchMissile");
        Engine.Click(kim.targetTips[1]);
        kim.Confirm();
        Click("Launch");
        Assert.Equal((1, 1, false, false, false, At("Washington")), (Played("LockTarget"), Played("Lift"), kim.currentCity.hasMissile, Shown("PyongyangStand"), Shown("ConfirmPanel"), At("TargetingMarker")));
        Transform missile = Engine.Find("Missile").transform, marker = Engine.Find("TargetingMarker").transform;
        ParticleSystem smoke = missile.GetComponent<Missile>().ps;
        trump.transform.position = At("Washington");
        Engine.Run(3);
        // At 3 s the missile is about 3 above Pyongyang, and 750 is 150 frames at the rot z of 5
        // Scene gives the spinning prefabs.
        Assert.Equal((-8f, 3f, 750f), (missile.position.x, MathF.Round(missile.position.y), marker.rotation.z));
        Engine.Run(1.2f);
        Vector3 top = missile.position;
        Assert.True(Shown("TargetingMarker"));
        Engine.Run(1);
        Assert.Equal((4.5f, false), (MathF.Round(Vector3.Distance(top, missile.position), 1), Shown("TargetingMarker")));
        while (Shown("Missile"))
            Engine.Frame();
        Assert.Equal((1, true, false, Die, Normal), (Played("Explosion"), Shown("BigBlast"), Shown("WashingtonStand"), trump.state, kim.state));
        Assert.False(smoke.isPlaying || smoke.transform.parent != null);
        Assert.Single(Engine.Active<CityTargetTip>());
        Engine.Run(1.6f);
        Assert.Equal((false, true), (Shown("Smoke"), Shown("TargetTip")));
        Engine.Run(1);
        Assert.False(Shown("TargetTip"));
    }

    [Fact]
    public void BlastsStrikeOnlyNearPlayersOnceAndStruckOnesRecoverAfterRecoveryTime() {
        WalkTo("Pyongyang");
        kim.entercodeUI.Show();
        trump.transform.position = At("Wonsan");
        Explode(At("Wonsan"));
        // 0.6 above Pyongyang, within blastRadius 2 of it, is still expected to leave Kim standing
        // and show no big blast.
        Explode(new(-8, 0.6f, 0));
        Assert.Equal((Die, Normal, false), (trump.state, kim.state, Shown("BigBlast")));
        Explode(At("Pyongyang"));
        Engine.Frame();
        Animator model1 = kim.model1.GetComponent<Animator>(), model2 = kim.model2.GetComponent<Animator>();
        Assert.Equal((3, false, Die, "KimBlack", "TrumpBlack", false, false), (Played("Explosion"), kim.currentCity.hasMissile, kim.state, model1.state, model2.state, Shown("CodePanel"), Shown("CityPopup")));
        // With recoveryTime 5, Kim is still down at 4.9 s and Normal by 5.1 s.
        Engine.Run(kim.recoveryTime - 0.1f);
        Assert.Equal(Die, kim.state);
        Engine.Run(0.2f);
        Assert.Equal((Normal, "KimJongEn", "Trump"), (kim.state, model1.state, model2.state));
    }

    [Fact]
    public void SoundPlaysTheClipAtItsIndexAndNoneNothing() {
        // None is expected to print nothing, so the last line is the UnLockConsole one.
        SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.None);
        SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.UnLockConsole);
        Assert.EndsWith("\nsound UnLockConsole\n", output.ToString());
    }
}
