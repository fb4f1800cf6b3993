/*
 * Keeps the score, its two on-screen copies and a scrollbar used as a level-up meter. Item pickups
 * fill the bar. A full bar pauses time, counts a level-up and opens the level panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    public long score;
    public TMP_Text[] scoretext;
    private double lastTime;
    public Scrollbar scroll;
    public GameObject level;
    public int leveluptime;
    public GameObject showPo;
    public Duration duration;
    public int extralife;
    public float extraPoint;
    public TMP_Text extratext;
    public int extraScore;
    public AudioClip getItem;
    public AudioSource soundGetItem;

    public float con = 0.2f;
        // Start is called before the first frame update

    void Start()
    {
        soundGetItem.clip = getItem;
        soundGetItem.playOnAwake = false;
    }
    void Update()
    {

        scroll.value = 0;
        if (Time.time - lastTime >= 1)
        {
            // Added once per second of scaled time, so none is added while paused. At 2500 points
            // with no extraScore, that is 1 + 2 = 3.
            score+= 1+score/1000 + extraScore;
            lastTime = Time.time;
        }
        scoretext[0].text = score.ToString();
        scoretext[1].text = score.ToString();
        extratext.text = extralife.ToString();
        if (scroll.size >= 1)
        {
            scroll.size = 0;
            Time.timeScale = 0;
            leveluptime++;
            level.SetActive(true);
            // con starts at 0.2 and loses 0.01 per level-up until it is no longer above 0.05, so
            // later bars need more pickups.
            if(con>0.05f)
            {
                con-=0.01f;
            }
        }
        if( leveluptime%5==3)
        {
            showPo.SetActive(true);
        } else 
        {
            showPo.SetActive(false);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Item"))
        {
            Destroy(collision.gameObject);
            score += 10 + extraScore;
            if(score>1000)
            {
                // Integer division makes this about 2%. At 1500 points, the +10 gives 1510, then
                // 15 * 2 = 30 more gives 1540.
                score += score/100*2 + extraScore;
            }
            scroll.size += con + extraPoint;
            this.soundGetItem.Play();
        }
    }
}
