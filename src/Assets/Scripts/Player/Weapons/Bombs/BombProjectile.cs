/*
 * Shared behaviour of placed bombs: after a timeout the bomb hides its sprite and collider, and
 * one explosion is spawned for each configured offset, at timeout plus that offset. A bomb that
 * touches a Monster-tagged object sticks to it by becoming its child and stopping its physics.
 * ThrowableBomb adds a launch force and a sound on Start, while DroppableBomb only plays its clip.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Bombs
{
    public abstract class BombProjectile : MonoBehaviour
    {
        [SerializeField] private Transform _transform;
        [SerializeField] private Explosion _explosionPrefab;
        [SerializeField] private Vector3 _detonationOffset;

        public void SetupExplosion(CharacterController characterController, float timeout, float[] explostionOffsets)
        {
            // With timeout 2 and offsets {0, 0.3, 0.6}, the bomb hides at 2 seconds and explodes
            // at 2, 2.3 and 2.6 seconds; an empty offsets array gives a bomb that hides but never
            // explodes.
            CoroutinesHolder.Instance.AfterSeconds(timeout, () =>
            {
                // A bomb stuck to a monster is destroyed with it, and then neither hides nor explodes.
                if (_transform == null) return;
                GetComponent<SpriteRenderer>().enabled = false;
                GetComponent<BoxCollider2D>().enabled = false;
            });

            foreach (var explostionOffset in explostionOffsets)
            {
                CoroutinesHolder.Instance.AfterSeconds(timeout + explostionOffset, () =>
                {
                    // Each explosion uses the bomb's position at that moment, so a bomb stuck to a
                    // moving monster explodes where the monster now is, with the character's
                    // object recorded as its Source.
                    if (_transform == null) return;
                    var explosion = Instantiate(_explosionPrefab, _transform.position + _detonationOffset,
                        Quaternion.identity);
                    if (explosion != null)
                    {
                        explosion.Source = characterController.gameObject;
                    }
                });
            }
        }

        private void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.tag == "Monster")
            {
                // The collider goes off first so the bomb cannot stick again, and zero velocity
                // with a kinematic body makes it ride along with its new parent.
                GetComponent<BoxCollider2D>().enabled = false;
                _transform.parent = myTrigger.gameObject.transform;
                GetComponent<Rigidbody2D>().velocity *= 0;
                GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class ThrowableBomb : BombProjectile
    {
        [SerializeField] private Vector2 _applicableForce;
        [SerializeField] private AudioSource _audioSource;

        private void Start()
        {
            // The configured force is applied once, so the throw's path then depends only on
            // physics.
            GetComponent<Rigidbody2D>().AddForce(_applicableForce);
            if (!GameData.Settings.IsSoundsTurnedOff)
            {
                _audioSource.Play();
            }
        }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(AudioSource))]
    public sealed class DroppableBomb : BombProjectile
    {
        private void Start()
        {
            var audioSource = GetComponent<AudioSource>();
            if (!GameData.Settings.IsSoundsTurnedOff)
            {
                audioSource.PlayOneShot(audioSource.clip);
            }
        }
    }
}
