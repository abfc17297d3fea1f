using UnityEngine;

/// <summary>
/// Starts the king's gold quest when the player passes while the king's gift is due; the quest
/// schedules the next gift, so it starts once a gift.
/// </summary>
public class KingsGoldQuestTrigger : MonoBehaviour
{
	public GameController GameController;

	void OnTriggerEnter2D(Collider2D myTrigger)
	{
		if (myTrigger.gameObject.tag == "Player" && GameController.NextGiftTime < UnbiasedTime.Instance.Now())
			GameController.StartKigsGoldQuest();
	}
}
