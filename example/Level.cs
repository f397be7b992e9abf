// Does the engine's part of loading a level: builds the objects its scene would hold, with the
// components and Inspector values a scene would give them. There is no art, so nothing has a mesh.
using System.Collections.Generic;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using SavedData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds a fresh Level into the static current field each time a scene loads. Build is the hook
/// the engine calls, and Create makes every object the scripts expect: prefabs, labels, buttons,
/// paths and spawners, each wired into its components. The static endless and mouse flags must be
/// set before the load, because Create reads them to choose the spawner and the input mode. The
/// helper methods each make one kind of object. Button also records each button it makes in
/// buttons, which Play reads along with the other public fields.
/// </summary>
public class Level
{
    /// <summary>
    /// endless picks the TriSpawner over the fixed waves, and mouse turns off the touch handler's
    /// Android mode; Play.Start sets both before the scene is built.
    /// </summary>
    public static bool endless, mouse;
    /// <summary>
    /// The level built by the latest load; Play reads its fields to press buttons and describe the
    /// screen.
    /// </summary>
    public static Level current;

    public TowerGameMaster gm;
    public TowerGUI gui;
    public MyTouchHandler touch;
    public TowerButtonsTransition buttonAnim;
    public PausePanelTransition pause;
    public LevelEndTransition end;
    public MasterSpawner waves;
    public TriSpawner spawner;
    public TDSpawn[] spawns;
    public BuildPlace[] spots;
    public GameObject baseObject, startPanel, tutorial, pausePanel, endPanel;
    /// <summary>
    /// Keyed by the short name passed to Button ("apc", "pause", "next" and so on); Play.Press uses
    /// it to check whether a button is on the screen.
    /// </summary>
    public readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();

    /// <summary>Every level is laid out alike; the scene name only has to end in the level's digit.</summary>
    public static void Build(string sceneName)
    {
        // A new instance on every load, so current never points at objects of a scene that has
        // been dropped.
        current = new Level();
        current.Create();
    }

    void Create()
    {
        gm = Make("GameMaster", "GameMaster").AddComponent<TowerGameMaster>();
        gm.startingAmountOfCoins = 200;
        gm.startingAmountOfHealth = 10;
        gm.MaxTowerLevel = 3;
        // Bare Text objects with no canvas; Play.Screen prints the Money and Hearts text from
        // them.
        gm.Hearts = Label("Hearts");
        gm.Money = Label("Money");
        gm.Wave = Label("Wave");
        gm.buttonSound = new AudioClip { name = "button" };

        gui = Make("GUI", "GUIScript").AddComponent<TowerGUI>();
        gui.Apc_Cost = Label("APC cost");
        gui.Tank_Cost = Label("Tank cost");
        gui.ArmoredCar_Cost = Label("Armored car cost");
        gui.Sell_Cost = Label("Sell amount");

        // As a prefab root it is never active in the hierarchy, so the engine sends it no Update
        // and tag searches skip it; only the clones that towers instantiate take part, with their
        // 0.3 trigger sphere.
        GameObject bullet = Prefab("Bullet");
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<Rigidbody>();
        Shape(bullet, 0.3f, true);
        // Each cost and range array holds three values, one per prefab, because Towers makes as
        // many prefabs as there are ranges; the damage array passed with them must be at least
        // that long.
        MasterBuilings models = Make("Tower models", "TowerModels").AddComponent<MasterBuilings>();
        models.emptyTower = Prefab("Empty tower");
        models.APC_Cost = new[] { 50, 75, 100 };
        models.APC_Range = new[] { 5, 6, 7 };
        // For example, the second APC prefab gets a range trigger of radius 6 and damage 15, while
        // all three APC prefabs share a fire rate of 0.5.
        models.APC_prefabs = Towers(models.APC_Range, new[] { 10f, 15f, 20f }, 0.5f, bullet);
        models.Tank_Cost = new[] { 80, 100, 140 };
        models.Tank_Range = new[] { 6, 7, 8 };
        models.Tank_prefabs = Towers(models.Tank_Range, new[] { 25f, 40f, 60f }, 1.2f, bullet);
        models.ArmorCar_Cost = new[] { 40, 60, 80 };
        models.ArmorCar_Range = new[] { 4, 5, 6 };
        models.ArmorCar_prefabs = Towers(models.ArmorCar_Range, new[] { 6f, 9f, 12f }, 0.3f, bullet);

        GameObject transitions = Make("Transitions", "Transitions");
        buttonAnim = transitions.AddComponent<TowerButtonsTransition>();
        // Each call also registers its button under its short name. All five start hidden, and
        // Play.Screen takes the apc button being active as the sign that the tower buttons are up.
        buttonAnim.TowerButtons = new[] { Button("apc", null), Button("tank", null), Button("car", null), Button("upgrade", null), Button("sell", null) };
        foreach (GameObject towerButton in buttonAnim.TowerButtons)
        {
            towerButton.SetActive(false);
        }
        pause = transitions.AddComponent<PausePanelTransition>();
        // The chained assignment stores the panel both in the transition and in this Level, where
        // Play.Screen checks it.
        pause.pausePanel = pausePanel = Make("Pause panel");
        // Has no parent, so it stays active and pressable throughout; it is made only so that
        // Press can find it.
        Button("pause", null);
        end = transitions.AddComponent<LevelEndTransition>();
        end.GameOverPanel = endPanel = Make("Level end panel");
        end.StarCompleteColor = new Color(1, 0.85f, 0);
        end.StarFailColor = new Color(0.3f, 0.3f, 0.3f);
        // Three stars under the end panel with IDs 0, 1 and 2; Play.Screen reads each child
        // Image's colour and compares it with StarCompleteColor.
        for (int id = 0; id < 3; id++)
        {
            GameObject star = Make("Star " + id, ImportantStrings.t_Star, Vector3.zero, endPanel.transform);
            star.AddComponent<Image>();
            star.AddComponent<StarHandler>().StarID = id;
        }
        // As a child of the end panel, this button counts as on the screen only while that panel
        // is active, because activeInHierarchy walks up through the parents.
        Button("next", endPanel.transform);

        Make("TM", "TM").AddComponent<TransitionManager>();
        // The camera hangs 20 units above the origin; Play's screen mapping converts world x and z
        // relative to this position.
        GameObject mainCamera = Make("Main Camera", "MainCamera", new Vector3(0, 20, 0));
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<AudioSource>();
        touch = mainCamera.AddComponent<MyTouchHandler>();
        // Pans the view by about as much as the finger moved on the screen.
        touch.CameraMoveSpeed = 2.5f;
        // Matches how Play.Pointer delivers input: touches when mouse is off, the mouse fields
        // when it is on.
        touch.androidBuild = !mouse;
        Make("EventSystem").AddComponent<EventSystem>();

        // Two spawns whose paths meet and end at the base.
        GameObject[] sharedPath = { Make("Node", "Untagged", new Vector3(0, 0, 6)), Make("Node", "Untagged", new Vector3(0, 0, -6)), Make("Node", "Untagged", new Vector3(16, 0, -6)) };
        spawns = new[] { Spawn("West spawn", -18, 6, sharedPath), Spawn("North spawn", 0, 14, sharedPath) };
        // Placed on the last path node, so that enemies reaching the end of the path enter its 3
        // by 2 by 3 trigger.
        baseObject = Make("Base", "Untagged", new Vector3(16, 0, -6));
        baseObject.AddComponent<BaseDamage>();
        BoxCollider baseTrigger = baseObject.AddComponent<BoxCollider>();
        baseTrigger.size = new Vector3(3, 2, 3);
        baseTrigger.isTrigger = true;

        // The ground under everything, so that every tap hits something.
        Make("Ground", "Untagged", new Vector3(0, -1, 0)).AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        // Each spot gets a 2 by 2 box collider; Play.Spots numbers them from 1 in this order.
        spots = new[] { Spot(-6, 2), Spot(4, 0), Spot(8, -10) };

        startPanel = Make("Start panel");
        // The start button is a child of the start panel, so it can be pressed only while that
        // panel is active.
        Button("start", startPanel.transform);
        tutorial = Make("Tutorial");
        TutorialHandler tutorialHandler = tutorial.AddComponent<TutorialHandler>();
        tutorialHandler.tutorialHolder = tutorial;
        // Only the first tutorial panel starts visible; Play.Screen lists whichever panels are
        // active.
        tutorialHandler.tutorialGOs = new[] { Make("Tutorial panel 1", "Untagged", Vector3.zero, tutorial.transform), Make("Tutorial panel 2", "Untagged", Vector3.zero, tutorial.transform), Make("Tutorial panel 3", "Untagged", Vector3.zero, tutorial.transform) };
        tutorialHandler.tutorialGOs[1].SetActive(false);
        tutorialHandler.tutorialGOs[2].SetActive(false);

        // The arguments are speed, health, worth and damage: a soldier moves at 3, has 30 health,
        // gives 10 and takes 1 from the base.
        GameObject soldier = Enemy("Soldier", 3, 30, 10, 1), brute = Enemy("Brute", 2, 80, 25, 2);
        GameObject spawning = Make("Spawner");
        // Endless mode returns before waves is set, so waves stays null; Play's start button uses
        // that to decide which spawner to start.
        if (endless)
        {
            spawner = spawning.AddComponent<TriSpawner>();
            spawner.zombies = new[] { soldier, brute };
            spawner.timeBetweenZombies = 3;
            spawner.timeUntilWave = 10;
            return;
        }
        waves = spawning.AddComponent<MasterSpawner>();
        // The first wave comes from the west spawn: three soldiers after a delay of 2, spaced 1.5
        // apart, then one brute after a delay of 1.
        waves.numberOfWaves.Add(Wave(spawns[0], SubWave(soldier, 3, 2, 1.5f), SubWave(brute, 1, 1, 0)));
        waves.numberOfWaves.Add(Wave(spawns[1], SubWave(soldier, 4, 3, 1)));
    }

    /// <summary>
    /// The position is set while the object has no parent, and SetParent keeps world positions, so
    /// position is always in world space even for children.
    /// </summary>
    static GameObject Make(string name, string tag = "Untagged", Vector3 position = default, Transform parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        go.transform.SetParent(parent);
        return go;
    }

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Make(name, tag);
        // Only the root is flagged; its children count as inactive because activeInHierarchy walks
        // up to it. Engine.Clone does not copy the flag, so clones are live.
        go.isPrefab = true;
        return go;
    }

    static Text Label(string name) => Make(name).AddComponent<Text>();

    GameObject Button(string name, Transform parent)
    {
        GameObject go = Make(name + " button", "Untagged", Vector3.zero, parent);
        go.AddComponent<Button>();
        // Stores and returns the object; a repeated name overwrites the earlier entry.
        return buttons[name] = go;
    }

    static void Shape(GameObject go, float radius, bool trigger)
    {
        SphereCollider shape = go.AddComponent<SphereCollider>();
        shape.radius = radius;
        shape.isTrigger = trigger;
    }

    /// <summary>One prefab a level; each tower's range trigger has the radius its type lists for that level.</summary>
    static GameObject[] Towers(int[] ranges, float[] damage, float fireRate, GameObject bullet)
    {
        var prefabs = new GameObject[ranges.Length];
        for (int level = 0; level < ranges.Length; level++)
        {
            prefabs[level] = Prefab("Tower");
            BasicTower tower = prefabs[level].AddComponent<BasicTower>();
            tower.bulletPrefab = bullet;
            tower.damage = damage[level];
            tower.fireRate = fireRate;
            // The trigger's radius is the range for that level, and it is through this trigger
            // that BasicTower receives OnTriggerEnter for enemies.
            Shape(prefabs[level], ranges[level], true);
        }
        return prefabs;
    }

    static GameObject Enemy(string name, float speed, float health, int worth, int damage)
    {
        GameObject go = Prefab(name, "Enemy");
        TDEnemy enemy = go.AddComponent<TDEnemy>();
        enemy.speed = speed;
        enemy.rotationSpeed = 4;
        enemy.health = health;
        enemy.worth = worth;
        enemy.damage = damage;
        go.AddComponent<Animator>();
        // A solid 0.5 sphere that tower range triggers and the base trigger can detect.
        Shape(go, 0.5f, false);
        return go;
    }

    static TDSpawn Spawn(string name, float x, float z, GameObject[] sharedPath)
    {
        TDSpawn spawn = Make(name, "Spawn", new Vector3(x, 0, z)).AddComponent<TDSpawn>();
        spawn.path.Add(Make("Node", "Untagged", new Vector3(x, 0, z)));
        // Both spawns hold the same node objects, so moving a shared node changes both paths.
        spawn.path.AddRange(sharedPath);
        return spawn;
    }

    static BuildPlace Spot(float x, float z)
    {
        GameObject go = Make("Build spot", "BuildPlace", new Vector3(x, 0, z));
        go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        // A child at the spot's position; Play.Screen finds it even while hidden and reports its
        // scale when it is shown.
        Make("Range ring", "Range", go.transform.position, go.transform).AddComponent<BuildingRange>();
        return go.AddComponent<BuildPlace>();
    }

    static MasterSpawner.Wave Wave(TDSpawn from, params MasterSpawner.subWave[] subWaves)
    {
        // The wave records the spawn's GameObject, not the TDSpawn component.
        var wave = new MasterSpawner.Wave { spawnLoc = from.gameObject };
        wave.SubWaves.AddRange(subWaves);
        return wave;
    }

    static MasterSpawner.subWave SubWave(GameObject enemy, float count, float delay, float between) =>
        new MasterSpawner.subWave { enemyPrefab = enemy, numOfEnemies = count, delayStart = delay, inBetweenEnemies = between };
}
