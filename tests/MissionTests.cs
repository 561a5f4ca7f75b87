// Tests of the Levels mission controller, the older Level1..Level5 controllers and the mission target.
using System.Linq;
using CinemaDirector;
using UnityEngine;
using Xunit;
using static Scene;

/// <summary>
/// Levels is one controller whose behavior is chosen by levelState; the tests drive it both by
/// direct calls and by simulated keys, CapsLock to accept a target and Escape to pause.
/// </summary>
public class LevelsTests : EngineTest
{
    Levels level;
    Player player;
    ChangeToCar change;
    GameObject car;
    /// <summary>
    /// The index here matches level.Target.
    /// </summary>
    readonly Objectives[] targets = new Objectives[5];

    /// <summary>
    /// The level and the player must exist before the targets, since Target stores level.transform
    /// and player.transform on each one.
    /// </summary>
    void Build(Levels.LevelState state, bool pc = false)
    {
        var go = Obj("Levels", null, 0, 0, false);
        level = go.AddComponent<Levels>();
        level.levelState = state;
        player = Gangstar();
        player.isPCControllers = pc;
        // The player holds a reference back to the controller, which the hit test relies on to
        // reach GameOver.
        player.level = go.transform;
        car = Car("Car1New", 200, 200);
        change = CarSwitch(go.transform, player, car);
        level.player = player.transform;
        level.changeToCar = change.transform;
        level.car = car.transform;
        level.Target = new Transform[5];
        for (int i = 0; i < 5; i++) level.Target[i] = (targets[i] = Target(i, i == 0)).transform;
        // The Level1 and Level2 tests read these back from ObjectiveCompletedText: msg0 after
        // Level1 ends and msg1 after Level2's second target.
        level.objectMsgs = new[] { "msg0", "msg1" };
        level.ObjectiveString = "Go on";
        level.nextLevelName = "NEXT";
        level.fade = Obj("Fade", null, 0, 0, false);
        level.Laoding = Obj("Loading", null, 0, 0, false);
        level.PoliceThere = Obj("PoliceThere", null, 0, 0, false);
        // With two officers the Level2 test can destroy one and see the state stay put, then
        // destroy the second and see it advance.
        Obj("Officer1", level.PoliceThere.transform);
        Obj("Officer2", level.PoliceThere.transform);
        // Two PoliceDie(false) calls activate only Ref1; Ref2 comes on only with WaitForDiePolice
        // set and PoliceDie(true).
        level.policeRef = new[] { Obj("Ref1", null, 0, 0, false).transform, Obj("Ref2", null, 0, 0, false).transform };
        level.partner1 = With<Partner>("Partner1").gameObject;
        level.partner2 = With<Partner>("Partner2").gameObject;
        level.playerBriefcase = Obj("PlayerBriefcase", null, 0, 0, false);
        Fill(level);
        go.SetActive(true);
        Engine.Frame();
    }

    /// <summary>
    /// Each target gets a prompt as its first child, which is its ObjectiveUI, and a collider child
    /// of radius 6 that the player's ray or distance check has to reach.
    /// </summary>
    Objectives Target(int i, bool active)
    {
        // Target i sits at x = 30 * (i + 1), so Target0 is at 30 and Target4 at 150; its patrol
        // points lie 5 units on either side in z (25 and 15), and its found destination is at 80.
        float x = 30 * (i + 1);
        var go = Obj("Target" + i, null, x, 20, false);
        var prompt = Obj("Prompt", go.transform, x, 20);
        var col = With<SphereCollider>("Col", go.transform, x, 20);
        col.radius = 6;
        go.AddComponent<Animator>(); go.AddComponent<AudioSource>(); go.AddComponent<bl_MiniMapItem>().icon = Obj("Icon");
        go.AddComponent<CapsuleCollider>(); go.AddComponent<NavMeshAgent>();
        var o = go.AddComponent<Objectives>();
        o.Objective = active;
        o.levelObjectives = level.transform;
        o.player = player.transform;
        o.ObjectiveUI = prompt;
        o.col = col.transform;
        o.audioSource = go.transform;
        o.HashString = new[] { "Walk", "Idle" };
        o.HashIDs = new int[10];
        // The patrol test's waits of 1.6, 1.1, 1 and 3.5 seconds are spaced around these idle and
        // turn durations.
        o.IdleTime = 2;
        o.TurnTime = 1;
        o.directionSpeed = 90;
        o.PatrollingPoints = new[] { Obj("PatrolA", null, x, 25).transform, Obj("PatrolB", null, x, 15).transform };
        o.foundDestination = Obj("Found", null, x, 80).transform;
        o.Cutscene = With<Cutscene>("Cutscene");
        o.Cutscene2 = With<Cutscene>("Cutscene2");
        // Only Target0 starts active and flagged as the objective.
        go.SetActive(active);
        return o;
    }

    void Approach(int i, bool press = true)
    {
        // Standing 3 units short on x puts the player inside the 6-unit collider, for example at x
        // = 27 for Target0 at 30.
        player.transform.position = level.Target[i].position + new Vector3(-3, 0, 0);
        Engine.Frame();
        // The frame before the press lets the prompt appear; CapsLock then accepts the target.
        if (press) { Input.SetKeyDown(KeyCode.CapsLock); Engine.Frame(); }
    }

    void AssertCompletedAfter(float seconds)
    {
        // LevelClear is 0 before the wait and 1 after it, which shows completion is delayed until
        // the fade ends rather than done at once.
        Assert.Equal(0, PlayerPrefs.GetInt("LevelClear"));
        Engine.Play(seconds);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelClear"));
        Assert.Equal(1, PlayerPrefs.GetInt("NEXT"));
        Assert.Equal(1, PlayerPrefs.GetInt("adss_clear"));
        Assert.False(level.UI.activeSelf);
        Assert.True(Trigger(level.MissionComplete, "PauseFarword"));
        AssertFrozenAfterThreeSeconds();
    }

    [Fact]
    public void Level1WalksThreeTargetsByCapsLockToCompletionAndFreeze()
    {
        // The preset 1 shows that Build resets LevelClear to 0.
        PlayerPrefs.SetInt("LevelClear", 1);
        Build(Levels.LevelState.LEVEL1);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelClear"));
        Assert.True(Trigger(level.MessageObjectiveComplete, "Down"));
        for (int i = 0; i < 3; i++)
        {
            Engine.Play(1);
            Assert.True(PointsAt(level.Arrow, level.Target[i]));
            // The cast relies on the state values lining up with target indexes: at i = 0 the
            // state is EMPTY, then OBJECTIVE1 and OBJECTIVE2.
            Assert.Equal((Levels.LevelObjectivsState)i, level.levelObjectivsState);
            Approach(i, press: false);
            Assert.True(level.Target[i].GetChild(0).gameObject.activeSelf);
            // Resetting to 0 just before the final press means the later 1 can only come from
            // completion.
            if (i == 2) PlayerPrefs.SetInt("LevelClear", 0);
            Input.SetKeyDown(KeyCode.CapsLock);
            Engine.Frame();
            if (i < 2) Assert.Same(level.Target[i + 1], level.currentObjectiv);
        }
        Assert.Equal("msg0", level.ObjectiveCompletedText.text);
        Assert.True(targets[0].found);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelClear"));
        Assert.Equal(1, PlayerPrefs.GetInt("NEXT"));
        Assert.False(level.UI.activeSelf);
        Assert.False(player.GetComponent<MouseLook>().enabled);
        AssertFrozenAfterThreeSeconds();
        // After completion the timer stops, so its text is unchanged a second later.
        string shown = level.txtTimer.text;
        Engine.Play(1);
        Assert.Equal(shown, level.txtTimer.text);
    }

    [Fact]
    public void TimerShowsFlooredMinutesAndSecondsAndTheBannerRisesAfterFiveSeconds()
    {
        Build(Levels.LevelState.LEVEL1);
        level.timer = 59.5f;
        Engine.Frame(0.08f);
        Assert.Equal("00:59", level.txtTimer.text);
        // 3725 s is 62 whole minutes (3720 s) plus 5 s, so minutes are not capped at 59 and
        // seconds are padded to "05".
        level.timer = 3725;
        Engine.Frame();
        Assert.Equal("62:05", level.txtTimer.text);
        // The banner's rise is triggered only after five seconds of play.
        Assert.False(Trigger(level.MessageObjectiveComplete, "Up"));
        Engine.Play(5);
        Assert.True(Trigger(level.MessageObjectiveComplete, "Up"));
    }

    [Fact]
    public void Level2GunCutscenePoliceClearedThenFadeCompletes()
    {
        Build(Levels.LevelState.LEVEL2);
        level.Objectives();
        // The first call arms the player with the gun and moves on to Target[1].
        Assert.True(player.gun.activeSelf);
        Assert.False(level.Target[0].gameObject.activeSelf);
        Assert.True(targets[1].Objective);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[1]));
        level.Objectives();
        // Reaching the second target plays its cutscene, hides it and shows msg1.
        Assert.True(targets[1].Cutscene.isPlaying);
        Assert.False(level.Target[1].gameObject.activeSelf);
        Assert.Equal("msg1", level.ObjectiveCompletedText.text);
        Engine.Play(1);
        Assert.True(PointsAt(level.Arrow, level.Target[2]));
        Assert.Equal(Levels.LevelObjectivsState.OBJECTIVE2, level.levelObjectivsState);
        // The partner is set robbing and hidden so the test can see both reset when OBJECTIVE3
        // begins.
        level.partner1.GetComponent<Partner>().rob = true;
        level.partner1.SetActive(false);
        Object.Destroy(level.PoliceThere.transform.GetChild(0).gameObject);
        Engine.Play(1);
        // With one officer still alive the state stays at OBJECTIVE2.
        Assert.Equal(Levels.LevelObjectivsState.OBJECTIVE2, level.levelObjectivsState);
        Object.Destroy(level.PoliceThere.transform.GetChild(0).gameObject);
        Engine.Frame();
        // Destroy is deferred to the end of the frame, so two frames pass before the state is
        // checked.
        Engine.Frame();
        Assert.Equal(Levels.LevelObjectivsState.OBJECTIVE3, level.levelObjectivsState);
        Assert.True(level.partner1.activeSelf);
        Assert.False(level.partner1.GetComponent<Partner>().rob);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[3]));
        level.Objectives();
        // The last target shows the fade first; completion follows about 2 seconds later.
        Assert.True(level.fade.activeSelf);
        AssertCompletedAfter(2.01f);
    }

    [Fact]
    public void Level3BagHandOverAndReturn()
    {
        Build(Levels.LevelState.LEVEL3);
        Approach(0);
        Assert.False(level.objective1Briefcase.activeSelf);
        Assert.True(level.playerBriefcase.activeSelf);
        // After the handover the target comes back with its prompt hidden, and the arrow moves on
        // to Target[1].
        Engine.Play(5.1f);
        Assert.True(level.Target[0].gameObject.activeSelf);
        Assert.False(targets[0].ObjectiveUI.activeSelf);
        Assert.True(PointsAt(level.Arrow, level.Target[1]));
        level.Objectives();
        Assert.True(level.objective2Briefcase.activeSelf);
        Assert.False(level.playerBriefcase.activeSelf);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[2]));
        level.Objectives();
        AssertCompletedAfter(2.01f);
    }

    [Fact]
    public void Level4TwoCutscenesOnTheSecondTargetThenTheFourth()
    {
        Build(Levels.LevelState.LEVEL4);
        level.Objectives();
        Assert.True(player.gun.activeSelf);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[1]));
        // Target[1] needs two calls, the first playing Cutscene and the second Cutscene2, after
        // which the chain skips to Target[3].
        level.Objectives();
        Assert.True(targets[1].Cutscene.isPlaying);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[1]));
        level.Objectives();
        Assert.True(targets[1].Cutscene2.isPlaying);
        Assert.False(level.Target[1].gameObject.activeSelf);
        Assert.True(targets[3].Objective);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[3]));
        level.TurnToCar();
        // TurnToCar retargets the current target to the car, and the car arrow then points at it.
        Assert.Same(car.transform, targets[3].player);
        Engine.Frame();
        Assert.True(PointsAt(level.CarArrow, level.Target[3]));
        level.Objectives();
        AssertCompletedAfter(2.01f);
    }

    [Fact]
    public void Level5CompletesOncePoliceAreCleared()
    {
        Build(Levels.LevelState.LEVEL5);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[0]));
        // Level5 starts in EMPTY with the arrow on Target0, and only clearing the police moves it
        // on.
        Assert.Equal(Levels.LevelObjectivsState.EMPTY, level.levelObjectivsState);
        for (int i = 0; i < 2; i++) Object.Destroy(level.PoliceThere.transform.GetChild(i).gameObject);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(Levels.LevelObjectivsState.OBJECTIVE1, level.levelObjectivsState);
        Assert.True(level.fade.activeSelf);
        AssertCompletedAfter(2.01f);
    }

    [Fact]
    public void EscapePausesAndResumesWithFlagsOnTheFirstPauseOnly()
    {
        Build(Levels.LevelState.LEVEL1, pc: true);
        // Resume lasts DisableTime seconds; the checks at 1 s and after 2 more seconds bracket it.
        level.DisableTime = 2;
        var orbit = level.mainAudioSourcePlayer.GetComponent<MouseOrbitImproved>();
        orbit.slide.value = 0.7f;
        Input.SetKeyDown(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(0, Time.timeScale);
        Assert.True(level.isPause && player.isPause);
        Assert.False(level.UI.activeSelf || level.RCCCanvas.activeSelf);
        Assert.False(player.GetComponent<MouseLook>().enabled);
        Assert.True(Trigger(level.pauseMenu, "PauseFarword"));
        // Passes only when the two flags sum to 2.
        Assert.Equal(1, PlayerPrefs.GetInt("Pause") + PlayerPrefs.GetInt("adss_pause") - 1);
        // Pausing copies the slider value into the orbit camera's sensitivity.
        Assert.Equal(0.7f, orbit.sensitivity);
        Engine.Play(1);
        Input.SetKeyDown(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(level.isPause || player.isPause);
        Assert.True(level.UI.activeSelf && player.GetComponent<MouseLook>().enabled);
        Engine.Play(2);
        Assert.Equal(1, Time.timeScale);
        // Once the resume period ends, the car canvas stays hidden and the menu plays its back
        // animation.
        Assert.False(level.RCCCanvas.activeSelf);
        Assert.True(Trigger(level.pauseMenu, "PauseBack"));
        // With the prefs cleared, a second pause leaves the flag at 0, so the flags are raised on
        // the first pause only.
        PlayerPrefs.DeleteAll();
        level.Pause();
        Assert.Equal(0, PlayerPrefs.GetInt("Pause"));
    }

    [Fact]
    public void MissionfailedShowsThePanelEveryTimeButRaisesTheFlagsOnce()
    {
        Build(Levels.LevelState.LEVEL1);
        level.Missionfailed();
        Assert.True(Trigger(level.MissionFailed, "PauseFarword"));
        Assert.False(level.UI.activeSelf);
        Assert.False(level.mainAudioSourcePlayer.GetComponent<AudioListener>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("GameOver"));
        Assert.Equal(1, PlayerPrefs.GetInt("adss_gameover"));
        PlayerPrefs.DeleteAll();
        // A repeated failure and a GameOver call after clearing leave GameOver at 0, so the flags
        // are raised once per level.
        level.Missionfailed();
        level.GameOver();
        Assert.Equal(0, PlayerPrefs.GetInt("GameOver"));
        AssertFrozenAfterThreeSeconds();
    }

    [Fact]
    public void PlayerKilledByHitsEndsTheLevelThroughGameOver()
    {
        Build(Levels.LevelState.LEVEL1);
        // Nine hits leave the player alive; the tenth kills him, which routes through GameOver and
        // opens the failure panel.
        for (int i = 0; i < 9; i++) player.GetHit();
        Assert.False(player.playerDie);
        Assert.Equal(0, PlayerPrefs.GetInt("GameOver"));
        player.GetHit();
        Assert.True(player.playerDie);
        Assert.Equal(1, PlayerPrefs.GetInt("GameOver"));
        Assert.True(Trigger(level.MissionFailed, "PauseFarword"));
    }

    [Fact]
    public void DrowningAndTheFailedCoroutineRaiseTheFlagsEveryTime()
    {
        Build(Levels.LevelState.LEVEL1);
        level.MissionfailedOfWatar();
        Assert.True(player.playerDie);
        PlayerPrefs.DeleteAll();
        // Unlike Missionfailed, drowning raises GameOver again after the prefs are cleared.
        level.MissionfailedOfWatar();
        Assert.Equal(1, PlayerPrefs.GetInt("GameOver"));
        PlayerPrefs.DeleteAll();
        level.StartCoroutine(level.MissiionFailed2());
        Assert.True(Trigger(level.MissionFailed, "PauseFarword"));
        // The coroutine shows the panel at once but raises the flags only after a frame: GameOver
        // is still 0 here and adss_gameover is 1 after the next frame.
        Assert.Equal(0, PlayerPrefs.GetInt("GameOver"));
        Engine.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("adss_gameover"));
        AssertFrozenAfterThreeSeconds();
    }

    [Fact]
    public void HelpersTurnToCarGetInCarPoliceAndNextLevel()
    {
        Build(Levels.LevelState.LEVEL1);
        // TurnToCar toggles each time, switching both isInCar and whom the current target follows.
        level.TurnToCar();
        Assert.Same(car.transform, targets[0].player);
        Assert.True(level.isInCar);
        level.TurnToCar();
        Assert.Same(player.transform, targets[0].player);
        // Getting in by PC controls hides the player, shows the car UI and camera rig, and sets
        // the car to manual.
        level.PcControllerGetInCar();
        Assert.False(player.gameObject.activeSelf);
        Assert.True(change.uiCar.activeSelf && change.CarCameraRig.activeSelf && !change.isCar);
        Assert.Equal(AddRemoveCarAI.carState.MANUAL, car.GetComponent<AddRemoveCarAI>().carstate);
        Assert.True(level.isInCar);

        level.PoliceDie(false);
        level.PoliceDie(false);
        Assert.True(level.policeRef[0].gameObject.activeSelf);
        Assert.False(level.policeRef[1].gameObject.activeSelf);
        level.WaitForDiePolice = true;
        level.PoliceDie(true);
        Assert.True(level.policeRef[1].gameObject.activeSelf);

        level.EnablePolice();
        Assert.True(level.PoliceThere.activeSelf);
        level.PoliceThere.SetActive(false);
        // A second EnablePolice after the police were hidden does not bring them back.
        level.EnablePolice();
        Assert.False(level.PoliceThere.activeSelf);

        level.nextLevel();
        Assert.True(level.Laoding.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("NEXT"));
        Assert.Equal("NEXT", Application.loadedLevelName);
    }

    [Fact]
    public void CctvSequenceStartedByTheCutsceneEventLeavesFirstPersonAndBringsThePolice()
    {
        Build(Levels.LevelState.LEVEL2, pc: true);
        // Two seconds of CCTV before the police action starts.
        level.cctvBreakTime = 2;
        var cam = level.mainAudioSourcePlayer.gameObject.AddComponent<MainCamera>();
        cam.thirdPersonView = Obj("ThirdPerson", null, 0, -4).transform;
        cam.firstPersonView = Obj("FirstPerson", null, 0, 1).transform;
        player.SwitchToFirstPerson();
        cam.SwitchToFirstPerson();
        Assert.Equal(1, cam.transform.position.z);
        // Sent the same way a cutscene event would be; the handler leaves first person, moves the
        // camera back to the third-person point at z = -4 and faces the player to 180 degrees.
        level.gameObject.SendMessage("CcTvTime");
        Assert.False(player.FpsEnable || cam.isFirstPerson || level.UI.activeSelf || level.partner1.activeSelf);
        Assert.Equal(-4, cam.transform.position.z);
        Assert.True(player.isCutScene);
        Assert.Equal(180, player.transform.eulerAngles.y, 2);
        Assert.False(player.GetComponent<MouseLook>().enabled);
        // CCTV is hidden by hand so the test can see the sequence turn it back on after about a
        // second.
        level.CCTV.SetActive(false);
        Engine.Play(1.05f);
        Assert.True(level.CCTV.activeSelf && level.policeCuteScene.activeSelf);
        Engine.Play(2);
        Assert.False(level.CCTV.activeSelf);
        Assert.True(level.policeAction.GetComponent<Animator>().GetBool("PoliceAcion"));
        Engine.Play(3);
        Assert.True(level.UI.activeSelf && level.PoliceThere.activeSelf && player.GetComponent<MouseLook>().enabled);
        Assert.False(level.policeActionCamera.activeSelf || player.isCutScene);
    }

    [Fact]
    public void TargetPromptByRayPlaysTheSoundOncePerApproachAndCapsLockAdvances()
    {
        Build(Levels.LevelState.LEVEL1);
        Approach(0, press: false);
        Assert.True(targets[0].ObjectiveUI.activeSelf);
        Assert.True(targets[0].waitObjectiveSound);
        // Walking away hides the prompt and clears the sound flag, so the sound can play again on
        // the next approach.
        player.transform.position = new Vector3(-50, 0, 0);
        Engine.Frame();
        Assert.False(targets[0].ObjectiveUI.activeSelf);
        Assert.False(targets[0].waitObjectiveSound);
        Input.SetKeyDown(KeyCode.CapsLock);
        Engine.Frame();
        // CapsLock does nothing while no prompt is shown.
        Assert.Equal(Levels.LevelObjectivsState.EMPTY, level.levelObjectivsState);
        // The wall at x = 28.5 sits between the player at 27 and Target0 at 30, blocking the ray,
        // so the prompt stays hidden and the press is ignored.
        var wall = With<BoxCollider>("Wall", null, 28.5f, 20);
        wall.size = new Vector3(0.5f, 5, 5);
        Approach(0);
        Assert.False(targets[0].ObjectiveUI.activeSelf);
        Assert.Equal(Levels.LevelObjectivsState.EMPTY, level.levelObjectivsState);
        Object.Destroy(wall.gameObject);
        // One frame lets the destroyed wall leave the scene before the approach is retried.
        Engine.Frame();
        Approach(0);
        Assert.Equal(Levels.LevelObjectivsState.OBJECTIVE1, level.levelObjectivsState);
        Assert.False(targets[0].Objective);
    }

    [Fact]
    public void TargetPromptByRayToTheCarUnlessOnlyForTheGangster()
    {
        Build(Levels.LevelState.LEVEL1);
        // The car's collider is enabled and placed 3 units short of the target, so the ray can
        // start from the car once the target follows it.
        car.GetComponent<BoxCollider>().enabled = true;
        car.GetComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        car.transform.position = level.Target[0].position + new Vector3(-3, 1, 0);
        targets[0].player = car.transform;
        // Only-for-the-gangster suppresses the prompt while the target follows the car; clearing
        // the flag shows it.
        targets[0].isOnlyGangstarObjective = true;
        Engine.Frame();
        Assert.False(targets[0].ObjectiveUI.activeSelf);
        Assert.False(targets[0].waitObjectiveSound);
        targets[0].isOnlyGangstarObjective = false;
        Engine.Frame();
        Assert.True(targets[0].ObjectiveUI.activeSelf);
        Input.SetKeyDown(KeyCode.CapsLock);
        Engine.Frame();
        Assert.Equal(Levels.LevelObjectivsState.OBJECTIVE1, level.levelObjectivsState);
    }

    [Fact]
    public void TargetPromptInDistanceModeAsksForTheGangsterWhenOnlyForHim()
    {
        Build(Levels.LevelState.LEVEL1);
        var o = targets[0];
        o.isDitance = true;
        // In distance mode the prompt shows within 5 units: the car at 4 units is refused because
        // of the gangster-only flag, the player at 6 is too far, and the player at 4 is accepted.
        o.distance = 5;
        o.isOnlyGangstarObjective = true;
        o.player = car.transform;
        car.transform.position = o.transform.position + new Vector3(0, 0, 4);
        Engine.Frame();
        Assert.False(o.ObjectiveUI.activeSelf);
        o.player = player.transform;
        player.transform.position = o.transform.position + new Vector3(0, 0, 6);
        Engine.Frame();
        Assert.False(o.ObjectiveUI.activeSelf);
        player.transform.position = o.transform.position + new Vector3(0, 0, 4);
        Engine.Frame();
        Assert.True(o.ObjectiveUI.activeSelf && o.waitObjectiveSound);
        Input.SetKeyDown(KeyCode.CapsLock);
        Engine.Frame();
        Assert.Equal(Levels.LevelObjectivsState.OBJECTIVE1, level.levelObjectivsState);
    }

    [Fact]
    public void TargetPatrolsIdlesTurnsAndChangesPoint()
    {
        Build(Levels.LevelState.LEVEL1);
        var o = targets[0];
        // By 1.6 s the target has reached PatrolA at z = 25 and idles; it turns by 2.7 s, resumes
        // patrolling toward index 1 by 3.7 s, and reaches PatrolB at z = 15 after 3.5 s more.
        Engine.Play(1.6f);
        Assert.Equal(Objectives.PeopleState.IDLE, o.peopleState);
        Assert.Equal(25, o.transform.position.z, 2);
        Assert.True(o.GetComponent<Animator>().GetBool("Idle"));
        Engine.Play(1.1f);
        Assert.True(o.Turn);
        Engine.Play(1);
        Assert.Equal(Objectives.PeopleState.PATROLLING, o.peopleState);
        Assert.Equal(1, o.index);
        Engine.Play(3.5f);
        Assert.Equal(15, o.transform.position.z, 2);
    }

    [Fact]
    public void FoundTargetRunsToItsDestinationAndIsDestroyedTenSecondsLater()
    {
        Build(Levels.LevelState.LEVEL1);
        var o = targets[0];
        Engine.Play(1.6f);
        // A found target switches to ACTION and heads for foundDestination at z = 80.
        o.setFoundDestination();
        Assert.Equal(Objectives.PeopleState.ACTION, o.peopleState);
        Engine.Play(9.9f);
        // UnityEngine.Object converts to false once destroyed, so this shows the target still
        // exists at 9.9 s and is gone by 10.1 s.
        Assert.True(o.gameObject);
        Assert.True(o.transform.position.z > 50);
        Engine.Play(0.2f);
        Assert.False(o.gameObject);
        // The destroyed entry counts as false, leaving four live targets.
        Assert.Equal(4, level.Target.Count(t => t));
    }

    [Fact]
    public void ObjectiveAnimationRunsTheTargetAfterEightSeconds()
    {
        Build(Levels.LevelState.LEVEL1);
        var o = targets[0];
        o.StartCoroutine(o.ObjectiveAnimation());
        // The run animation starts between 7.9 and 8.1 seconds into the coroutine.
        Engine.Play(7.9f);
        Assert.False(o.GetComponent<Animator>().GetBool("PeopleRun2"));
        Engine.Play(0.2f);
        Assert.True(o.GetComponent<Animator>().GetBool("PeopleRun2"));
        Assert.Equal(Objectives.PeopleState.ACTION, o.peopleState);
    }
}
