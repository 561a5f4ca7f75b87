// The start: plays the engine's part for the LEVEL1 mission. The scene is built in code as the scene file
// would build it; the mission logic is all the game's own scripts.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static GameObject Obj(string name, Transform parent = null, float x = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, z);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name) => Obj(name).AddComponent<Text>();

    static void Main()
    {
        // Reset empties the engine's object and behaviour lists, coroutines, Invokes, input, saved
        // prefs and screen settings, so it has to run before any object is built or the new
        // objects would be wiped with the rest.
        Engine.Reset();
        var level = Obj("Levels").AddComponent<Levels>();
        var player = Obj("Gangstar");
        player.AddComponent<Player>();
        player.AddComponent<MouseLook>();
        player.AddComponent<CapsuleCollider>().height = 3;

        // The car stands at (200, 0, 200), far from all three targets; CarLeft is its child two
        // units to its -x side.
        var car = Obj("Car1New", null, 200, 200);
        var changeToCar = Obj("ChangeToCar").AddComponent<ChangeToCar>();
        changeToCar.level = level.transform;
        changeToCar.Ganster = player;
        changeToCar.car = new[] { car };
        changeToCar.left = Obj("CarLeft", car.transform, 198, 200).transform;
        changeToCar.CarCameraRig = Obj("CarCameraRig");
        changeToCar.CarCameraRig.AddComponent<RCCCarCamera>();

        // Targets sit at x 30, 60 and 90 on z 20; only Target0 starts active and only its
        // Objective flag is set.
        float[] targetX = { 30, 60, 90 };
        level.Target = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            var target = Obj("Target" + i, null, targetX[i], 20, i == 0);
            // Prompt is made before Col, so it is child 0, which the loop below reads with
            // GetChild(0).
            var prompt = Obj("Prompt", target.transform, targetX[i], 20);
            var col = Obj("Col", target.transform, targetX[i], 20);
            // The radius of 6 takes in the player, who is later placed 3 units from the target.
            col.AddComponent<SphereCollider>().radius = 6;
            target.AddComponent<Animator>();
            target.AddComponent<AudioSource>();
            target.AddComponent<bl_MiniMapItem>();
            target.AddComponent<CapsuleCollider>();
            target.AddComponent<NavMeshAgent>();
            var objective = target.AddComponent<CinemaDirector.Objectives>();
            objective.Objective = i == 0;
            objective.levelObjectives = level.transform;
            objective.player = player.transform;
            objective.ObjectiveUI = prompt;
            objective.col = col.transform;
            objective.audioSource = target.transform;
            objective.HashString = new[] { "Walk", "Idle" };
            objective.HashIDs = new int[10];
            objective.IdleTime = 2;
            objective.TurnTime = 1;
            objective.PatrollingPoints = new[] { Obj("PatrolA", null, targetX[i], 25).transform, Obj("PatrolB", null, targetX[i], 15).transform };
            objective.foundDestination = Obj("Escape", null, targetX[i], 80).transform;
            level.Target[i] = target.transform;
        }

        // Every field is set before the first Engine.Frame, because that frame calls Start on each
        // active behaviour.
        level.levelState = Levels.LevelState.LEVEL1;
        level.player = player.transform;
        level.changeToCar = changeToCar.transform;
        level.Arrow = Obj("Arrow").transform;
        level.CarArrow = Obj("CarArrow").transform;
        level.txtTimer = Label("Timer");
        level.txtObjective = Label("Objective");
        level.ObjectiveCompletedText = Label("ObjectiveCompleted");
        level.ObjectiveString = "Find the next contact";
        level.objectMsgs = new[] { "Contact found" };
        level.MessageObjectiveComplete = Obj("Banner").AddComponent<Animator>().transform;
        level.MissionComplete = Obj("CompletePanel").AddComponent<Animator>().transform;
        level.MissionFailed = Obj("FailedPanel").AddComponent<Animator>().transform;
        level.audioSource = Obj("LevelAudio").AddComponent<AudioSource>().transform;
        level.mainAudioSourcePlayer = Obj("PlayerListener").AddComponent<AudioListener>().transform;
        level.mainAudioSourceCar = Obj("CarListener").AddComponent<AudioListener>().transform;
        level.UI = Obj("UI");
        level.RCCCanvas = Obj("RCCCanvas");
        level.nextLevelName = "LEVEL2";

        Engine.Frame();
        // For each target in turn: 3 s pass in 0.02 s frames, the player stands 3 units to the
        // target's -x side for one frame, then CapsLock is pressed and one more frame is played so
        // the press is read.
        for (int i = 0; i < 3; i++)
        {
            Transform target = level.Target[i];
            Engine.Play(3);
            Console.WriteLine($"step {level.levelObjectivsState}: timer {level.txtTimer.text}, arrow points at {Pointed(level)}");
            player.transform.position = target.position + new Vector3(-3, 0, 0);
            Engine.Frame();
            Console.WriteLine($"  beside {target.name}: prompt shown {target.GetChild(0).gameObject.activeSelf}");
            // The press is read in the next Frame, which ends by calling Input.EndFrame.
            Input.SetKeyDown(KeyCode.CapsLock);
            Engine.Frame();
            Console.WriteLine($"  CapsLock -> step {level.levelObjectivsState}, objective \"{level.txtObjective.text}\", completed \"{level.ObjectiveCompletedText.text}\"");
        }
        Console.WriteLine($"mission completed: {PlayerPrefs.GetInt("LEVEL2")} unlocks LEVEL2, LevelClear {PlayerPrefs.GetInt("LevelClear")}, UI shown {level.UI.activeSelf}");
        // Four one-second plays show how the timer and Time.timeScale run on after the mission
        // ends.
        for (int s = 1; s <= 4; s++)
        {
            Engine.Play(1);
            Console.WriteLine($"  {s} s later: timer {level.txtTimer.text}, Time.timeScale {Time.timeScale}");
        }
    }

    /// <summary>
    /// Names the first target, active or not, whose direction from the arrow matches the arrow's
    /// forward to within 0.01 between unit vectors, about 0.6 degrees; for an arrow at the origin,
    /// Target0 at (30, 0, 20) needs a forward near (0.83, 0, 0.55).
    /// </summary>
    static string Pointed(Levels level)
    {
        foreach (Transform t in level.Target)
            if ((Quaternion.LookRotation(t.position - level.Arrow.position) * Vector3.forward - level.Arrow.forward).magnitude < 0.01f)
                return t.name;
        return "nothing";
    }
}
