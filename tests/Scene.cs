// The shared helper: builds the objects of a test's scene in code, as a scene file would, on a clean engine.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine (xunit makes a new instance per test).</summary>
public abstract class EngineTest
{
    protected EngineTest() { Engine.Reset(); }
}

static class Scene
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, z);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    public static T With<T>(string name, Transform parent = null, float x = 0, float z = 0) where T : Component, new() =>
        Obj(name, parent, x, z).AddComponent<T>();

    /// <summary>Fills each unset public GameObject, Transform, Text and GameObject[] field as the inspector would, each with
    /// its own object; a Transform's object carries the animator, audio, listener, minimap canvas and camera orbit it may need.</summary>
    public static void Fill(MonoBehaviour script)
    {
        foreach (var f in script.GetType().GetFields())
        {
            if (f.GetValue(script) != null) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(script, Obj(f.Name));
            else if (f.FieldType == typeof(Text)) f.SetValue(script, With<Text>(f.Name));
            else if (f.FieldType == typeof(GameObject[])) f.SetValue(script, Enumerable.Range(0, 5).Select(i => Obj(f.Name + i)).ToArray());
            else if (f.FieldType == typeof(Transform))
            {
                var go = Obj(f.Name);
                go.AddComponent<Animator>(); go.AddComponent<AudioSource>(); go.AddComponent<AudioListener>();
                go.AddComponent<MapCanvasController>();
                go.AddComponent<MouseOrbitImproved>().slide = With<Slider>("Slider");
                f.SetValue(script, go.transform);
            }
        }
    }

    public static bool PointsAt(Transform arrow, Transform target) =>
        (arrow.forward - (target.position - arrow.position).normalized).magnitude < 0.01f;

    /// <summary>A mission's end freezes the game three seconds after it starts.</summary>
    public static void AssertFrozenAfterThreeSeconds()
    {
        Engine.Play(2.9f);
        Assert.Equal(1, Time.timeScale);
        Engine.Play(0.2f);
        Assert.Equal(0, Time.timeScale);
    }

    public static bool Trigger(Transform t, string name) => t.GetComponent<Animator>().GetBool(name);

    /// <summary>The player object "Gangstar": Player, MouseLook, AutoAim, a body collider, kick and punch colliders, a gun.</summary>
    public static Player Gangstar(float x = 0, float z = 0)
    {
        var go = Obj("Gangstar", null, x, z);
        go.AddComponent<CapsuleCollider>().height = 3;
        go.AddComponent<MouseLook>();
        go.AddComponent<AutoAim>().aims = new Transform[4];
        var p = go.AddComponent<Player>();
        p.kick = With<BoxCollider>("Kick", go.transform, x, z);
        p.punch = With<BoxCollider>("Punch", go.transform, x, z);
        p.kick.enabled = p.punch.enabled = false;
        p.gun = Obj("Gun", go.transform, x, z, false);
        return p;
    }

    /// <summary>An enemy or mission target with People, its arms, pistol, muzzle flash, patrol points and button.</summary>
    public static People Person(string name, Transform player, float x = 0, float z = 0, bool active = true)
    {
        var go = Obj(name, null, x, z, false);
        foreach (var add in new System.Action[] { () => go.AddComponent<Animator>(), () => go.AddComponent<AudioSource>(),
            () => go.AddComponent<CapsuleCollider>(), () => go.AddComponent<NavMeshAgent>(), () => go.AddComponent<MapMarker>() }) add();
        var p = go.AddComponent<People>();
        p.player = player;
        p.health = 100;
        p.HashString = Enumerable.Range(0, 14).Select(i => "People" + i).ToArray();
        p.HashIDs = new int[14];
        p.PatrollingPoints = new[] { Obj("PatrolA", null, x, z + 4).transform, Obj("PatrolB", null, x, z - 4).transform };
        p.foundDestination = Obj("Found", null, x + 50, z).transform;
        p.lefrArm = With<BoxCollider>("LeftArm", go.transform, x, z).transform;
        p.rightArm = With<BoxCollider>("RightArm", go.transform, x, z).transform;
        p.audioSource = go.transform;
        p.btn = With<Button>("Button");
        p.btn.gameObject.AddComponent<Image>();
        p.ObjectiveUI = Obj("Prompt");
        p.MuzzleFlash = Obj("Muzzle", go.transform, x, z, false);
        p.PistolBasic = Obj("Pistol", go.transform, x, z, false);
        p.lefrArm.GetComponent<BoxCollider>().enabled = p.rightArm.GetComponent<BoxCollider>().enabled = false;
        p.IdleTime = 2; p.TurnTime = 1; p.gunSparkTime = 0.1f; p.waitForNextHit = 1; p.distanceFromPlayer = 2; p.gunShootDeley = 1;
        go.SetActive(active);
        return p;
    }

    /// <summary>A car as ChangeToCar's comments lay it out: 0 the body (0/0 with its doors at 6 and 7), 2 the left entry,
    /// 3 the exit, 4 the right entry, 6 the minimap icon, 7 the rain; with traffic AI, physics and the car controller.</summary>
    public static GameObject Car(string name, float x = 0, float z = 0)
    {
        var car = Obj(name, null, x, z, false);
        var body = Obj("Body", car.transform, x, z);
        var inner = Obj("Inner", body.transform, x, z);
        inner.AddComponent<Rigidbody>();
        inner.AddComponent<BoxCollider>();
        for (int i = 0; i < 8; i++) Obj("Part" + i, inner.transform, x, z, false);
        Obj("Seat", body.transform, x, z, false);
        for (int i = 1; i < 8; i++) Obj("Child" + i, car.transform, x - (i == 2 ? 2 : 0), z, false);
        car.transform.GetChild(2).gameObject.SetActive(true);
        car.AddComponent<NavMeshAgent>();
        car.AddComponent<Rigidbody>();
        car.AddComponent<BoxCollider>().enabled = false;
        car.AddComponent<TrafficAI>();
        car.AddComponent<RCCCarCameraConfig>().enabled = false;
        car.AddComponent<RCCCarControllerV2>().enabled = false;
        var ai = car.AddComponent<AddRemoveCarAI>();
        ai.Wheels = Enumerable.Range(0, 4).Select(i => Obj("Wheel" + i, car.transform, x, z).transform).ToArray();
        ai.raycastPoint = Obj("RayPoint", car.transform, x, z + 3).transform;
        ai.WheelSpeed = 360;
        car.SetActive(true);
        return car;
    }

    /// <summary>ChangeToCar with its UI, camera rig, partners, crowd and cutscenes, for the level at level.</summary>
    public static ChangeToCar CarSwitch(Transform level, Player player, params GameObject[] cars)
    {
        var go = Obj("ChangeToCar", null, 0, 0, false);
        var c = go.AddComponent<ChangeToCar>();
        c.level = level;
        c.Ganster = player.gameObject;
        c.car = cars;
        c.isCar = true;
        c.left = Obj("Left", null, -2, 0).transform;
        c.CarCameraRig = Obj("CarCameraRig", null, 0, 0, false);
        c.CarCameraRig.AddComponent<RCCCarCamera>();
        foreach (var f in new[] { "ui", "uiCar", "partner1", "partner2", "box", "HealthBar", "MobileSingleStickControl",
            "ObjectivUI", "jump", "aim", "Fps", "JoyStick", "Buttons" })
            typeof(ChangeToCar).GetField(f).SetValue(c, Obj(f));
        c.uiCar.SetActive(false);
        c.point1 = Obj("Point1", null, 5, 0).transform;
        c.point2 = Obj("Point2", null, 6, 0).transform;
        c.Crowd = Obj("Crowd").transform;
        c.miniMap = With<bl_MiniMap>("MiniMap").transform;
        foreach (var f in new[] { "cutscene", "GetinCarRight", "cutsceneGetOut", "cutsceneGetOutDive" })
            typeof(ChangeToCar).GetField(f).SetValue(c, With<CinemaDirector.Cutscene>(f));
        foreach (var f in new[] { "SetPos", "SetPosRight", "SetPosOut", "SetPosOutDive" })
            typeof(ChangeToCar).GetField(f).SetValue(c, With<CinemaDirector.SetPositionEvent>(f).transform);
        foreach (var f in new[] { "LeftDoor", "LeftDoorExit", "LeftDoorExitDive", "RightDoor" })
            typeof(ChangeToCar).GetField(f).SetValue(c, With<CinemaDirector.ActorTrackGroup>(f).transform);
        go.SetActive(true);
        return c;
    }
}
