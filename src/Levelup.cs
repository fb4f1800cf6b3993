using System.Collections.Generic;
using UnityEngine;
using TMPro;

// Script for level up script
public class Levelup : MonoBehaviour
{
    // Dict for change text when get
    Dictionary<int, string> allReward = new Dictionary<int, string>()
    {
        // If key start from 0 to 20
        {0, "Speed up"},
        {1, "Slow skill check"},
        {2, "Increase size skill check"},
        {3, "Increase range of collecting item"},
        {4, "Increase view"},
        {5, "Increase size player"},
        {6, "Receive more score"},

        // If key start from 21 to 30
        {21, "Increase size of spike"},
        {22, "Decrease cooldown Drop spike"},
        {23, "Increase number of spike"},

        // If key start from 31 to 40
        {31, "Increase aura time"},
        {32, "Increase size aura"},
        {33, "Decrease cooldown Aura attack"},

        // If key start from 41 to 50
        {41, "Increase area bomb exposion"},
        {42, "Increase time of exposion"},
        {43, "Decrease cooldown Create bomb"},

        // If key start from 51 to 60
        {51, "Decrease cooldown Auto shield"},

        // If key start from 61 to 70
        {61, "Decrease cooldown Auto aura"},

        // If key start from 71 to 80
        {71, "Ability can kill some type enemy"},
        {72, "Can run"},
        {73, "Can Slowtime"},

        // If key start from 81 to 90
        {81, "Decrease cooldown Invisible"},
        {82, "Increase Invisible time"},
    };

    Dictionary<int, string> allPower = new Dictionary<int, string>()
    {
        // Change text
        {0, "Aura attack"},
        {1, "Drop spike"},
        {2, "Auto shield"},
        {3, "Auto aura when skill check"},
        {4, "Create bomb when skill check"},
        {5, "Get extra life"},
        {6, "Increase XP"},
        {7, "Add random skill in level up select"},
        {8, "Increase number of shield"},
        {9, "Gain more score"},
        {10, "Get Invisible when skill check"},
    };

    public List<int> start = new List<int>() { 0, 1, 2, 3, 4, 5, 6 };
    List<int> spike = new List<int>() { 21, 22, 23 };
    List<int> aura = new List<int>() { 31, 32 };
    List<int> aurakill = new List<int>() { 33 };
    List<int> bomb = new List<int>() { 41, 42, 43 };
    List<int> autoprotect = new List<int>() { 51 };
    List<int> autoaura = new List<int>() { 61 };
    List<int> invisible = new List<int>() { 81, 82 };
    /// <summary>
    /// Id 8 is left out of the power draw.
    /// </summary>
    public List<int> pow = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 9, 10 };
    public List<int> luckyDraw = new List<int>() { 71, 72, 73 };

    // if index is 0
    public TMP_Text button1;
    // if index is 1
    public TMP_Text button2;
    // if index is 2
    public TMP_Text button3;

    // Key list in level up
    int[] rewardIndex = new int[3];
    int[] powerIndex = new int[3];
    public int[] rand = new int[3];
    public int[] rand2 = new int[3];
    public Score score;
    public Power powers;

    public AudioSource[] source;
    public AudioClip clip1;
    public AudioClip clip2;

    // Start is called before the first frame update
    void Start()
    {
        // Set up clip song
        source[0].clip = clip1;
        source[1].clip = clip2;
        source[0].playOnAwake = false;
        source[1].playOnAwake = false;
    }

    private void OnEnable()
    {
        // When leveling
        source[0].Play();
        // Untagging the player halts enemies during selection; OnDisable restores the tag.
        powers.tag = "Untagged";
        List<int> all = new List<int>();
        all.AddRange(start);

        // Create random reward pool from the powers already owned
        if (powers.haveAura)
        {
            all.AddRange(aura);
        }
        if (powers.haveSpike)
        {
            all.AddRange(spike);
        }
        if (powers.haveBomb)
        {
            all.AddRange(bomb);
        }
        if (powers.speed[0] > 0)
        {
            all.AddRange(aurakill);
        }
        if (powers.autoAura)
        {
            all.AddRange(autoaura);
        }
        if (powers.speed[2] > 0)
        {
            all.AddRange(autoprotect);
        }
        if (powers.haveInvisible)
        {
            all.AddRange(invisible);
        }

        // Every fifth level, when leveluptime % 5 is 4, offers new powers instead of upgrades.
        if (score.leveluptime % 5 == 4)
        {
            // Update UI when leveling (Reward power)
            powerIndex[0] = Random.Range(0, pow.Count);
            rand2[0] = pow[powerIndex[0]];
            // Picks three distinct indexes; each pool needs at least three entries or this loops
            // forever.
            do
            {
                powerIndex[1] = Random.Range(0, pow.Count);
            } while (powerIndex[0] == powerIndex[1]);
            rand2[1] = pow[powerIndex[1]];
            do
            {
                powerIndex[2] = Random.Range(0, pow.Count);
            } while (powerIndex[0] == powerIndex[2] || powerIndex[1] == powerIndex[2]);
            rand2[2] = pow[powerIndex[2]];
        } else
        {
            // Update UI when leveling (Reward other than power)
            rewardIndex[0] = Random.Range(0, all.Count);
            rand[0] = all[rewardIndex[0]];
            do
            {
                rewardIndex[1] = Random.Range(0, all.Count);
            } while (rewardIndex[0] == rewardIndex[1]);
            rand[1] = all[rewardIndex[1]];
            do
            {
                rewardIndex[2] = Random.Range(0, all.Count);
            } while (rewardIndex[0] == rewardIndex[2] || rewardIndex[1] == rewardIndex[2]);
            rand[2] = all[rewardIndex[2]];
        }
    }

    private void OnDisable()
    {
        // Play song when level down
        source[1].Play();
        powers.tag = "Player";
    }

    // Update is called once per frame
    void Update()
    {
        // Change text in scene
        if (score.leveluptime % 5 == 4)
        {
            // rand2 and rand are filled in OnEnable, so the text is read from the latest draw.
            button1.text =  allPower[rand2[0]];
            button2.text =  allPower[rand2[1]];
            button3.text =  allPower[rand2[2]];
        }
        else
        {
            button1.text = allReward[rand[0]];
            button2.text = allReward[rand[1]];
            button3.text = allReward[rand[2]];
        }
    }
}
