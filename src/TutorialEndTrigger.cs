using UnityEngine;

/// <summary>
/// One-shot trigger at the tutorial block's end: the player reaching it ends the tutorial.
/// </summary>
public class TutorialEndTrigger : MonoBehaviour
{
	public GameController GameController;

	private bool _isTriggered;

	void OnTriggerEnter2D(Collider2D myTrigger)
	{
		if (_isTriggered || myTrigger.gameObject.tag != "Player") return;
		_isTriggered = true;
		GameController.StopTutorial();
	}
}
