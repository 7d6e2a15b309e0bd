/*
 * Moves a bubble upward each frame and, when clicked, applies its effect to the shared
 * GameController by tag. Bombs cut five seconds, doubles double the multiplier for five seconds,
 * time bubbles add five seconds, and big bubbles start a three-second rush. Any other tag scores
 * ten times the multiplier.
 */
using UnityEngine;

public class BubblePop : MonoBehaviour {

    public float moveUp = 1f;
    public GameController gameController;

    void OnMouseDown()
    {
        // Destroy is deferred to the end of the frame, so the tag checks below still run.
        Destroy(gameObject);

        //Bombs
        if (gameObject.tag == "Bomb")
        {
            gameController.secondsLeft -= 5;
        }

        //Double Score
        if (gameObject.tag == "Double")
        {
            gameController.multiplier *=2;
            gameController.multTxt.gameObject.SetActive(true);
            gameController.multTimeLeft = 5;
        }

        //Time Up
        if (gameObject.tag == "TimeAdd")
        {
            gameController.secondsLeft = gameController.secondsLeft + 5;
        }

        //Bubble Rush
        if (gameObject.tag == "BigBubble")
        {
            gameController.rushActive = true;
            gameController.rushTimeLeft = 3;
        }

        //Add score
        if (gameObject.tag != "Bomb" && gameObject.tag != "Double" && gameObject.tag != "TimeAdd" && gameObject.tag != "BigBubble")
        {
            gameController.score += 10 * gameController.multiplier;
        };

    }

    void OnTriggerEnter2D(Collider2D bubble)
    {
        Destroy(gameObject);
    }

    void Update()
    {
        // The spawner assigns gameController right after Instantiate, before this first Update.
        transform.Translate(new Vector3(0, moveUp * Time.deltaTime, 0));

        if (!gameController.gameActive)
        {
            Destroy(gameObject);
        }
    }

}
