// Builds in code what Unity's scenes would hold (the scene files are not written), out of src/'s
// real classes, with their fields wired as Unity's loader would.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Open registers three builders as scenes 0 to 2 (menu, game, sample), then gives the index to
/// Engine.Load, which runs the builder with activation messages held back and afterwards sends
/// OnEnable to each active root. Each builder creates GameObjects, adds src/ components and fills
/// their fields, directly or through Engine.Set for private ones. The game builder makes the
/// player, the HUD, hidden panels and prompts, takes items, spikes, bombs, shields and ten enemy
/// kinds out of the scene as prefabs, and then wires the components to one another. No script code
/// runs during building, so the order of the wiring steps does not matter.
/// </summary>
public static class Scenes
{
    // Objects that the screen lists as panels while they are active.
    public static readonly string[] panels = { "Menu", "HUD", "LevelUp", "Pause", "Death", "Sample" };

    // What the program does when it starts: fills the build settings and opens scene index.
    public static void Open(int index)
    {
        // The engine's state is static, so Open resets the build list, quit flag, held keys and
        // time scale; without this, a second Open would inherit them. The list must be filled
        // before Load, which indexes it.
        Engine.buildSettings.Clear();
        Engine.buildSettings.AddRange(new System.Action[] { MenuScene, GameScene, SampleScene });
        Engine.quit = false;
        Engine.held.Clear();
        Time.timeScale = 1;
        Engine.Load(index);
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        // A new GameObject joins the running scene in its constructor. SetActive sends no message
        // while a scene is being built, so an inactive object made here stays quiet until
        // something later activates it.
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent;
        g.SetActive(active);
        return g;
    }

    static TextMeshProUGUI Label(string name, Transform parent, string text, bool active = true)
    {
        var label = Make(name, parent, active: active).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static GameObject Box(GameObject g, bool trigger)
    {
        g.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return g;
    }

    /// <summary>
    /// Each call adds count separate AudioSource components to the same object.
    /// </summary>
    static AudioSource[] Sources(GameObject g, int count) => Enumerable.Range(0, count).Select(_ => g.AddComponent<AudioSource>()).ToArray();

    static AudioClip[] Clips(int count) => Enumerable.Range(0, count).Select(_ => new AudioClip()).ToArray();

    static void MenuScene() => Make("Menu").AddComponent<Menu>();

    static void SampleScene()
    {
        var sample = Make("Sample").AddComponent<DropdownSample>();
        var plain = Make("Dropdown", sample.transform).AddComponent<TMP_Dropdown>();
        var placeholder = Make("DropdownWithPlaceholder", sample.transform).AddComponent<TMP_Dropdown>();
        // A value of -1 is what Program.Screen prints as nothing chosen.
        placeholder.value = -1;
        // Set finds the field by name, private ones included; a misspelled name makes GetField
        // return null, so SetValue throws NullReferenceException.
        Engine.Set(sample, "text", Label("Result", sample.transform, ""));
        Engine.Set(sample, "dropdownWithoutPlaceholder", plain);
        Engine.Set(sample, "dropdownWithPlaceholder", placeholder);
    }

    static void GameScene()
    {
        var camera = Make("Main Camera");
        // The camera sits 10 units back on z; only x and y count for the screen and for overlaps.
        camera.transform.position = new Vector3(0, 0, -10);
        var cam = camera.AddComponent<Camera>();

        var player = Box(Make("Player", tag: "Player"), false);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<SpriteRenderer>().color = Color.blue;
        var move = player.AddComponent<Player>();
        var power = player.AddComponent<Power>();
        // The aura is a trigger child of the player that starts inactive; since a child keeps its
        // local position, it moves with the player.
        var aura = Box(Make("Aura", player.transform, "Aurakill", false), true);
        var collector = Box(Make("Collector", player.transform), true);
        // Scale 3 makes the collector a 3 by 3 box around the player. An item of scale 1 overlaps
        // it while each axis distance is under (3 + 1) / 2 = 2, so an item 1.9 units away in x
        // counts.
        collector.transform.localScale = new Vector3(3, 3, 1);
        var score = collector.AddComponent<Score>();

        var hud = Make("HUD");
        var scoreText = Label("Score", hud.transform, "0");
        var lives = Label("Lives", hud.transform, "0");
        var bar = Make("XP", hud.transform).AddComponent<Scrollbar>();
        var runReady = Label("RunReady", hud.transform, "run ready", false).gameObject;
        var slowReady = Label("SlowTimeReady", hud.transform, "slow time ready", false).gameObject;
        var shields = Label("Shields", hud.transform, "0", false);
        var powerNext = Label("PowerNext", hud.transform, "power next", false).gameObject;

        var death = Make("Death", active: false);
        death.AddComponent<DeathButton>();
        var finalScore = Label("FinalScore", death.transform, "0");
        var pause = Make("Pause", active: false);
        pause.AddComponent<Pause>().pause = pause;

        // The templates that Battle sets the letter on, copies and activates.
        var prompt = Make("Prompt", active: false);
        // Duration sits on the Prompt object itself and gets its camera, death panel, score and
        // player from here.
        var duration = prompt.AddComponent<Duration>();
        var letter = prompt.AddComponent<TextMeshProUGUI>();
        duration.cam = cam;
        duration.death = death;
        duration.show = prompt;
        duration.score = score;
        duration.player = player.transform;
        var deadly = Make("DeadlyPrompt", active: false);
        var deadlyLetter = deadly.AddComponent<TextMeshProUGUI>();

        // Prefabs: outside the scene, they only serve as originals to copy.
        var item = Engine.Prefab(Box(Make("Item", tag: "Item"), true));
        // Spike carries AutoRemove, so each copy made from it has one too.
        var spike = Engine.Prefab(Box(Make("Spike", tag: "Spike"), true));
        spike.AddComponent<AutoRemove>();
        // The Bomb component is kept because Reward needs it, while Power is given its GameObject.
        var bomb = Engine.Prefab(Box(Make("Bomb", tag: "Aurakill"), true)).AddComponent<Bomb>();
        var shield = Engine.Prefab(Box(Make("Shield", tag: "Shield"), true));
        // Scale 2 gives each shield copy a 2 by 2 box.
        shield.transform.localScale = new Vector3(2, 2, 1);
        // Move type, immu and battle of each enemy; SpawnEnemies draws from more of them as the score grows.
        var kinds = new[] { (1, false, false), (1, true, false), (2, false, false), (3, false, false), (4, false, false),
            (1, false, true), (3, true, false), (2, false, true), (1, true, true), (4, true, false) };
        // Each tuple becomes prefab Enemy0 to Enemy9, with its own three clips and sources. When
        // Instantiate copies an enemy, fields that point into the prefab are redirected to the
        // copy. Prompt, score, power, death, the HUD and the other objects outside the prefab stay
        // shared by every clone.
        var enemies = kinds.Select((kind, i) =>
        {
            var enemy = Engine.Prefab(Box(Make("Enemy" + i, tag: "Enemy"), false));
            enemy.AddComponent<Rigidbody2D>();
            var enemyMove = enemy.AddComponent<EnemyMove>();
            enemyMove.player = player.transform;
            enemyMove.type = kind.Item1;
            enemyMove.score = score;
            var battle = enemy.AddComponent<Battle>();
            (battle.immu, battle.battle) = (kind.Item2, kind.Item3);
            battle.clip = Clips(3);
            battle.source = Sources(enemy, 3);
            battle.show = prompt;
            battle.text = letter;
            battle.score = score;
            battle.power = power;
            battle.dura = duration;
            battle.dieWord = deadly;
            battle.dieText = deadlyLetter;
            battle.death = death;
            battle.showtext = hud;
            return enemy;
        }).ToArray();

        // The camera object also carries the two spawners, so they run as long as the camera does.
        var cameraMove = camera.AddComponent<CameraMove>();
        cameraMove.player = player.transform;
        cameraMove.source = camera.AddComponent<AudioSource>();
        cameraMove.clip = new AudioClip();
        var spawnEnemies = camera.AddComponent<SpawnEnemies>();
        spawnEnemies.player = player.transform;
        spawnEnemies.enemy = enemies;
        spawnEnemies.score = score;
        var spawnItem = camera.AddComponent<SpawnItem>();
        spawnItem.item = item;
        spawnItem.player = player.transform;

        move.pause = pause;
        move.power = power;
        move.showrun = runReady;
        move.score = score;
        move.showSlowTime = slowReady;

        power.circle = aura;
        power.spike = spike;
        power.shield = shield;
        power.bomb = bomb.gameObject;
        power.shieldtext = shields;
        power.shieldshow = shields.gameObject;
        // The player gets four AudioSources next to the Rigidbody2D and collider, each paired by
        // index with one of four clips.
        power.source = Sources(player, 4);
        power.clip = Clips(4);

        // The level-up panel starts inactive; its Levelup and Reward components run only once it
        // is activated.
        var level = Make("LevelUp", active: false);
        // The score text is written to both the HUD label and the death panel's final score.
        score.scoretext = new TMP_Text[] { scoreText, finalScore };
        score.scroll = bar;
        score.level = level;
        score.showPo = powerNext;
        score.duration = duration;
        score.extratext = lives;
        score.getItem = new AudioClip();
        score.soundGetItem = collector.AddComponent<AudioSource>();

        var levelup = level.AddComponent<Levelup>();
        levelup.score = score;
        levelup.powers = power;
        levelup.source = Sources(level, 2);
        levelup.clip1 = new AudioClip();
        levelup.clip2 = new AudioClip();
        // Choice1 to Choice3 get reward types 0, 1 and 2, and each shares the same Levelup, panel,
        // player and power references.
        var choices = Enumerable.Range(0, 3).Select(i =>
        {
            var choice = Make("Choice" + (i + 1), level.transform);
            var reward = choice.AddComponent<Reward>();
            reward.levelup = levelup;
            reward.type = i;
            reward.level = level;
            reward.player = move;
            reward.duration = duration;
            reward.spawnItem = spawnItem;
            reward.collectPlayer = collector;
            reward.power = power;
            reward.cam = cam;
            reward.bomb = bomb;
            return choice.AddComponent<TextMeshProUGUI>();
        }).ToArray();
        (levelup.button1, levelup.button2, levelup.button3) = (choices[0], choices[1], choices[2]);
    }
}
