// Tests of People, Police, PoliceGenerator, FpsWeapons with Crosshair, Crosshair1 and the sight check.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class PeopleTests : EngineTest
{
    readonly Player player;

    public PeopleTests() { player = Gangstar(0, 0); }

    /// <summary>
    /// Makes a 100 by 100 box whose name and tag both come from the argument; across the tests only
    /// the tag varies, as kick, punch, Bullet, Car or TrafficHit.
    /// </summary>
    static Collider Contact(string tag)
    {
        var c = With<BoxCollider>(tag + "Contact", null, 100, 100);
        c.tag = tag;
        return c;
    }

    /// <summary>
    /// A person at x = 20 is idling by 1.3 s, has turned a second later and patrols toward index 1
    /// after another second. Writing found skips detection, so only the switch to ACTION is tested;
    /// three seconds on, the person is past x = 25 and faces the player.
    /// </summary>
    [Fact]
    public void PatrolsIdlesChangesPointAndOnceFoundGoesToAction()
    {
        var p = Person("Man", player.transform, 20, 0);
        Engine.Play(1.3f);
        Assert.Equal(People.PeopleState.IDLE, p.peopleState);
        Assert.True(p.GetComponent<Animator>().GetBool(p.HashIDs[2]));
        Engine.Play(1);
        Assert.True(p.Turn);
        Engine.Play(1);
        Assert.Equal(People.PeopleState.PATROLLING, p.peopleState);
        Assert.Equal(1, p.index);
        p.found = true;
        Engine.Play(2.5f);
        Assert.Equal(People.PeopleState.ACTION, p.peopleState);
        Assert.True(p.GetComponent<Animator>().GetBool("ReadyToFight"));
        Engine.Play(3);
        // For unit vectors a dot product above 0.99 puts forward within about 8 degrees of the
        // line to the player, since acos(0.99) is roughly 8.1 degrees.
        Assert.True(p.transform.position.x > 25);
        Assert.True(Vector3.Dot(p.transform.forward, (player.transform.position - p.transform.position).normalized) > 0.99f);
    }

    /// <summary>
    /// isFight and ACTION are set by hand, so a fighter one unit away starts in combat. At 0.9 s it
    /// stands inside its radius with its arm colliders off; by 1.1 s both arm colliders and flag
    /// HashIDs[10] are on.
    /// </summary>
    [Fact]
    public void FistFighterSwingsWithItsArmsEveryWaitForNextHit()
    {
        var p = Person("Fighter", player.transform, 1, 0);
        p.isFight = true;
        p.peopleState = People.PeopleState.ACTION;
        Engine.Play(0.9f);
        Assert.True(p.insideRedius);
        Assert.Equal(0, p.GetComponent<NavMeshAgent>().speed);
        Assert.False(p.lefrArm.GetComponent<BoxCollider>().enabled);
        Engine.Play(0.2f);
        Assert.True(p.lefrArm.GetComponent<BoxCollider>().enabled && p.rightArm.GetComponent<BoxCollider>().enabled);
        Assert.True(p.GetComponent<Animator>().GetBool(p.HashIDs[10]));
    }

    /// <summary>
    /// The first shot lands between 0.9 s and 1.1 s, taking 10 health and showing the flash for
    /// under 0.15 s. Moved to x = -20, the player is 21.5 units off, beyond the distance of 5, and
    /// the gunner then moves at speed 3.
    /// </summary>
    [Fact]
    public void GunnerShootsThePlayerWithAMuzzleFlash()
    {
        var p = Person("Gunner", player.transform, 1.5f, 0);
        p.peopleState = People.PeopleState.ACTION;
        Engine.Play(0.9f);
        Assert.Equal(5, p.distanceFromPlayer);
        Assert.Equal(100, player.health);
        Engine.Play(0.2f);
        Assert.Equal(90, player.health);
        Assert.True(p.MuzzleFlash.activeSelf);
        Engine.Play(0.15f);
        Assert.False(p.MuzzleFlash.activeSelf);
        player.transform.position = new Vector3(-20, 0, 0);
        Engine.Play(2.1f);
        Assert.Equal(3, p.GetComponent<NavMeshAgent>().speed);
        Assert.False(p.GetComponent<Animator>().GetBool(p.HashIDs[12]));
    }

    /// <summary>
    /// The kick arrives while both player colliders are enabled: it costs 10, switches both off and
    /// starts ACTION. A punch in the same frame leaves health at 90, one sent 0.75 s later costs 10
    /// more, and the pistol appears a second after that.
    /// </summary>
    [Fact]
    public void KickAndPunchCostTenWithAGuardAndANonFighterDrawsItsPistol()
    {
        var p = Person("Man", player.transform, 20, 0);
        Engine.Frame();
        player.kick.enabled = player.punch.enabled = true;
        // SendMessage calls OnTriggerEnter by name with the contact collider, the same call
        // Unity's physics makes on an overlap.
        p.gameObject.SendMessage("OnTriggerEnter", Contact("kick"));
        Assert.Equal(90, p.health);
        Assert.False(player.kick.enabled || player.punch.enabled);
        Assert.Equal(People.PeopleState.ACTION, p.peopleState);
        p.gameObject.SendMessage("OnTriggerEnter", Contact("punch"));
        Assert.Equal(90, p.health);
        Engine.Play(0.75f);
        Assert.Equal(2, p.distanceFromPlayer);
        p.gameObject.SendMessage("OnTriggerEnter", Contact("punch"));
        Assert.Equal(80, p.health);
        Assert.False(p.PistolBasic.activeSelf);
        Engine.Play(1);
        Assert.True(p.PistolBasic.activeSelf);
    }

    /// <summary>
    /// The bullet puts the person in GET_HIT for 10 damage; the bullet is gone a frame later, and
    /// one more frame returns the person to ACTION with flag HashIDs[1] set.
    /// </summary>
    [Fact]
    public void BulletHitsOnceAndIsDestroyed()
    {
        var p = Person("Man", player.transform, 20, 0);
        Engine.Frame();
        var bullet = Contact("Bullet");
        p.gameObject.SendMessage("OnTriggerEnter", bullet);
        Assert.Equal(People.PeopleState.GET_HIT, p.peopleState);
        Assert.Equal(90, p.health);
        Engine.Frame();
        // A destroyed UnityEngine.Object converts to false, so this checks destruction, not a null
        // reference.
        Assert.False(bullet.gameObject);
        Engine.Frame();
        Assert.Equal(People.PeopleState.ACTION, p.peopleState);
        Assert.True(p.GetComponent<Animator>().GetBool(p.HashIDs[1]));
    }

    /// <summary>
    /// With isNotHuman set, a Car contact leaves die false; a human hit by a Car dies at once with
    /// its collider off, and a TrafficHit through OnCollisionEnter brings DIE within 2 s.
    /// </summary>
    [Fact]
    public void CarAndTrafficKillButACarSparesTheNotHuman()
    {
        var animal = Person("Animal", player.transform, 20, 0);
        Engine.Frame();
        animal.isNotHuman = true;
        animal.gameObject.SendMessage("OnTriggerEnter", Contact("Car"));
        Assert.False(animal.die);
        var man = Person("Man", player.transform, 30, 0);
        Engine.Frame();
        man.gameObject.SendMessage("OnTriggerEnter", Contact("Car"));
        Assert.True(man.die);
        Assert.False(man.GetComponent<Collider>().enabled);
        var other = Person("Other", player.transform, 40, 0);
        Engine.Play(1.3f);
        other.gameObject.SendMessage("OnCollisionEnter", new Collision(Contact("TrafficHit")));
        Engine.Play(2);
        Assert.Equal(People.PeopleState.DIE, other.peopleState);
    }

    /// <summary>
    /// Zero health is noticed on the next frame. About a second later the person clears its own
    /// slot in AutoAim's aims, found through aimIndex, and stops its agent.
    /// </summary>
    [Fact]
    public void DeathTakesTheAimAfterASecondAndRemovesThePersonAfterSix()
    {
        var p = Person("Man", player.transform, 20, 0);
        var aims = player.GetComponent<AutoAim>().aims;
        aims[2] = p.transform;
        p.aimIndex = 2;
        p.health = 0;
        Engine.Frame();
        Assert.True(p.die);
        Assert.False(p.GetComponent<Collider>().enabled);
        Engine.Play(1.05f);
        Assert.Null(aims[2]);
        Assert.Equal(0, p.GetComponent<NavMeshAgent>().speed);
        // 1.05 s plus 4.9 s is 5.95 s, just under six, so the object remains; 0.2 s more reaches
        // 6.15 s and it is gone.
        Engine.Play(4.9f);
        Assert.True(p.gameObject);
        Engine.Play(0.2f);
        Assert.False(p.gameObject);
    }

    /// <summary>
    /// setIsFight copies isFight into flag HashIDs[13]; Assert.Same requires btn's Image to hold
    /// the very Sprite instance assigned.
    /// </summary>
    [Fact]
    public void FightFlagAndButtonSprite()
    {
        var p = Person("Man", player.transform, 20, 0);
        p.isFight = true;
        p.setIsFight();
        Assert.True(p.GetComponent<Animator>().GetBool(p.HashIDs[13]));
        p.sprite = new Sprite();
        p.setButtonSprite();
        Assert.Same(p.sprite, p.btn.GetComponent<Image>().sprite);
    }
}

public class PoliceTests : EngineTest
{
    readonly Player player;

    public PoliceTests() { player = Gangstar(0, 0); }
    /// <summary>
    /// Shared parent for the officers Officer builds, made on first use, so a test's officers are
    /// siblings whose count the death test checks.
    /// </summary>
    PoliceGenerator generator;

    /// <summary>
    /// The officer is built inactive and switched on only after its fields are filled, so Awake and
    /// OnEnable see the finished setup. Patrol points sit 3 units either side on z, and IdleTime 1
    /// with TurnTime 0.5 give the patrol test its timings.
    /// </summary>
    Police Officer(float x, bool isInAction = true, bool active = true)
    {
        if (generator == null) generator = With<PoliceGenerator>("Police");
        var go = Obj("Officer", generator.transform, x, 0, false);
        go.AddComponent<CapsuleCollider>(); go.AddComponent<NavMeshAgent>(); go.AddComponent<Animator>(); go.AddComponent<AudioSource>();
        go.AddComponent<bl_MiniMapItem>().icon = Obj("Icon");
        var p = go.AddComponent<Police>();
        p.isInAction = isInAction;
        p.player = player.transform;
        p.HashString = Enumerable.Range(0, 10).Select(i => "Police" + i).ToArray();
        p.HashIDs = new int[10];
        p.PatrollingPoints = new[] { Obj("A", null, x, 3).transform, Obj("B", null, x, -3).transform };
        p.col = With<SphereCollider>("Sight", go.transform, x, 0).transform;
        p.col.GetComponent<SphereCollider>().radius = 10;
        p.audioSource = go.transform;
        p.Spark = Obj("Spark", go.transform, x, 0, false);
        p.health = 3; p.distanceFromPlayer = 5; p.IdleTime = 1; p.TurnTime = 0.5f; p.gunSparkTime = 0.1f;
        go.SetActive(active);
        return p;
    }

    /// <summary>
    /// At x = 30 the officer is outside its radius of 10 from the player; at x = 9 it enters ACTION
    /// that frame and moves at speed 4 on the next. After 50 frames its speed is 1, and 3.1 s later
    /// it has stopped and damaged the player.
    /// </summary>
    [Fact]
    public void SeesThePlayerInItsRadiusChasesAndShoots()
    {
        var p = Officer(30);
        Engine.Frame();
        Assert.False(p.insideRedius);
        Assert.NotEqual(Police.EnemyState.ACTION, p.enemyState);
        p.transform.position = new Vector3(9, 0, 0);
        Engine.Frame();
        Assert.True(p.insideRedius);
        Assert.Equal(Police.EnemyState.ACTION, p.enemyState);
        Engine.Frame();
        Assert.Equal(4, p.GetComponent<NavMeshAgent>().speed);
        // Frame runs in the increment clause, so each of the 50 assertions comes before that
        // iteration's frame, the first on the state right after the chase began.
        for (int i = 0; i < 50; i++, Engine.Frame()) Assert.Equal(Police.EnemyState.ACTION, p.enemyState);
        Assert.Equal(1, p.GetComponent<NavMeshAgent>().speed);
        Engine.Play(3.1f);
        Assert.Equal(0, p.GetComponent<NavMeshAgent>().speed);
        Assert.True(player.health < 100);
        Assert.True(p.GetComponent<Animator>().GetBool(p.HashIDs[9]));
    }

    /// <summary>
    /// The Obstacle wall stands between the officer at x = 4.5 and the player: the officer stops,
    /// sets isAnythingBewteen and deals no damage in 4.1 s; once the wall is gone the flag clears
    /// and damage follows.
    /// </summary>
    [Fact]
    public void AnObstacleInFrontBlocksTheShot()
    {
        var p = Officer(4.5f, isInAction: false);
        var wall = With<BoxCollider>("Wall", null, 2.5f, 0);
        // Centred at x = 2.5, the box spans x 2.25 to 2.75 and z -1 to 1, across the straight line
        // from x = 4.5 to the player at 0.
        wall.size = new Vector3(0.5f, 1, 2);
        wall.tag = "Obstacle";
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(0, p.GetComponent<NavMeshAgent>().speed);
        Assert.True(p.isAnythingBewteen);
        Engine.Play(4.1f);
        Assert.Equal(100, player.health);
        Object.Destroy(wall.gameObject);
        Engine.Play(8.1f);
        Assert.False(p.isAnythingBewteen);
        Assert.True(player.health < 100);
    }

    /// <summary>
    /// Out of sight, the officer turns once TurnTime 0.5 has passed, checked at 0.6 s, patrols by
    /// 1.1 s toward point B at z = -3, and a second later idles on it.
    /// </summary>
    [Fact]
    public void WithoutAPathIdlesTurnsThenPatrolsToTheOtherPoint()
    {
        var p = Officer(30);
        Engine.Frame();
        Assert.Equal(Police.EnemyState.IDLE, p.enemyState);
        Engine.Play(0.6f);
        Assert.True(p.Turn);
        Engine.Play(0.5f);
        Assert.Equal(Police.EnemyState.PATROLLING, p.enemyState);
        Assert.Equal(1, p.index);
        Engine.Play(1);
        Assert.Equal(Police.EnemyState.IDLE, p.enemyState);
        Assert.Equal(-3, p.transform.position.z, 2);
    }

    /// <summary>
    /// GET_HIT written by hand is the state a crosshair hit leaves, and it costs 1 health. Each
    /// death activates only the next inactive officer. A collider merely named Car doesn't kill; a
    /// Car-tagged one does, and the last officer wakes a frame later.
    /// </summary>
    [Fact]
    public void CrosshairHitsCostOneAndDeathActivatesTheNextOfficerOnce()
    {
        var p = Officer(30);
        var next = Officer(40, active: false);
        var last = Officer(50, active: false);
        // Kept in a local because the officer's object is destroyed before the icon is checked.
        var icon = p.GetComponent<bl_MiniMapItem>().icon;
        Engine.Frame();
        p.enemyState = Police.EnemyState.GET_HIT;
        Engine.Frame();
        Assert.Equal(2, p.health);
        Assert.Equal(Police.EnemyState.ACTION, p.enemyState);
        p.health = 0;
        Engine.Play(0.5f);
        Assert.True(p.die);
        Assert.True(next.gameObject.activeSelf);
        Assert.False(last.gameObject.activeSelf);
        Engine.Play(2.6f);
        Assert.False(p.gameObject);
        Assert.False(icon.activeSelf);
        Assert.Equal(2, generator.transform.childCount);
        next.gameObject.SendMessage("OnCollisionEnter", new Collision(With<BoxCollider>("Car", null, 99, 99)));
        Assert.False(next.die);
        var car = With<BoxCollider>("Car", null, 99, 99);
        car.tag = "Car";
        next.gameObject.SendMessage("OnCollisionEnter", new Collision(car));
        Assert.True(next.die);
        Assert.False(next.GetComponent<Collider>().enabled);
        Engine.Frame();
        Assert.True(last.gameObject.activeSelf);
    }

    /// <summary>
    /// Only the first of three children starts active, and each activePolice call activates the
    /// next; three calls leave officers[2] active and index at 2, the last child's position.
    /// </summary>
    [Fact]
    public void GeneratorActivatesEachNextOfficerUntilTheLast()
    {
        var g = With<PoliceGenerator>("Police");
        var officers = Enumerable.Range(0, 3).Select(i => Obj("Officer" + i, g.transform, 0, 0, i == 0)).ToArray();
        Engine.Frame();
        g.activePolice();
        Assert.True(officers[1].activeSelf);
        Assert.False(officers[2].activeSelf);
        g.activePolice();
        g.activePolice();
        Assert.True(officers[2].activeSelf);
        Assert.Equal(2, g.index);
    }
}

public class WeaponTests : EngineTest
{
    readonly Player player;

    public WeaponTests() { player = Gangstar(0, 0); }
    FpsWeapons weapons;
    Weapons gun;

    /// <summary>
    /// The player is off while FpsWeapons is added and filled in, so the component starts fully
    /// configured once reactivated. The gun holds 3 bullets and reloads in 1 s, with shots 0.1 s
    /// apart.
    /// </summary>
    void Build(bool pc)
    {
        var cam = With<Camera>("Camera", null, 0, 1);
        cam.tag = "MainCamera";
        player.isPCControllers = pc;
        player.FpsEnable = true;
        player.gameObject.SetActive(false);
        weapons = player.gameObject.AddComponent<FpsWeapons>();
        gun = new Weapons { Weapon = Obj("Pistol"), Muzzle = Obj("Muzzle", null, 0, 0, false), HashStrings = new[] { "Fire", "Reload" },
            HashId = new int[2], bulletperClip = 3, ReloadTime = 1 };
        gun.Weapon.AddComponent<Animator>();
        weapons.WeaponList = new[] { gun };
        weapons.crosshair = new Crosshair();
        weapons.audioSource = With<AudioSource>("Audio").transform;
        weapons.fpsFireState = FpsWeapons.FpsFireState.EMPTY;
        weapons.boolDelay = true;
        weapons.delayTime = 0.1f;
        weapons.txtBullet = With<Text>("Bullets");
        weapons.aim = With<Button>("Aim");
        weapons.Reload = With<Button>("Reload");
        player.gameObject.SetActive(true);
        Engine.Frame();
    }

    Police Enemy(float z)
    {
        var go = Obj("Enemy", null, 0, z);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        go.tag = "Enemy";
        return go.AddComponent<Police>();
    }

    /// <summary>
    /// One frame after ShootPointerDown a shot drops the label from 3 to 2 and puts the enemy at z
    /// = 10 in GET_HIT; disabling the enemy keeps its Update from changing that state. An empty
    /// clip greys out both buttons and starts loading a frame later.
    /// </summary>
    [Fact]
    public void TouchFiresAtTheDelayRateHitsTheEnemyAndReloadsWhenEmpty()
    {
        Build(pc: false);
        var enemy = Enemy(10);
        enemy.enabled = false;
        weapons.ShootPointerDown();
        Engine.Frame();
        Assert.Equal("2", weapons.txtBullet.text);
        Assert.True(gun.Muzzle.activeSelf);
        Assert.Equal(Police.EnemyState.GET_HIT, enemy.enemyState);
        Assert.True(gun.Weapon.GetComponent<Animator>().GetBool("Fire"));
        Engine.Play(0.06f);
        Assert.Equal("2", weapons.txtBullet.text);
        // 0.06 s is inside the 0.1 s delay, so no second shot yet; by 0.36 s the other two have
        // fired and the clip of 3 is empty.
        Engine.Play(0.3f);
        Assert.Equal("0", weapons.txtBullet.text);
        Engine.Frame();
        Assert.False(weapons.aim.interactable || weapons.Reload.interactable);
        Engine.Frame();
        Assert.True(weapons.isLoadingWeapon);
        Assert.True(gun.Weapon.GetComponent<Animator>().GetBool("Reload"));
        Engine.Play(1);
        Assert.Equal("99", weapons.txtBullet.text);
        Assert.True(weapons.aim.interactable && weapons.Reload.interactable);
        weapons.ShootPointerUp();
        Engine.Play(0.5f);
        Assert.Equal("99", weapons.txtBullet.text);
    }

    /// <summary>
    /// A held button fires at once and hits the Partner-tagged body 5 units ahead, with the 10
    /// damage read from the Partner on its parent. Unlike touch, an empty clip waits for R before
    /// loading, and with isPause set nothing fires.
    /// </summary>
    [Fact]
    public void MouseHeldFiresRReloadsAndAPartnerUnderTheCrosshairIsHit()
    {
        Build(pc: true);
        var partner = With<Partner>("Partner");
        Obj("Body", partner.transform, 0, 5).AddComponent<BoxCollider>().tag = "Partner";
        Input.SetMouseButtonDown(0);
        Engine.Frame();
        Assert.Equal("2", weapons.txtBullet.text);
        Assert.Equal(90, partner.health);
        Engine.Play(0.4f);
        Assert.Equal("0", weapons.txtBullet.text);
        Assert.False(weapons.isLoadingWeapon);
        Input.SetMouseButtonUp(0);
        Input.SetKeyDown(KeyCode.R);
        Engine.Frame();
        Assert.True(weapons.isLoadingWeapon);
        Engine.Play(1);
        Assert.Equal("99", weapons.txtBullet.text);
        Engine.Frame();
        Assert.Equal("99", weapons.txtBullet.text);
        player.isPause = true;
        Input.SetMouseButtonDown(0);
        Engine.Frame();
        Assert.Equal("99", weapons.txtBullet.text);
    }

    /// <summary>
    /// The camera at (20, -5) faces +z, so its ray meets the box centred at z = 5 on its near face,
    /// z = 4.5, kept in temp. Turned to yaw 90 it faces +x and misses, so target and temp keep the
    /// earlier hit.
    /// </summary>
    [Fact]
    public void Crosshair1KeepsTheLastTargetWhenTheRayHitsNothing()
    {
        var cam = With<Camera>("Camera", null, 20, -5);
        cam.tag = "MainCamera";
        var box = With<BoxCollider>("Box", null, 20, 5);
        var crosshair = new Crosshair1();
        crosshair.CrosshairHit();
        Assert.Same(box.transform, crosshair.target);
        Assert.Equal(4.5f, crosshair.temp.z, 3);
        cam.transform.eulerAngles = new Vector3(0, 90, 0);
        crosshair.CrosshairHit();
        Assert.Same(box.transform, crosshair.target);
        Assert.Equal(4.5f, crosshair.temp.z, 3);
    }

    /// <summary>
    /// The target 6 units away lies within the radius of 8, so inside is true; a wall at z = 3
    /// comes first along the line and makes it false, as does moving the target to z = 12.
    /// </summary>
    [Fact]
    public void SightCheckIsTrueOnlyWhileTheFirstHitIsGanstar()
    {
        var sight = With<test>("Watcher", null, 0, 0);
        var target = With<CapsuleCollider>("Ganstar", null, 0, 6);
        target.height = 3;
        sight.player = target.transform;
        sight.col = With<SphereCollider>("Col", sight.transform).transform;
        sight.col.GetComponent<SphereCollider>().radius = 8;
        Engine.Frame();
        Assert.True(sight.inside);
        var wall = With<BoxCollider>("Wall", null, 0, 3);
        wall.size = new Vector3(4, 4, 0.5f);
        Engine.Frame();
        Assert.False(sight.inside);
        Object.Destroy(wall.gameObject);
        target.transform.position = new Vector3(0, 0, 12);
        Engine.Frame();
        // Object.Destroy takes effect at the end of the frame, so two frames are run.
        Engine.Frame();
        Assert.False(sight.inside);
    }
}
