/*
 * Pickup that shows a scroll sprite and gives that scroll to the player on contact. An id of 0 is
 * replaced on Start by a random id of at least 1 from the controller, so the pickup never hands
 * out entry 0 that way.
 */
using Assets.Scripts.Services;
using UnityEngine;

public class ScrollItem : MonoBehaviour
{

	private bool _isTriggered;
	[SerializeField] private int _scrollId;
	[SerializeField] private AudioClip _openSound;

	private Animator _animator;

	private void Start ()
	{
		if (_scrollId == 0)
		{
			_scrollId = ScrollsController.ScrollsInst.GetRandomScrollId();
		}
		GetComponent<SpriteRenderer>().sprite = ScrollsController.ScrollsInst.GetScrollSprite(_scrollId);
	}


	private void Update ()
	{
	}

	private void OnTriggerEnter2D (Collider2D coll)
	{
		// Only layer-16 contact picks it up; turning the collider off keeps the same pickup from
		// being collected twice while its disappear animation plays.
		if (coll.gameObject.layer == 16)
		{
            GameController.PlayerCharacter.PickUpScroll(_scrollId);
			GetComponent<Animator>().Play("ScrollItemDissapear");
			GetComponent<BoxCollider2D>().enabled = false;
            if(!GameData.Settings.IsSoundsTurnedOff)
            {
                GetComponent<AudioSource>().PlayOneShot(_openSound);
            }
			return;
		}
	}
}
