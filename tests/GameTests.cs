/*
 * Tests the game end to end by sending text commands through Program.Do and reading the lines of
 * Program.Screen, the live objects in Engine.Objects and fields on their components. Each test
 * first opens a scene with Scenes.Open, since every helper looks its objects up in whatever scene
 * is open. Play is the shared loop: in short steps it answers prompts and level-ups, steers
 * towards items or just waits, until a condition holds. Many tests set component fields directly,
 * such as score, lives, cooldown timers or unlock flags, to reach a state without playing up to
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test opens the start's scenes and drives them with the start's commands.
public class GameTests
{
    /// <summary>
    /// Returns null when no active object has the name; LastOrDefault takes the last match in
    /// Engine.Objects order.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.LastOrDefault(g => g.name == name && g.activeInHierarchy);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static Score Score => Get<Score>("Collector");
    static Power Power => Get<Power>("Player");
    /// <summary>
    /// Unlike Find, this skips the activeInHierarchy check, so it reaches the LevelUp object while
    /// its panel is hidden; First throws if none exists.
    /// </summary>
    static Levelup Levelup => Engine.Objects.First(g => g.name == "LevelUp").GetComponent<Levelup>();
    static Vector3 PlayerAt => Find("Player").transform.position;
    /// <summary>
    /// Matches by prefix on each screen line, so Shows("panels: HUD") is also true for "panels:
    /// HUD, Death"; tests that need the exact set check the longer line or its negation.
    /// </summary>
    static bool Shows(string line) => Program.Screen().Split('\n').Any(l => l.StartsWith(line));

    static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            // A non-null return from Program.Do fails the test at that command, and the commands
            // after it are not sent.
            Assert.Null(Program.Do(command));
        }
    }

    // The lowercase letter that the screen shows for a prompt, or null.
    static string Letter(string prompt) =>
        Program.Screen().Split('\n').FirstOrDefault(l => l.StartsWith(prompt + ": "))?.Split(' ')[1].ToLower();

    // What a player types now: the prompt's letter, or 1 for a level-up; else null.
    static string Answer() =>
        Letter("Prompt(Clone)") is string letter ? "type " + letter : Shows("panels: HUD, LevelUp") ? "type 1" : null;

    // Plays in short steps until done holds: answers prompts and level-ups when type is set, and
    // steers towards the nearest item when steer is set.
    static void Play(System.Func<bool> done, bool type = true, bool steer = false)
    {
        for (int i = 0; !done(); i++)
        {
            // Caps the loop at 1000 rounds; where each round is a 0.05 s hold or wait, that is at
            // most 50 s of game time.
            Assert.True(i < 1000, "timed out");
            // The nearest Item is chosen by flat x/y distance; it stays null when steer is off or
            // no item exists.
            var item = steer ? Engine.Objects.Where(g => g.CompareTag("Item")).OrderBy(g => Distance(g.transform.position, PlayerAt)).FirstOrDefault() : null;
            // Typing comes before steering, so steering only happens between prompts.
            if (type && Answer() is string answer)
            {
                Do(answer);
            }
            else if (item is not null)
            {
                var d = item.transform.position - PlayerAt;
                // Moves diagonally by the signs of the offset, and a zero offset counts as left or
                // down; for d = (2, -1) this sends "hold D+S 0.05".
                Do($"hold {(d.x > 0 ? "D" : "A")}+{(d.y > 0 ? "W" : "S")} 0.05");
            }
            else
            {
                Do("wait 0.05");
            }
        }
    }

    static string[] Choices() => new[] { "Choice1", "Choice2", "Choice3" }.Select(c => Get<TMPro.TMP_Text>(c).text).ToArray();

    /// <summary>
    /// Ignores z, so depth never affects which item or enemy counts as nearest.
    /// </summary>
    static float Distance(Vector3 a, Vector3 b) => (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

    // Copies one of SpawnEnemies' prefabs to the right of the player, as a wave would.
    static GameObject Enemy(int kind, float dx = 3) =>
        Object.Instantiate(Get<SpawnEnemies>("Main Camera").enemy[kind], PlayerAt + new Vector3(dx, 0), Quaternion.identity);

    /// <summary>
    /// Plays with typing off so the prompt stays open once it appears; returns the enemy so callers
    /// can check that it is later destroyed.
    /// </summary>
    static GameObject Touch(int kind = 0)
    {
        var enemy = Enemy(kind);
        Play(() => Shows("Prompt(Clone)"), type: false);
        return enemy;
    }

    [Fact]
    public void MenuPlayOpensTheGameAndExitQuits()
    {
        // Scene 0 is the menu and scene 1 the game; the menu is reopened so the Exit button is on
        // screen again.
        Scenes.Open(0);
        Do("click Menu Play");
        Assert.Equal(1, Engine.scene);
        Assert.True(Shows("panels: HUD"));
        Scenes.Open(0);
        Do("click Menu Exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HoldingDMovesThePlayerAndTheCameraFollows()
    {
        Scenes.Open(1);
        Do("hold D 1");
        // The range gives half a unit of slack either side of 5 after one second of holding D.
        Assert.InRange(PlayerAt.x, 4.5f, 5.5f);
        // Exact equality: the camera's x matches the player's with no lag.
        Assert.Equal(PlayerAt.x, Find("Main Camera").transform.position.x);
    }

    [Fact]
    public void ItemsSpawnAndCollectingOneAddsScoreAndExperience()
    {
        Scenes.Open(1);
        // After 1.1 s at least one item exists; one further second then adds exactly one point.
        Do("wait 1.1");
        Assert.True(Engine.Objects.Count(g => g.CompareTag("Item")) > 0);
        long before = Score.score;
        Do("wait 1");
        Assert.Equal(before + 1, Score.score);
        // Steers onto items until the experience bar starts to fill.
        Play(() => Score.scroll.size > 0, type: false, steer: true);
        Assert.True(Score.score >= before + 11);
        // Two items can reach the collector in one step.
        Assert.Equal(0.2f * ((Score.score - before) / 10), Score.scroll.size, 3);
    }

    [Fact]
    public void AWaveSpawnsOutsideTheViewAndClosesIn()
    {
        Scenes.Open(1);
        Play(() => Engine.Objects.Any(g => g.CompareTag("Enemy")), type: false);
        var enemy = Engine.Objects.Single(g => g.CompareTag("Enemy"));
        float far = Distance(enemy.transform.position, PlayerAt);
        Assert.True(far > 7.5f);
        Do("wait 0.5");
        // Closing more than 2 units in 0.5 s means the enemy moves faster than 4 units per second.
        Assert.True(Distance(enemy.transform.position, PlayerAt) < far - 2);
    }

    [Fact]
    public void ATouchStopsTimeAndTypingTheLetterKillsTheEnemy()
    {
        Scenes.Open(1);
        var enemy = Touch();
        // The open prompt holds scaled time at 0 until it is answered.
        Assert.Equal(0, Time.timeScale);
        long before = Score.score;
        Do("type " + Letter("Prompt(Clone)"));
        Assert.True(enemy == null);
        Assert.Equal(before + 10, Score.score);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shows("Prompt(Clone)"));
    }

    [Fact]
    public void APromptRunningOutSpendsALifeOrOpensTheDeathPanel()
    {
        Scenes.Open(1);
        Score.extralife = 1;
        var enemy = Touch();
        // 1.5 s passes while timeScale is 0 and the prompt still runs out, so its countdown does
        // not use scaled time.
        Do("wait 1.5");
        Assert.Equal(0, Score.extralife);
        Assert.True(enemy == null);
        Assert.False(Shows("panels: HUD, Death"));
        Assert.Equal(1, Time.timeScale);
        // With no lives left, the next expiry opens the Death panel and shows the final score.
        Touch();
        Do("wait 1.5");
        Assert.True(Shows("panels: HUD, Death"));
        Assert.True(Shows("FinalScore: "));
    }

    [Fact]
    public void TheImmuneEnemysDeadlyLetterSpendsALifeOrKills()
    {
        Scenes.Open(1);
        Score.extralife = 1;
        var enemy = Touch(1);
        // The deadly letter costs a life just as an expired prompt does.
        Do("type " + Letter("DeadlyPrompt(Clone)"));
        Assert.Equal(0, Score.extralife);
        Assert.True(enemy == null);
        Touch(1);
        Do("type " + Letter("DeadlyPrompt(Clone)"));
        // The panels line begins "panels: Death", without HUD.
        Assert.True(Shows("panels: Death"));
        Assert.False(Shows("DeadlyPrompt(Clone)"));
    }

    [Fact]
    public void AFullBarOffersThreeUpgradesTakenByKeyOrClick()
    {
        Scenes.Open(1);
        var effects = new Dictionary<string, System.Func<float>>
        {
            ["Speed up"] = () => Get<Player>("Player").speed,
            ["Slow skill check"] = () => Score.duration.decre,
            ["Increase size skill check"] = () => Score.duration.multi,
            ["Increase range of collecting item"] = () => Find("Collector").transform.localScale.x,
            ["Increase view"] = () => Get<Camera>("Main Camera").orthographicSize,
            ["Increase size player"] = () => Find("Player").transform.localScale.x,
            ["Receive more score"] = () => Score.extraScore,
        };
        // Key "2" takes index 1 of the choices and clicking Choice3 takes index 2, so slot is the
        // zero-based index of the chosen upgrade.
        foreach (var (take, slot) in new[] { ("type 2", 1), ("click Choice3 Click", 2) })
        {
            // A full bar opens the level-up on the next step and stops time.
            Score.scroll.size = 1;
            Do("wait 0.05");
            Assert.True(Shows("panels: HUD, LevelUp"));
            Assert.Equal(0, Time.timeScale);
            var choices = Choices();
            // All three choices must be distinct names from the table, so the effect looked up
            // below exists.
            Assert.Equal(3, choices.Intersect(effects.Keys).Count());
            float before = effects[choices[slot]]();
            Do(take);
            Assert.NotEqual(before, effects[choices[slot]]());
            Assert.False(Shows("panels: HUD, LevelUp"));
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void ThePowerDrawOffersPowersAndTheAuraKillsAnEnemy()
    {
        Scenes.Open(1);
        var powers = new[] { "Aura attack", "Drop spike", "Auto shield", "Auto aura when skill check", "Create bomb when skill check",
            "Get extra life", "Increase XP", "Add random skill in level up select", "Increase number of shield", "Gain more score",
            "Get Invisible when skill check" };
        // A leveluptime of 3 makes the next level-up a power draw, which the PowerNext line
        // announces.
        Score.leveluptime = 3;
        Do("wait 0.05");
        Assert.True(Shows("PowerNext: power next"));
        // Loops until the aura is owned (speed[0] nonzero), taking Aura attack when offered and
        // the first choice otherwise, for at most 30 draws.
        for (int i = 0; Power.speed[0] == 0; i++)
        {
            Assert.True(i < 30);
            Score.leveluptime = 3;
            Score.scroll.size = 1;
            Do("wait 0.05");
            var choices = Choices();
            Assert.Equal(3, choices.Intersect(powers).Count());
            int aura = System.Array.IndexOf(choices, "Aura attack");
            Do("type " + (aura < 0 ? 1 : aura + 1));
        }
        // The enemy walks in only while time runs and the player is not invisible.
        Play(() => Shows("Aura at") && Time.timeScale == 1 && Find("Player").CompareTag("Player"));
        long before = Score.score;
        // Placed 2.5 units away, within reach of the aura, and killed within 0.1 s for at least
        // the usual 10 points.
        var enemy = Enemy(0, 2.5f);
        Do("wait 0.1");
        Assert.True(enemy == null);
        Assert.True(Score.score >= before + 10);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RunningAndSlowTimeOnceUnlocked()
    {
        Scenes.Open(1);
        // Both skills are unlocked by flag; their ready lines appear on the next step.
        Power.canRun = true;
        Power.canSlowTime = true;
        Do("wait 0.05");
        Assert.True(Shows("RunReady: run ready"));
        Assert.True(Shows("SlowTimeReady: slow time ready"));
        Do("hold D+LeftShift 1");
        // More than 9 units in one second, against about 5 for a plain D hold, shows running is
        // faster.
        Assert.True(PlayerAt.x > 9);
        Assert.False(Shows("RunReady"));
        Do("hold Backspace 0.1");
        // Backspace halves the time scale and starts the slow-time cooldown.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.False(Shows("SlowTimeReady"));
        // The half speed ends before the cooldown does.
        Do("wait 5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shows("SlowTimeReady"));
    }

    [Fact]
    public void EscapePausesContinueResumesAndExitOpensTheMenu()
    {
        Scenes.Open(1);
        Do("hold Escape 0.1");
        Assert.True(Shows("panels: HUD, Pause"));
        Assert.Equal(0, Time.timeScale);
        // The move after Continue proves time runs again.
        Do("click Pause Continue", "hold D 0.5");
        Assert.False(Shows("panels: HUD, Pause"));
        Assert.True(PlayerAt.x > 2);
        Do("hold Escape 0.1", "click Pause Exit");
        Assert.Equal(0, Engine.scene);
        // Reopening play from the menu must leave time running, or the player would not move.
        Do("click Menu Play", "hold D 0.5");
        Assert.True(PlayerAt.x > 2);
    }

    [Fact]
    public void TheDeathPanelReplaysOrOpensTheMenu()
    {
        Scenes.Open(1);
        Touch();
        // The Death panel's Play reloads scene 1 with time running and the panel closed.
        Do("wait 1.5", "click Death Play");
        Assert.Equal(1, Engine.scene);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shows("panels: HUD") && !Shows("panels: HUD, Death"));
        Touch();
        Do("wait 1.5", "click Death Menu");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void TheDropdownSampleShowsAnErrorOrBothValues()
    {
        // Scene 2 holds a dropdown sample; with nothing selected its button reports an error.
        Scenes.Open(2);
        Do("click Sample OnButtonClick");
        Assert.True(Shows("Result: Error: Please make a selection"));
        Do("select Dropdown 1", "select DropdownWithPlaceholder 2", "click Sample OnButtonClick");
        Assert.True(Shows("Result: Selected values: / 1 - 2"));
    }

    [Fact]
    public void KillsAbove1000PointsAddABonus()
    {
        Scenes.Open(1);
        Touch();
        // The score is set after Touch, just before the kill; from 990 a kill adds exactly 10.
        Score.score = 990;
        Do("type " + Letter("Prompt(Clone)"));
        Assert.Equal(1000, Score.score);
        Touch();
        // From 1490 the same kill adds 40, reaching 1530.
        Score.score = 1490;
        Do("type " + Letter("Prompt(Clone)"));
        Assert.Equal(1530, Score.score);
    }

    // The enemies of the next wave, by name.
    static string[] Wave()
    {
        // Snapshots current enemies so only new ones count; Except compares by reference.
        var before = Engine.Objects.Where(g => g.CompareTag("Enemy")).ToList();
        var wave = new List<GameObject>();
        // The lambda stores the new enemies in wave on every check, so the list that ended the
        // loop is returned; prompts are answered along the way.
        Play(() => (wave = Engine.Objects.Where(g => g.CompareTag("Enemy")).Except(before).ToList()).Count > 0);
        return wave.Select(g => g.name).ToArray();
    }

    [Fact]
    public void WavesGrowAndDrawMoreKindsAsTheScoreGrows()
    {
        Scenes.Open(1);
        // At the start score a wave is a single Enemy0.
        Assert.Equal(new[] { "Enemy0(Clone)" }, Wave());
        Score.score = 2500;
        Assert.Contains(Assert.Single(Wave()), new[] { "Enemy0(Clone)", "Enemy1(Clone)" });
        Score.score = 250000;
        // At 250000 points a wave holds six enemies.
        Assert.Equal(6, Wave().Length);
    }

    [Fact]
    public void LevelUpsOfferTheUpgradesOfThePowersOwned()
    {
        Scenes.Open(1);
        Levelup.start.Clear();
        foreach (var (own, offered) in new (System.Action, string[])[]
        {
            (() => Power.haveSpike = true, new[] { "Increase size of spike", "Decrease cooldown Drop spike", "Increase number of spike" }),
            (() => { Power.haveAura = true; Power.speed[0] = 0.2f; }, new[] { "Increase aura time", "Increase size aura", "Decrease cooldown Aura attack" }),
            (() => Power.haveBomb = true, new[] { "Increase area bomb exposion", "Increase time of exposion", "Decrease cooldown Create bomb" }),
            (() => { Power.haveInvisible = true; Power.speed[2] = 0.2f; }, new[] { "Decrease cooldown Invisible", "Increase Invisible time", "Decrease cooldown Auto shield" }),
        })
        {
            // Resets all four ownership flags and both speed slots so each round owns only the
            // power set by own().
            Power.haveSpike = Power.haveAura = Power.haveBomb = Power.haveInvisible = false;
            Power.speed[0] = Power.speed[2] = 0;
            // 0 here, against the 3 that brings a power draw, gives an ordinary level-up.
            Score.leveluptime = 0;
            own();
            Score.scroll.size = 1;
            Do("wait 0.05");
            // Both sides are sorted, so only the set of three names is compared, not their order.
            Assert.Equal(offered.OrderBy(c => c), Choices().OrderBy(c => c));
            Do("type 1");
        }
    }

    [Fact]
    public void EachShieldChargeStopsOneEnemyAndTheLastRemovesTheShield()
    {
        Scenes.Open(1);
        Power.maxShield = 2;
        for (int i = 0; i < 2; i++)
        {
            // A timer value of 11 adds one shield charge per step; two rounds reach maxShield.
            Power.time[2] = 11;
            Do("wait 0.05");
        }
        Assert.True(Shows("Shields: 2"));
        // A battle enemy, whose battle branch must not spend a second charge.
        var enemy = Enemy(5);
        // The battle enemy, spawned 3 units away, is stopped by the shield without a prompt,
        // spending one charge.
        Do("wait 0.3");
        Assert.True(enemy == null);
        Assert.Equal(1, Power.numShield);
        Assert.True(Shows("Shield(Clone)"));
        Assert.Equal(1, Time.timeScale);
        // The second enemy spends the last charge, and the shield object goes with it.
        Enemy(0);
        Do("wait 0.3");
        Assert.Equal(0, Power.numShield);
        Assert.False(Shows("Shield(Clone)"));
    }

    [Fact]
    public void TheAutoBombGrowsOnAnEnemyAndEndsAfterItsTime()
    {
        Scenes.Open(1);
        Power.autoBomb = true;
        // With the bomb timer at 16 and autoBomb set, answering the prompt drops a bomb.
        Power.time[4] = 16;
        Touch();
        Do("type " + Letter("Prompt(Clone)"));
        var bomb = Find("Bomb(Clone)");
        Assert.Equal(1, bomb.transform.localScale.x);
        var enemy = Enemy(0);
        Do("wait 0.3");
        Assert.True(enemy == null);
        // Touching an enemy kills it and grows the bomb from scale 1 to 10.
        Assert.Equal(10, bomb.transform.localScale.x);
        Do("wait 4.5");
        Assert.True(bomb != null);
        // The bomb still exists 4.8 s after the enemy appeared and is gone by 5.5 s.
        Do("wait 0.7");
        Assert.True(bomb == null);
    }

    [Fact]
    public void ASpikeRemovesItselfAfterTwentySeconds()
    {
        Scenes.Open(1);
        Power.numSpike = 1;
        // A timer value of 11 drops one spike on the next step.
        Power.time[1] = 11;
        Do("wait 0.05");
        var spike = Find("Spike(Clone)");
        float start = Time.time;
        for (int i = 0; spike != null; i++)
        {
            Assert.True(i < 500, Program.Screen());
            // Answers any prompt, else moves right in 0.1 s steps; the screen text is the failure
            // message if 500 rounds pass.
            Do(Answer() ?? "hold D 0.1");
        }
        // Time.time measures scaled time, so the window 19.5–20.5 s is in game seconds.
        Assert.InRange(Time.time - start, 19.5f, 20.5f);
    }
}
