// Tests of ChangeToCar, AddRemoveCarAI, CutScene1, CutScene2, Block, CheckCarSide, PeopleActive, OnInvisible.
using System.Linq;
using CinemaDirector;
using UnityEngine;
using Xunit;
using static Scene;

public class ChangeToCarTests : EngineTest
{
    Player player;
    GameObject car;
    ChangeToCar change;
    Levels levels;
    Objectives objective;

    /// <summary>An action round; the level's controllers sit on an inactive object, as ChangeToCar only reads them.</summary>
    void Build(string carName = "Car1", bool night = false, bool active = true)
    {
        player = Gangstar();
        // The level object stays inactive, so its Levels and Level3 are never woken and only hold
        // state for ChangeToCar to read.
        var level = Obj("Level", null, 0, 0, false);
        levels = level.AddComponent<Levels>();
        level.AddComponent<Level3>();
        objective = With<Objectives>("Target");
        objective.gameObject.SetActive(false);
        levels.currentObjectiv = objective.transform;
        car = Car(carName, 10, 0);
        // The chosen car goes in slot 1 between three traffic cars, which matches carIndex 1
        // below, and the left marker is then moved under it.
        change = CarSwitch(level.transform, player, Car("Traffic0", 50, 0), car, Car("Traffic2", 60, 0), Car("Traffic3", 70, 0));
        change.left.SetParent(car.transform);
        // ChangeToCar stays inactive while its fields are filled, because the stub's SetActive
        // wakes it with Awake and OnEnable only when it is switched back on at the end of Build.
        change.gameObject.SetActive(false);
        change.carIndex = 1;
        change.isActionRound = true;
        change.distance = 6; change.height = 2; change.heightOffset = 1; change.maxSpeed = 120;
        Obj("Crowd1", change.Crowd, 0, 0, false).AddComponent<PeopleActive>();
        change.isNight = night;
        change.lights = Obj("Lights").transform;
        var light = Obj("Light", change.lights, 10, 0, false).AddComponent<LightActive>();
        light.gangster = player.transform;
        light.lightObject = Obj("Lamp");
        light.distanceFromGangster = 5;
        // The light is woken only after gangster and lightObject are set, so its first messages
        // see them.
        light.gameObject.SetActive(true);
        change.gameObject.SetActive(active);
        // One frame lets the woken scripts take their first update before a test begins.
        Engine.Frame();
    }

    [Fact]
    public void GetsInOnTheLeftAfterItsCutsceneAndOutAtLowSpeed()
    {
        Build(night: true);
        // The first use starts the left-side cutscene and points its set-position event and door
        // actor at the car's own marker children.
        change.useCar();
        Assert.True(change.cutscene.isPlaying);
        Assert.Same(car.transform.GetChild(2), change.SetPos.GetComponent<SetPositionEvent>().Position);
        Assert.Same(car.transform.GetChild(0).GetChild(0).GetChild(6), change.LeftDoor.GetComponent<ActorTrackGroup>().Actor);
        // The hand-over is expected between 2.9 and 3.1 seconds of play: incar is false before it
        // and true after.
        Engine.Play(2.9f);
        Assert.False(change.incar);
        Engine.Play(0.2f);
        Assert.True(change.incar);
        // This is the car's inner model, whose Rigidbody is expected gone and whose first two
        // children are expected shown while driving.
        var inner = car.transform.GetChild(0).GetChild(0);
        Assert.Null(inner.GetComponent<Rigidbody>());
        Assert.True(inner.GetChild(1).gameObject.activeSelf && inner.GetChild(0).gameObject.activeSelf);
        Assert.False(car.GetComponent<NavMeshAgent>().enabled || car.GetComponent<AddRemoveCarAI>().enabled || car.GetComponent<TrafficAI>().enabled);
        Assert.Equal(RigidbodyConstraints.None, car.GetComponent<Rigidbody>().constraints);
        Assert.True(car.GetComponent<RCCCarCameraConfig>().enabled && car.GetComponent<RCCCarControllerV2>().enabled);
        var cam = change.CarCameraRig.GetComponent<RCCCarCamera>();
        Assert.Same(car.transform, cam.playerCar);
        Assert.Equal(6, cam.distance);
        Assert.Equal(120, car.GetComponent<RCCCarControllerV2>().maxspeed);
        Assert.False(player.gameObject.activeSelf || change.box.activeSelf || change.JoyStick.activeSelf || change.isCar);
        Assert.True(change.uiCar.activeSelf && change.CarCameraRig.activeSelf);
        // Child 6 of the car becomes the minimap icon, and the objective, minimap, crowd and
        // lights all retarget from the player to the car.
        Assert.Same(car.transform.GetChild(6).gameObject, levels.MiniMapCar);
        Assert.Same(car.transform, objective.player);
        Assert.Same(car, change.miniMap.GetComponent<bl_MiniMap>().m_Target);
        Assert.Same(car.transform, change.Crowd.GetChild(0).GetComponent<PeopleActive>().gangster);
        Assert.Same(car.transform, change.lightsArray[0].GetComponent<LightActive>().gangster);
        Assert.True(change.lightsArray[0].GetComponent<LightActive>().lightObject.activeSelf);
        // Of the traffic cars only slot 2 is expected to follow the car, while slot 0 keeps no
        // gangster.
        Assert.Same(car.transform, change.car[2].GetComponent<AddRemoveCarAI>().gangster);
        Assert.Null(change.car[0].GetComponent<AddRemoveCarAI>().gangster);
        // About a second later the engine is expected to be running.
        Engine.Play(1.05f);
        Assert.True(car.GetComponent<RCCCarControllerV2>().engineRunning);

        // A z velocity of 4 gives the ordinary exit and the next test's 5 gives the dive, so the
        // speed cutoff the tests pin down lies between them.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 4);
        car.transform.position = new Vector3(10, 0, 10);
        change.useCar();
        Assert.True(change.cutsceneGetOut.isPlaying);
        // The controller's speed is expected to be zeroed at once, before the exit cutscene ends.
        Assert.Equal(0, car.GetComponent<RCCCarControllerV2>().speed);
        Assert.Same(car.transform.GetChild(3), change.SetPosOut.GetComponent<SetPositionEvent>().Position);
        // After 2.55 seconds the exit has finished: the controls, car UI and incar are off, and
        // the box is back.
        Engine.Play(2.55f);
        Assert.False(change.incar || car.GetComponent<RCCCarControllerV2>().enabled || change.uiCar.activeSelf);
        Assert.True(change.isCar && change.box.activeSelf);
        // The car stood at z 10, so the partners are expected one and two units beyond it.
        Assert.Equal(11, change.partner2.transform.position.z);
        Assert.Equal(12, change.partner1.transform.position.z);
        Assert.Same(player.transform, objective.player);
        Assert.Same(player.gameObject, change.miniMap.GetComponent<bl_MiniMap>().m_Target);
        Assert.Same(player.transform, change.lightsArray[0].GetComponent<LightActive>().gangster);
        // One more frame is needed before the lamp, now tracking the player again, and the inner
        // child switch off.
        Engine.Frame();
        Assert.False(change.lightsArray[0].GetComponent<LightActive>().lightObject.activeSelf);
        Assert.False(inner.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void GetsInOnTheRightAndDivesOutAboveSpeedFifteen()
    {
        // In this run, with the car named 0 and isLevelIncluded set, Level3's isInCar is expected
        // to follow the car.
        Build("0");
        change.isRight = change.isLevelIncluded = true;
        change.useCar();
        // The right side uses its own cutscene, marker child 4 and door actor child 7, where the
        // left side uses child 2 and child 6.
        Assert.True(change.GetinCarRight.isPlaying);
        Assert.Same(car.transform.GetChild(4), change.SetPosRight.GetComponent<SetPositionEvent>().Position);
        Assert.Same(car.transform.GetChild(0).GetChild(0).GetChild(7), change.RightDoor.GetComponent<ActorTrackGroup>().Actor);
        // After 3.05 seconds the right-side entry is done, and the car's AI stays enabled, unlike
        // in the left-side run.
        Engine.Play(3.05f);
        Assert.True(change.level.GetComponent<Level3>().isInCar);
        Assert.True(car.transform.GetChild(0).GetChild(1).gameObject.activeSelf);
        Assert.True(car.GetComponent<AddRemoveCarAI>().enabled);
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
        change.useCar();
        Assert.True(change.cutsceneGetOutDive.isPlaying);
        Assert.False(change.cutsceneGetOut.isPlaying);
        Assert.Same(car.transform.GetChild(3), change.SetPosOutDive.GetComponent<SetPositionEvent>().Position);
        // The dive keeps the car's velocity until its cutscene ends and only then stops it.
        Assert.Equal(5, car.GetComponent<Rigidbody>().velocity.z);
        Engine.Play(2.55f);
        Assert.Equal(0, car.GetComponent<Rigidbody>().velocity.z);
        Assert.False(change.level.GetComponent<Level3>().isInCar);
    }

    [Fact]
    public void OutsideActionRoundsGetsStraightInAndOutThroughTheExitCutscene()
    {
        Build();
        // Outside action rounds, getting in skips any cutscene and takes effect at once.
        change.isActionRound = false;
        change.useCar();
        Assert.False(player.gameObject.activeSelf || change.isCar || change.cutscene.isPlaying);
        Assert.True(change.uiCar.activeSelf && car.GetComponent<RCCCarControllerV2>().enabled);
        // Getting out still plays the exit cutscene, which ends after 2.55 seconds as the
        // action-round exit does.
        change.useCar();
        Assert.True(change.cutsceneGetOut.isPlaying);
        Engine.Play(2.55f);
        Assert.True(change.isCar && change.box.activeSelf);
        Assert.False(change.uiCar.activeSelf || car.GetComponent<RCCCarControllerV2>().enabled);
    }

    [Fact]
    public void AnEmptyCarSlotLeavesTheCurrentCarUnset()
    {
        // The ChangeToCar is built inactive so that slot 1 can be emptied before it wakes and
        // picks its current car.
        Build(active: false);
        change.car[1] = null;
        change.gameObject.SetActive(true);
        Engine.Frame();
        Assert.Null(change.currentCar);
    }

    [Fact]
    public void PlacesPartnersAndResetsTheCar()
    {
        Build();
        change.setPertnersPos();
        Assert.Equal(5, change.partner1.transform.position.x);
        Assert.Equal(6, change.partner2.transform.position.x);
        // Partner targets hang under the player at z 2 and 4, each with a child P, and setPartners
        // is expected to bring the partners to them and reactivate the hidden one.
        Obj("P", Obj("Partner1", player.transform, 1, 2).transform, 1, 2);
        Obj("P", Obj("Partner2", player.transform, 3, 4).transform, 3, 4);
        change.partner1.SetActive(false);
        change.setPartners();
        Assert.Equal(2, change.partner1.transform.position.z);
        Assert.Equal(4, change.partner2.transform.position.z);
        Assert.True(change.partner1.activeSelf);
        change.ResetCarPose();
        // ResetCarPose is expected to move the car from x 10 to x -2.
        Assert.Equal(-2, car.transform.position.x);
    }
}

public class TrafficCarTests : EngineTest
{
    [Fact]
    public void ResumesAfterASecondDrivesAndStopsAtAnObstacleWithinTwoUnits()
    {
        var car = Car("Traffic", 0, 0);
        var ai = car.GetComponent<AddRemoveCarAI>();
        // The ray point is given a quarter turn about y before the first frame.
        ai.raycastPoint.eulerAngles = new Vector3(0, 90, 0);
        Engine.Frame();
        // Right after spawning, the car is held with its agent off and its position frozen until
        // about a second has passed.
        Assert.False(car.GetComponent<NavMeshAgent>().enabled);
        Assert.Equal(RigidbodyConstraints.FreezePosition, car.GetComponent<Rigidbody>().constraints);
        Engine.Play(1);
        Assert.True(ai.isActive && car.GetComponent<NavMeshAgent>().enabled && car.GetComponent<TrafficAI>().enabled);
        Assert.False(car.GetComponent<TrafficAI>().isCarActive);
        Engine.Frame();
        Assert.Equal(15, car.GetComponent<NavMeshAgent>().speed);
        // The fourth wheel is expected to turn a full circle per second of fixedTime, compared to
        // one decimal place.
        Assert.Equal(Time.fixedTime * 360 % 360, ai.Wheels[3].localEulerAngles.x, 1);
        car.GetComponent<NavMeshAgent>().SetDestination(new Vector3(0, 0, 100));
        // A one-unit box centred at z 30 sits on the route to z 100, and the car is expected to be
        // moving after one second and stopped after two, at z 24.2 to 24.6, so the box's near face
        // at 29.5 is then 4.9 to 5.3 units ahead of the car's origin.
        var near = With<BoxCollider>("Near", null, 0, 30);
        Engine.Play(1);
        Assert.True(ai.isActive);
        Engine.Play(1);
        Assert.False(ai.isActive);
        Assert.InRange(car.transform.position.z, 24.2f, 24.6f);
        // Destroy only queues the box until the end of a frame, so the checks just after it still
        // run with the box in place.
        Object.Destroy(near.gameObject);
        Assert.True(car.GetComponent<TrafficAI>().isCarActive);
        Assert.Equal(RigidbodyConstraints.FreezePosition, car.GetComponent<Rigidbody>().constraints);
        // With the box gone, the car restarts between 12.9 and 13.1 seconds later and its
        // constraints are released.
        Engine.Play(12.9f);
        Assert.False(ai.isActive);
        Engine.Play(0.2f);
        Assert.True(ai.isActive);
        Assert.Equal(RigidbodyConstraints.None, car.GetComponent<Rigidbody>().constraints);
        // After StopAll, a box whose near face is 4 units ahead for a single frame is expected to
        // keep the car stopped for 16 seconds, past the 13-second restart seen above.
        ai.StopAll();
        near = With<BoxCollider>("Near", null, 0, car.transform.position.z + 4.5f);
        Engine.Frame();
        Object.Destroy(near.gameObject);
        Engine.Play(16);
        Assert.False(ai.isActive);
    }

    [Fact]
    public void PlayerContactBrakesHidesTheRayAndACallStopsForAWholeDelay()
    {
        var car = Car("Traffic", 0, 0);
        var ai = car.GetComponent<AddRemoveCarAI>();
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 9);
        car.GetComponent<RCCCarControllerV2>().enabled = true;
        Engine.Frame();
        // Player contact is expected to stop the car at once and switch its controller off.
        ai.FromPlayerColi();
        Assert.Equal(0, car.GetComponent<Rigidbody>().velocity.z);
        Assert.False(car.GetComponent<RCCCarControllerV2>().enabled);
        // About two seconds later the ray point is expected to be hidden.
        Engine.Play(2.05f);
        Assert.False(ai.raycastPoint.gameObject.activeSelf);
        // After CalFromPlayer the car stays stopped for the whole delay: it is still stopped at
        // 14.9 seconds and moving again by 15.1.
        ai.CalFromPlayer();
        Assert.False(ai.isActive);
        Engine.Play(14.9f);
        Assert.False(ai.isActive);
        Engine.Play(0.2f);
        Assert.True(ai.isActive);
        // The state is expected to be MANUAL straight after StartCoroutine and AI one frame later.
        ai.StartCoroutine(ai.RefreshAI());
        Assert.Equal(AddRemoveCarAI.carState.MANUAL, ai.carstate);
        Engine.Frame();
        Assert.Equal(AddRemoveCarAI.carState.AI, ai.carstate);
    }
}

public class CutsceneTests : EngineTest
{
    [Fact]
    public void IntroRunsItsTimedStepsAndHandsControlBackInTheCar()
    {
        var player = Gangstar();
        var car = Car("Car1", 30, 0);
        var change = CarSwitch(Obj("Level").transform, player, car);
        var go = Obj("CutScene1", null, 0, 0, false);
        var cut = go.AddComponent<CutScene1>();
        cut.oGangstar = player.gameObject;
        cut.gangstar = Obj("ActorGangstar").transform;
        cut.ChangeToCar = change.transform;
        cut.car = car.transform;
        cut.block = With<Block>("Block").transform;
        cut.Interceptor = With<Traffic>("Interceptor").transform;
        cut.Interceptor.GetComponent<Traffic>().enabled = false;
        // With CutSceneTime 5, scene1 is expected off after 5 seconds, the police camera on one
        // second later, and the siren and pursuer one second after that.
        cut.speed = 0.1f; cut.policePursueSpeed = 0.2f; cut.CutSceneTime = 5;
        Fill(cut);
        cut.policeCar.gameObject.SetActive(false);
        cut.policeCarCam.SetActive(false);
        cut.policePursue.SetActive(false);
        go.SetActive(true);
        Engine.Frame();
        Assert.True(cut.scene1.gameObject.activeSelf && cut.carDirectionalLight.activeSelf);
        Assert.False(player.gameObject.activeSelf || cut.oUI.activeSelf || cut.RccCamera.activeSelf);
        // After one frame the actor is expected to have moved by speed, 0.1, along z.
        Assert.Equal(0.1f, cut.gangstar.position.z, 3);
        Engine.Play(5);
        Assert.False(cut.scene1.gameObject.activeSelf);
        Assert.True(cut.policeCar.gameObject.activeSelf);
        Engine.Play(1);
        Assert.True(cut.policeCarCam.activeSelf);
        Engine.Play(1);
        Assert.True(cut.policeSiren.activeSelf && cut.Interceptor.GetComponent<Traffic>().enabled);
        Engine.Frame();
        // One frame after the siren, the police car is expected to have moved ahead.
        Assert.True(cut.policeCar.position.z > 0.1f);
        // Five more seconds, twelve in all, end the intro and hand the car back: UI, pursuit and
        // car camera come on, Block flips to in-car and the car is in manual state.
        Engine.Play(5);
        Assert.False(go.activeSelf || cut.ObjectiveUI.activeSelf || cut.carDirectionalLight.activeSelf);
        Assert.True(cut.oUI.activeSelf && cut.policePursue.activeSelf && cut.RccCamera.activeSelf);
        Assert.True(cut.block.GetComponent<Block>().getInCar);
        Assert.True(change.uiCar.activeSelf);
        Assert.Equal(AddRemoveCarAI.carState.MANUAL, car.GetComponent<AddRemoveCarAI>().carstate);
    }

    [Fact]
    public void PartnersWalkEachFrameThenTheSceneSwitchesOff()
    {
        var cut = With<CutScene2>("CutScene2");
        cut.partner1 = Obj("P1").transform;
        cut.partner2 = Obj("P2").transform;
        cut.speed = 0.5f;
        cut.CutSceneTime = 1;
        Engine.Play(0.5f);
        // Half a second at speed 0.5 is expected to leave partner2 at z 12.5.
        Assert.Equal(12.5f, cut.partner2.position.z, 3);
        // By 1.05 seconds, past CutSceneTime 1, the scene switches itself off, and after that
        // partner1 no longer moves.
        Engine.Play(0.55f);
        Assert.False(cut.gameObject.activeSelf);
        float z = cut.partner1.position.z;
        Engine.Play(1);
        Assert.Equal(z, cut.partner1.position.z);
    }

    [Fact]
    public void BlockFlipsAndCarSideFollowsItsTrigger()
    {
        var block = With<Block>("Block");
        // Each IsInCarCheck call flips getInCar.
        block.IsInCarCheck();
        Assert.True(block.getInCar);
        block.IsInCarCheck();
        Assert.False(block.getInCar);
        var side = With<CheckCarSide>("Side");
        var other = With<BoxCollider>("Wall");
        // Triggers are delivered through SendMessage, because the stub has no physics to raise
        // them.
        side.gameObject.SendMessage("OnTriggerEnter", other);
        Assert.True(side.Black);
        side.gameObject.SendMessage("OnTriggerExit", other);
        Assert.False(side.Black);
    }

    [Fact]
    public void PeopleShowWithinDistanceWithTheirFightFlag()
    {
        var player = Gangstar();
        var people = Person("Man", player.transform, 20, 0, active: false);
        people.isFight = true;
        var switcher = With<PeopleActive>("Switch", null, 20, 0);
        switcher.people = people.gameObject;
        switcher.gangster = player.transform;
        switcher.distanceFromGangster = 10;
        // The switch sits at x 20 with a range of 10, and the player is expected to start out of
        // range.
        Engine.Frame();
        Assert.False(people.gameObject.activeSelf);
        // At x 15 the player is 5 from the switch, inside the range.
        player.transform.position = new Vector3(15, 0, 0);
        Engine.Frame();
        Assert.True(people.gameObject.activeSelf);
        // Shown people are expected to carry isFight into the Animator bool at HashIDs[13].
        Assert.True(people.GetComponent<Animator>().GetBool(people.HashIDs[13]));
        // Playing on after destroying the people checks that the switch copes with a missing
        // object; the stub rethrows script exceptions, so any exception would fail the test.
        Object.Destroy(people.gameObject);
        Engine.Play(0.1f);
    }

    [Fact]
    public void PeopleShowOnlyWhileTheirMeshIsRendered()
    {
        var invisible = With<OnInvisible>("Switch");
        invisible.mesh = With<Renderer>("Mesh").transform;
        invisible.people = Obj("People").transform;
        // The people are expected to stay hidden while the mesh's Renderer is not visible and to
        // be shown the frame after it becomes visible.
        Engine.Frame();
        Assert.False(invisible.people.gameObject.activeSelf);
        invisible.mesh.GetComponent<Renderer>().isVisible = true;
        Engine.Frame();
        Assert.True(invisible.people.gameObject.activeSelf);
    }
}
