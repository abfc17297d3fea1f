/*
 * While the player is inside this trigger, the player's DistDelta is scaled by 1.5. It is
 * multiplied on entry and divided on exit, so 2 becomes 3 and then returns to 2.
 */
using UnityEngine;

public class ForVisibleTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.tag == "Player") // Enter
        {
            GameController.PlayerCharacter.LevelController.DistDelta *= 1.5f;
        }
    }

    private void OnTriggerExit2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.tag == "Player")  // Exit
        {
            GameController.PlayerCharacter.LevelController.DistDelta /= 1.5f;
        }
    }
}
