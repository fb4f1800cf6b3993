/*
 * Applies the upgrade or power picked on the level-up panel, then sets Time.timeScale back to 1
 * and hides the panel. Each Reward is one slot: type indexes Levelup's rand or rand2 to find the
 * offered id. Typing the digit type + 1 calls Click, and Click can also be called directly. Picks
 * change Power, Player, Duration, Bomb, Score and the camera directly, and edit Levelup's pow,
 * start and luckyDraw lists, which changes the options later panels can offer.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Reward : MonoBehaviour
{
    public Levelup levelup;
    /// <summary>
    /// Slot index into levelup.rand and rand2, and the key digit minus one, so slot 0 answers to 1.
    /// </summary>
    public int type;
    public GameObject level; 
    public Player player;
    public Duration duration;
    public SpawnItem spawnItem;
    public GameObject collectPlayer;
    public Power power;
    public Camera cam;
    public Bomb bomb;


    private void Update()
    {
        // Contains matches anywhere in this frame's typed text, and Update keeps running while
        // Time.timeScale is 0, so the key works on the paused panel.
        if(Input.inputString.Contains((type + 1).ToString()))
        {
            Click();
        }
    }
    public void Click()
    {
        // Score increments leveluptime before opening this panel, so a remainder of 4 means the
        // 4th, 9th, ... level-up offers a power from rand2, as Levelup draws and labels it; all
        // others offer an upgrade from rand.
        if (levelup.score.leveluptime % 5 == 4)
        {
            // Power round. Each one-off unlock removes its own id from levelup.pow so it is not
            // offered again. Ids 5, 6, 8 and 9 stay and can repeat, and 7 stays until luckyDraw
            // runs out.
            switch (levelup.rand2[type])
            {
                case 0:
                    levelup.pow.Remove(0);
                    // Power ids 0 to 4 raise power.speed at their own index by 0.2, and id 10
                    // raises speed[5]. The upgrade ids below raise the same slots by 0.1.
                    power.speed[0] += 0.2f;
                    power.haveAura = true;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 1:
                    levelup.pow.Remove(1);
                    power.numSpike++;
                    power.haveSpike = true;
                    power.speed[1] += 0.2f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 2:
                    power.maxShield++;
                    // Taking the shield power puts id 8 into pow, so later power rounds can offer
                    // more +1 shields. Case 8 never removes itself.
                    levelup.pow.Add(8);
                    levelup.pow.Remove(2);
                    power.speed[2] += 0.2f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 3:
                    levelup.pow.Remove(3);
                    power.autoAura = true;
                    power.haveAura = true;
                    power.speed[3] += 0.2f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 4:
                    levelup.pow.Remove(4);
                    power.autoBomb = true;
                    power.haveBomb = true;
                    power.speed[4] += 0.2f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 5:
                    levelup.score.extralife++;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 6:
                    levelup.score.extraPoint += 0.02f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 7:
                    // Integer Random.Range excludes the upper bound, so ran is a valid index as
                    // long as luckyDraw holds at least one entry. The drawn value moves into
                    // start.
                    int ran = Random.Range(0, levelup.luckyDraw.Count);
                    levelup.start.Add(levelup.luckyDraw[ran]);
                    levelup.luckyDraw.Remove(levelup.luckyDraw[ran]);
                    if(levelup.luckyDraw.Count == 0)
                    {
                        levelup.pow.Remove(7);
                    }
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 8:
                    power.maxShield++;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 9:
                    // Integer halving: at 3000 points half is 1500, so 1500 is added for 4500. At
                    // 1500 points half is 750, so 500 is added for 2000. Halving takes over from
                    // 2002 points.
                    if(levelup.score.score/2 > 1000)
                    {
                        levelup.score.score += levelup.score.score/2;
                    }
                    else
                    {
                        levelup.score.score += 500;
                    }
                    
                    
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 10:
                    levelup.pow.Remove(10);
                    power.haveInvisible = true;
                    power.speed[5] += 0.2f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
            }
        }
        else
        {
            // Upgrade round. An id with no matching case leaves the panel shown and Time.timeScale
            // unchanged.
            switch (levelup.rand[type])
            {
                case 0:
                    player.speed += 1;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 1:
                    // decre only drops while above 1, so it can settle below 1. For example, 1.1
                    // becomes 0.9 and later picks leave it there.
                    if (duration.decre > 1)
                    {
                        duration.decre -= 0.2f;
                    }
                    
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 2:
                    duration.multi += 0.5f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 3:
                    // The two-value Vector3 has z 0, so only the collector's x and y scale grow.
                    collectPlayer.transform.localScale += new Vector3(0.4f, 0.4f);
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 4:
                    // Besides widening the orthographic view, this pick raises decre by 0.2, which
                    // is exactly one step of case 1.
                    cam.orthographicSize += 1;
                    duration.multi += 0.5f;
                    duration.decre += 0.2f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 5:
                    power.transform.localScale += new Vector3(0.2f, 0.2f);
                    player.speed += 1;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 6:
                    levelup.score.extraScore += 2;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 21:
                    power.spike.transform.localScale += new Vector3(0.5f, 0.5f);
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 22:
                    power.speed[1] += 0.1f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 23:
                    power.numSpike++;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 31:
                    power.auraout++;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 32:
                    power.size += 0.2f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 33:
                    power.speed[0] += 0.1f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 41:
                    bomb.size++;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 42:
                    bomb.lenght++;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 43:
                    power.speed[4] += 0.1f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 51:
                    power.speed[2] += 0.1f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 61:
                    power.speed[3] += 0.1f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 71:
                    power.cankill = true;
                    // Ids 71 to 73 take their id out of levelup.start, the list that case 7 fills
                    // from luckyDraw.
                    levelup.start.Remove(71);
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 72:
                    power.canRun = true;
                    levelup.start.Remove(72);
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 73:
                    power.canSlowTime = true;
                    levelup.start.Remove(73);
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 81:
                    power.speed[5] += 0.1f;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
                case 82:
                    power.invisibleTime++;
                    Time.timeScale = 1;
                    level.SetActive(false);
                    break;
            }
        }
    }
    
}
