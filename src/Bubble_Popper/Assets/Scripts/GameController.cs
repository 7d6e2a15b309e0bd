/*
 * Runs the game from GameController.Update: it counts down the clock, spawns bubbles at the bottom
 * of the screen and toggles the menu, instruction and win screens. BubblePop instances write
 * score, secondsLeft, multiplier, multTimeLeft, rushActive and rushTimeLeft directly. Update then
 * counts the multiplier and the rush down and ends the game when time runs out. Each special
 * bubble type has a cooldown flag that a coroutine restores after a fixed delay. Start must cache
 * the Animation component before StartGame uses it.
 */
using UnityEngine;
using System;
using System.Collections;
using TMPro;

public class GameController : MonoBehaviour {
    /// <summary>
    /// One shared generator picks the spawn type, the x position and the spawn interval.
    /// </summary>
    System.Random rand = new System.Random();
    public int score;
    public bool gameActive;

    public GameObject bubbleToSpawn;
    public GameObject bombToSpawn;
    public GameObject doubleToSpawn;
    public GameObject timeBubbToSpawn;
    public GameObject bubbubToSpawn;

    public GameObject menuScreen;
    public GameObject instrScreen;
    public GameObject winScreen;

    public float secondsLeft = 60f;
    public int multiplier = 1;

    public TMP_Text counter;
    public TMP_Text multTxt;
    public float multTimeLeft = 5;
    public TMP_Text timer;

    /// <summary>
    /// The cooldown flags are true when that bubble type may spawn. Update clears a flag on spawn,
    /// and a wait coroutine sets it again.
    /// </summary>
    bool bombActive = true;
    bool doubleActive = true;
    bool timeAddActive = true;
    bool bigBubbleActive = true;

    public float rushTimeLeft = 5;
    public bool rushActive;

    GameController self;
    Animation anim;
    /// <summary>
    /// currTime counts up from the last spawn until it reaches timeBtwBubbles.
    /// </summary>
    float timeBtwBubbles;
    float currTime;

    public void quit()
    {
        Debug.Log("QUIT");
        Application.Quit();
    }

    public void toInstructions()
    {
        winScreen.SetActive(false);
        menuScreen.SetActive(false);
        instrScreen.SetActive(true);
        counter.gameObject.SetActive(false);
        
        timer.gameObject.SetActive(false);
    }

    public void StartGame()
    {
        score = 0;
        secondsLeft = 60;
        multiplier = 1;

        instrScreen.SetActive(false);
       
        multTxt.gameObject.SetActive(false);
        counter.gameObject.SetActive(true);
        timer.gameObject.SetActive(true);

        gameActive = true;
        anim.enabled = true;
        // NextDouble is in [0, 1), so the first spawn delay falls in [0.25, 0.65) seconds.
        timeBtwBubbles = (float)rand.NextDouble() * .40f + .25f;
    }

    public void EndGame()
    {
        counter.text = "Score: " + score.ToString();
        winScreen.SetActive(true);

        gameActive = false;
        anim.enabled = false;
    }

    public void toMenu()
    {
        counter.gameObject.SetActive(false);
        timer.gameObject.SetActive(false);

        winScreen.SetActive(false);
        menuScreen.SetActive(true);
    }

    /// <summary>
    /// The four wait coroutines differ only in their delay and flag. Update starts each one right
    /// after clearing its flag.
    /// </summary>
    IEnumerator bombWait()
    {
        yield return new WaitForSeconds(1.5f);
        bombActive = true;
    }

    IEnumerator doubleWait()
    {
        yield return new WaitForSeconds(4.2f);
        doubleActive = true;
    }

    IEnumerator timeAddWait()
    {
        yield return new WaitForSeconds(12);
        timeAddActive = true;
    }

    IEnumerator bigBubbleWait()
    {
        yield return new WaitForSeconds(15);
        bigBubbleActive = true;
    }

    void Start () {
        self = GetComponent<GameController>();
        anim = GetComponent<Animation>();
	}
	
	void Update () {
        if (gameActive)
        {	
            counter.text = "Score: " + score.ToString();

            currTime += Time.deltaTime;
            secondsLeft -= Time.deltaTime;

            // For secondsLeft 75.3 the timer shows "1:15", and for 8.7 it shows "0:08". Math.Max
            // keeps a negative final frame at "0:00".
            String timePartOne = Math.Max((Mathf.Floor(secondsLeft / 60)), 0).ToString();
            String timePartTwo = ((secondsLeft % 60) < 10 ? "0" : "") + (Math.Max((Mathf.Floor(secondsLeft % 60)), 0).ToString());
            timer.text = timePartOne + ":" + timePartTwo;

            if (currTime >= timeBtwBubbles)
            {
                GameObject newPop;
                double randomRate = rand.NextDouble();
                // The branches are tried in order, so a value above 0.8 while bombs are cooling
                // down can still give a double, time or big bubble. During a rush only bombs and
                // normal bubbles spawn, and bombs skip their cooldown.
                if (randomRate > .8 && bombActive == true)
                {
                    // Spawns at a random x in [-7, 7) with y fixed at -6.
                    newPop = Instantiate(bombToSpawn, new Vector3((float)(rand.NextDouble() * 14 - 7), -6, 0), default(Quaternion));

                    if (rushActive == false)
                    {
                        bombActive = false;
                        StartCoroutine(bombWait());
                    }
                }
                else if (randomRate > .6 && doubleActive == true && rushActive == false)
                {
                    newPop = Instantiate(doubleToSpawn, new Vector3((float)(rand.NextDouble() * 14 - 7), -6, 0), default(Quaternion));
                    doubleActive = false;
                    StartCoroutine(doubleWait());
                }
                else if (randomRate > .425 && timeAddActive == true && rushActive == false)
                {
                    newPop = Instantiate(timeBubbToSpawn, new Vector3((float)(rand.NextDouble() * 14 - 7), -6, 0), default(Quaternion));
                    timeAddActive = false;
                    StartCoroutine(timeAddWait());
                }
                else if (randomRate > .3 && bigBubbleActive == true && rushActive == false)
                {
                    newPop = Instantiate(bubbubToSpawn, new Vector3((float)(rand.NextDouble() * 14 - 7), -6, 0), default(Quaternion));
                    bigBubbleActive = false;
                    StartCoroutine(bigBubbleWait());
                }
                else
                {
                    newPop = Instantiate(bubbleToSpawn, new Vector3((float)(rand.NextDouble() * 14 - 7), -6, 0), default(Quaternion));
                }
                newPop.GetComponent<BubblePop>().gameController = self;
                
                if (rushActive == false)
                {
                    timeBtwBubbles = (float)rand.NextDouble() * .40f + .25f;
                }
                else
                {
                    // The rush interval is [0.10, 0.25) seconds against the normal [0.25, 0.65).
                    timeBtwBubbles = (float)rand.NextDouble() * .15f + .10f;
                }
                currTime = 0;
            }

            if (multiplier > 1)
            {
                multTimeLeft -= Time.deltaTime;

                // Shows rounded seconds after "0:0"; for example, multTimeLeft 3.6 with multiplier
                // 2 shows "2x Score - 0:04".
                multTxt.text = multiplier.ToString() + "x Score - 0:0" + Math.Max(Mathf.Round(multTimeLeft % 60), 0).ToString();

                if(multTimeLeft <= 0)
                {
                    // Stacked doublings all reset to 1 at once. multTimeLeft is set back to 5 only
                    // when BubblePop handles the next double.
                    multiplier = 1;
                    multTxt.gameObject.SetActive(false);
                }
            }

            if(rushActive == true)
            {
                rushTimeLeft -= Time.deltaTime;
                if (rushTimeLeft <= 0)
                {
                    // rushTimeLeft is not reset here; BubblePop sets it to 3 when a big bubble is
                    // popped.
                    rushActive = false;
                }
            }

            //Win Screen
            if (secondsLeft <= 0)
            {
                // EndGame clears gameActive, which stops this block, and each bubble destroys
                // itself on its next Update.
                EndGame();
            }
        }
	}
}
