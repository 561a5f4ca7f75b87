// Tests of the older per-level controllers Level1..Level5 with People targets.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

/// <summary>
/// Each test builds one level controller with Build, which also creates the player, the car and
/// five targets and keeps them in these fields so assertions can compare against the exact objects
/// the level received.
/// </summary>
public class LevelScriptTests : EngineTest
{
    Player player;
    GameObject car;
    /// <summary>
    /// The index here matches the level's Target array, because Build assigns Target from this same
    /// array in order.
    /// </summary>
    People[] targets;

    /// <summary>
    /// Generic so that the Theory can run the same setup for Level1 through Level5 through
    /// reflection; fields are assigned by name, not through typed members.
    /// </summary>
    T Build<T>() where T : MonoBehaviour, new()
    {
        // The level object is activated only at the end of Build, so its startup code runs after
        // every field below is populated.
        var go = Obj(typeof(T).Name, null, 0, 0, false);
        var level = go.AddComponent<T>();
        player = Gangstar();
        car = Car("Car1New", 200, 200);
        // Positions step by 30 per index (30, 60, 90, 120, 150), and only Target0 gets true as the
        // last argument.
        targets = Enumerable.Range(0, 5).Select(i => Person("Target" + i, player.transform, 30 * (i + 1), 20, i == 0)).ToArray();
        // GetField without binding flags finds only public instance fields, and the
        // null-conditional skips a name the level type does not declare, so one list of names
        // serves all five classes.
        void Set(string field, object value) => typeof(T).GetField(field)?.SetValue(level, value);
        Set("player", player.transform);
        Set("car", car.transform);
        Set("Target", targets.Select(t => t.transform).ToArray());
        var change = CarSwitch(go.transform, player, car);
        // Both spellings are tried; only a field the level actually declares receives the switch
        // transform.
        Set("ChangeToCar", change.transform);
        Set("changeToCar", change.transform);
        Set("nextLevelName", "NEXT");
        Set("ObjectiveString", "Go on");
        // The Level2 and Level5 tests wait 2.05 seconds for the CCTV step to end, just past this
        // value.
        Set("cctvBreakTime", 2f);
        var police = Obj("PoliceAreadyThere", null, 0, 0, false);
        Obj("Officer1", police.transform);
        Obj("Officer2", police.transform);
        // The two officer children are what the tests destroy to signal that the police are
        // cleared.
        Set("PoliceAreadyThere", police);
        // Two prefabs let the PoliceDie test check that two calls activate the first entry and
        // leave the second inactive.
        Set("policePrefebs", new[] { Obj("Prefab1", null, 0, 0, false).transform, Obj("Prefab2", null, 0, 0, false).transform });
        // The same Partner objects go to both the level and the car switch, so a state change made
        // through either reference is seen by both.
        Set("partner1", change.partner1 = With<Partner>("Partner1").gameObject);
        Set("partner2", change.partner2 = With<Partner>("Partner2").gameObject);
        // Each name becomes a GameObject field, so the level's show and hide steps on it can be
        // checked through activeSelf.
        foreach (var name in new[] { "cutScene", "CutSceneObject", "CCTV", "policeActionCamera", "NeerToCar", "plaerBriefcase" })
            Set(name, Obj(name, null, 0, 0, false));
        Fill(level);
        go.SetActive(true);
        // One frame runs before returning, so the level's first update has already happened when a
        // test starts.
        Engine.Frame();
        return level;
    }

    [Fact]
    public void Level1ThreeTargetsOnFootThenTheCarTargetThenCompletion()
    {
        var level = Build<Level1>();
        // Starting at OBJECTIVE1 makes the next frame point the arrow at Target[0].
        level.levelObjectivs = Level1.LevelObjectivs.OBJECTIVE1;
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[0]));
        // Each call marks the current target found, turns off its map marker and activates the
        // next target with its own sprite on the button.
        level.Objectives();
        Assert.True(targets[1].gameObject.activeSelf && targets[1].Objective);
        Assert.True(targets[1].GetComponent<MapMarker>().enabled);
        Assert.False(targets[0].GetComponent<MapMarker>().enabled);
        Assert.True(targets[0].found);
        Assert.Same(targets[1].sprite, targets[1].btn.GetComponent<Image>().sprite);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[1]));
        level.Objectives();
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[2]));
        // The third call moves the player into the car: teleports are hidden, the player is
        // deactivated, and the minimap and the next target follow the car.
        level.Objectives();
        Assert.True(level.TP.All(tp => !tp.activeSelf));
        Assert.False(player.gameObject.activeSelf);
        Assert.True(level.isInCar);
        Assert.Same(car.transform, level.miniMap.GetComponent<MapCanvasController>().playerTransform);
        Assert.Same(car.transform, targets[3].player);
        Engine.Frame();
        Assert.True(PointsAt(level.CarArrow, level.Target[3]));
        // Completion takes two more calls: the first leaves LevelClear at 0, and the second sets
        // both LevelClear and the key named by nextLevelName to 1.
        level.Objectives();
        Assert.Equal(0, PlayerPrefs.GetInt("LevelClear"));
        level.Objectives();
        Assert.Equal(1, PlayerPrefs.GetInt("LevelClear"));
        Assert.Equal(1, PlayerPrefs.GetInt("NEXT"));
        Assert.True(Trigger(level.MissionComplete, "PauseFarword"));
        AssertFrozenAfterThreeSeconds();
    }

    [Theory]
    [InlineData(typeof(Level1))]
    [InlineData(typeof(Level2))]
    [InlineData(typeof(Level3))]
    [InlineData(typeof(Level4))]
    [InlineData(typeof(Level5))]
    public void TimerFloorsTheSeconds(System.Type type)
    {
        // Build is private, so the lookup needs NonPublic | Instance, and MakeGenericMethod
        // supplies the level type for T.
        var level = (MonoBehaviour)GetType().GetMethod(nameof(Build), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .MakeGenericMethod(type).Invoke(this, null);
        // Whether the 0.08 s frame adds to or subtracts from 59.5, the value stays between 59 and
        // 60, so floored seconds read 59, while rounding 59.58 would show 60.
        type.GetField("timer").SetValue(level, 59.5f);
        Engine.Frame(0.08f);
        Assert.Equal("00:59", ((Text)type.GetField("txtTimer").GetValue(level)).text);
    }

    [Fact]
    public void Level2RobberyCctvPoliceClearedThenCompletion()
    {
        var level = Build<Level2>();
        // The first call keeps the state at OBJECTIVE1 but hides the traffic and partner and
        // starts the police cutscene.
        level.Objectives();
        Assert.Equal(Level2.LevelObjectivs.OBJECTIVE1, level.levelObjectivs);
        Assert.False(targets[0].gameObject.activeSelf);
        Assert.True(targets[1].Objective);
        Assert.False(level.Traffic.activeSelf || level.partner1.activeSelf);
        Assert.True(level.police.activeSelf && level.cutScene.activeSelf);
        Assert.False(level.NeerToCar.activeSelf);
        // After about a second the partner is robbing and the CCTV view replaces the UI; after
        // cctvBreakTime more the state reaches OBJECTIVE2.
        Engine.Play(1.01f);
        Assert.True(level.partner1.GetComponent<Partner>().rob);
        Assert.True(level.CCTV.activeSelf);
        Assert.False(level.UI.activeSelf);
        Engine.Play(2.05f);
        Assert.Equal(Level2.LevelObjectivs.OBJECTIVE2, level.levelObjectivs);
        Assert.False(level.CCTV.activeSelf);
        Assert.True(level.policeActionCamera.activeSelf);
        Assert.True(level.policeAction.GetComponent<Animator>().GetBool("PoliceAcion"));
        Engine.Play(3);
        Assert.True(level.UI.activeSelf && level.PoliceAreadyThere.activeSelf);
        Assert.False(level.policeActionCamera.activeSelf);
        Assert.True(PointsAt(level.Arrow, level.Target[2]));
        // Object.Destroy takes effect at the end of the frame, so two frames pass: one finishes
        // the removal and one lets the level see no officers left.
        for (int i = 0; i < 2; i++) Object.Destroy(level.PoliceAreadyThere.transform.GetChild(i).gameObject);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(Level2.LevelObjectivs.OBJECTIVE3, level.levelObjectivs);
        Assert.True(level.partner1.activeSelf && level.NeerToCar.activeSelf);
        Assert.False(level.partner1.GetComponent<Partner>().rob || level.policeSiren.activeSelf);
        Assert.True(targets[2].Objective);
        Assert.Same(level.UIobjective.gameObject, targets[2].ObjectiveUI);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[3]));
        level.Objectives();
        Assert.Equal(1, PlayerPrefs.GetInt("NEXT"));
        AssertFrozenAfterThreeSeconds();
    }

    [Fact]
    public void Level2AsLevelFiveCompletesWhenThePoliceAreClearedAndTheNextTargetFollowsTheCar()
    {
        var level = Build<Level2>();
        // With both flags set, one call at OBJECTIVE2 completes the level, and the next target
        // uses the car's objective prompt and follows the car.
        level.isLevelFive = level.isInCar = true;
        level.levelObjectivs = Level2.LevelObjectivs.OBJECTIVE2;
        level.Objectives();
        Assert.Equal(1, PlayerPrefs.GetInt("LevelClear"));
        Assert.Same(level.RCCobjective.gameObject, targets[2].ObjectiveUI);
        Assert.Same(car.transform, targets[2].player);
    }

    [Fact]
    public void Level3BagDeliveryAndHome()
    {
        var level = Build<Level3>();
        // Each call swaps which briefcase is shown: the player carries it after the first call and
        // hands it over on the second.
        level.Objectives();
        Assert.Equal("Go Destination and give this bag to other person", level.txtObjective.text);
        Assert.False(level.objectiveBriefcase.activeSelf);
        Assert.True(level.plaerBriefcase.activeSelf);
        Assert.True(targets[0].gameObject.activeSelf && targets[1].Objective);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[1]));
        level.Objectives();
        Assert.Equal("come back home", level.txtObjective.text);
        Assert.True(level.objective2Briefcase.activeSelf);
        Assert.False(level.plaerBriefcase.activeSelf);
        Engine.Frame();
        Assert.True(PointsAt(level.Arrow, level.Target[2]));
        level.Objectives();
        Assert.Equal(1, PlayerPrefs.GetInt("NEXT"));
        // Unlike Level1, completing Level3 sets only the next level's key and leaves LevelClear at
        // 0.
        Assert.Equal(0, PlayerPrefs.GetInt("LevelClear"));
        AssertFrozenAfterThreeSeconds();
    }

    [Fact]
    public void Level4PursuitEndsAfterASecondAndTheChainTurnsToTheCar()
    {
        var level = Build<Level4>();
        // The pursuit starts active and is switched off after about one second.
        Assert.True(level.policePursue.activeSelf);
        Engine.Play(1.05f);
        Assert.False(level.policePursue.activeSelf);
        level.Objectives();
        Assert.False(targets[0].gameObject.activeSelf);
        Assert.True(targets[1].Objective && level.isInCar && level.CutSceneObject.activeSelf);
        Assert.Same(car.transform, targets[1].player);
        Engine.Frame();
        Assert.True(PointsAt(level.CarArrow, level.Target[1]));
        level.Objectives();
        Assert.Equal(1, PlayerPrefs.GetInt("NEXT"));
        // TurnToCar after completion toggles back to foot and retargets the remaining target to
        // the player.
        level.TurnToCar();
        Assert.False(level.isInCar);
        Assert.Same(player.transform, targets[1].player);
    }

    [Fact]
    public void Level4FailuresShowThePanelAndFreeze()
    {
        var level = Build<Level4>();
        level.Missionfailed();
        Assert.True(Trigger(level.MissionFailed, "PauseFarword"));
        Assert.False(level.mainAudioSourceCar.GetComponent<AudioListener>().enabled);
        AssertFrozenAfterThreeSeconds();
        // The freeze leaves timeScale at 0, so it is reset before the coroutine path is checked on
        // its own.
        Time.timeScale = 1;
        level.StartCoroutine(level.MissiionFailed2());
        // The coroutine hides the UI, the car UI and the arrow on its first step, before any frame
        // passes.
        Assert.False(level.UI.activeSelf || level.carUI.activeSelf || level.arrow.activeSelf);
        Engine.Frame();
        AssertFrozenAfterThreeSeconds();
    }

    [Fact]
    public void Level5RobberyCctvPoliceClearedBackToTheCar()
    {
        var level = Build<Level5>();
        level.Objectives();
        Assert.Equal("Kill all police and to save your partners", level.txtObjective.text);
        Assert.True(targets[1].Objective && level.police.activeSelf);
        Assert.False(level.NearToCar.activeSelf || level.carPoints.activeSelf || level.Traffic.activeSelf);
        // The first call moves partner1 to x = 5 and deactivates the player.
        Assert.Equal(5, level.partner1.transform.position.x);
        Assert.False(player.gameObject.activeSelf);
        Engine.Play(1.01f);
        Assert.True(level.partner2.GetComponent<Partner>().rob && level.CCTV.activeSelf);
        Engine.Play(2.05f);
        Assert.Equal(Level5.LevelObjectivs.OBJECTIVE2, level.levelObjectivs);
        Assert.True(level.policeAction.GetComponent<Animator>().GetBool("PoliceAcion"));
        Engine.Play(3);
        Assert.True(level.PoliceAreadyThere.activeSelf && level.UI.activeSelf);
        for (int i = 0; i < 2; i++) Object.Destroy(level.PoliceAreadyThere.transform.GetChild(i).gameObject);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(Level5.LevelObjectivs.OBJECTIVE3, level.levelObjectivs);
        Assert.Equal("sit in your car and go back to your destination", level.txtObjective.text);
        Assert.True(level.NearToCar.activeSelf && level.carPoints.activeSelf && targets[2].Objective);
        Assert.False(level.partner1.GetComponent<Partner>().rob);
        level.Objectives();
        // Two calls after OBJECTIVE3 are needed before the completion panel opens.
        level.Objectives();
        Assert.True(Trigger(level.missionComplete, "PauseFarword"));
        AssertFrozenAfterThreeSeconds();
    }

    [Fact]
    public void Level5FailurePanelTurnToCarBothWaysAndOneSpawnPerPoliceDeath()
    {
        var level = Build<Level5>();
        level.Missionfailed();
        Assert.True(Trigger(level.missionFailed, "PauseFarword"));
        // Only the failure panel is triggered; the objective banner is left alone.
        Assert.False(Trigger(level.messageObjectiveComplete, "PauseFarword"));
        level.TurnToCar();
        Assert.True(level.isInCar);
        Assert.Same(car.transform, level.miniMap.GetComponent<MapCanvasController>().playerTransform);
        level.TurnToCar();
        Assert.False(level.isInCar);
        Assert.Same(player.transform, level.miniMap.GetComponent<MapCanvasController>().playerTransform);
        // Two deaths activate only the first prefab, so the second stays inactive.
        level.PoliceDie(false);
        level.PoliceDie(false);
        Assert.True(level.policePrefebs[0].gameObject.activeSelf);
        Assert.False(level.policePrefebs[1].gameObject.activeSelf);
    }

    [Fact]
    public void NextLevelLoadsTheNamedScene()
    {
        var level = Build<Level3>();
        // The scene loaded is the one named by nextLevelName.
        level.nextLevel();
        Assert.Equal("NEXT", Application.loadedLevelName);
    }
}
