/*
 * A blade trigger that sorts what it touches by layer. On layer 21 it kills any Monster through
 * Death, reports the kill to its scroll and shakes the camera. On layer 29 it sends the object a
 * Trig message and plays the hit sound when sounds are on.
 */
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services;
using UnityEngine;

public class GreatSwordBladeTrigger : MonoBehaviour
{
    private AudioSource _audioSource;

    [SerializeField]
    private AudioClip _hitSound;

    [SerializeField]
    private Scroll _scroll;

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.layer == 21)
        {
            Monster _monster = myTrigger.gameObject.GetComponent<Monster>();
            if (_monster != null)
            {
                _monster.Death(null, true, WeaponType.None);
                _scroll.Kill();
            }
            // The shake happens even when the object has no Monster component.
            CameraScript.Shake();
        }
        else if (myTrigger.gameObject.layer == 29)
        {
            myTrigger.gameObject.SendMessage("Trig");
            if (!GameData.Settings.IsSoundsTurnedOff)
            {
                _audioSource.PlayOneShot(_hitSound);
            }
        }
    }
}
