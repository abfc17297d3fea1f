/*
 * Drives a thrown axe: it flies forward under an initial force and spin, and stops once it gets
 * far enough ahead of its character. It then homes back toward the character with growing speed
 * and destroys itself on arrival. Initialize must run before the first Update, because Update
 * reads the character's position every frame. Shields and layer-29 objects knock the axe off with
 * a random bounce before it returns, while layer-21 objects with a Monster component take damage
 * without stopping it. The callback given to Initialize is invoked as the axe is destroyed, which
 * is how Axe learns it has come back.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using System;

namespace Assets.Scripts.Player.Weapons.Axes
{
    public class AxeProjectile : MonoBehaviour
    {
        public float VertForce;
        public float LifeTime;

        public AudioClip HitSound;

        public float Damage;

        private Rigidbody2D _rigidbody;
        private Transform _transform;
        private float _dashTime;
        private float _speed;

        public float Acceleration;
        private Quaternion _startRotation;

        private bool _isFlyingForward;

        [SerializeField] private float _attackDistance;

        private CharacterController _character;
        private System.Action<AxeProjectile> _onDestroyedCallback;

        [SerializeField] private AudioSource _audioSource;

        public void Initialize(CharacterController character, Action<AxeProjectile> onDestroyedCallback) {
            _character = character;
            _onDestroyedCallback = onDestroyedCallback;
        }

        private void Start()
        {
            _transform = GetComponent<Transform>();
            _rigidbody = GetComponent<Rigidbody2D>();
            // Pushes the axe along positive x by VertForce and spins it clockwise; the rotation at
            // this moment is kept so it can be restored when the axe halts.
            _rigidbody.AddForce(new Vector2(VertForce, 0));
            _rigidbody.AddTorque(-1000);
            _startRotation = _transform.rotation;
            _isFlyingForward = true;

            if (!GameData.Settings.IsSoundsTurnedOff)
            {
                _audioSource.Play();
            }
        }

        private void Update()
        {
            // deltaPos points from the axe to the character, so a negative x means the axe is to
            // the right of the character.
            var deltaPos = _character.CachedTransform.position - _transform.position;
            // Once the axe is more than _attackDistance to the right of the character, it halts,
            // stops spinning and snaps back to its starting rotation, and the return switches on
            // 0.2 seconds later. This branch repeats each frame while the axe stays that far out,
            // scheduling another delayed switch each time.
            if (-deltaPos.x > _attackDistance)
            {
                _rigidbody.velocity = Vector2.zero;
                _rigidbody.freezeRotation = true;
                _transform.rotation = _startRotation;
                CoroutinesHolder.Instance.AfterSeconds(0.2f, () =>
                {
                    _isFlyingForward = false;
                });
            }
            // An axe more than one unit to the left of the character, for instance after a bounce,
            // starts returning at once.
            if (deltaPos.x > 1f)
            {
                _isFlyingForward = false;
            }

            if (!_isFlyingForward)
            {
                // A kinematic body is no longer moved by gravity or forces, so only the position
                // changes below steer it back.
                if (!_rigidbody.isKinematic)
                {
                    _rigidbody.isKinematic = true;
                }

                // _dashTime is the time to cover the remaining distance from rest at acceleration
                // _speed, from d = a*t*t/2; for example, 0.4 units at _speed 20 gives sqrt(0.04) =
                // 0.2. Meanwhile _speed grows by Acceleration per second, and the axe moves that
                // many units per second toward the character.
                _dashTime = Mathf.Sqrt(2 * deltaPos.magnitude / _speed);
                _speed += Acceleration * Time.deltaTime;
                _transform.position += deltaPos.normalized * Time.deltaTime * _speed;
                // Since _dashTime <= 0.2 means distance <= 0.02 * _speed, the faster the axe
                // moves, the farther from the character it disappears.
                if (_dashTime <= 0.2f)
                {
                    Destroy(gameObject);
                    _onDestroyedCallback.SafeInvoke(this);
                }
            }
        }

        /// <summary>
        /// Locks rotation, clears velocity and raises gravity, then kicks the axe up by 400 to 799
        /// and sideways by -300 to 299 so it falls in an arc; 1.2 seconds later it switches to
        /// returning.
        /// </summary>
        private void Bounce()
        {
            if (!GameData.Settings.IsSoundsTurnedOff)
            {
                GetComponent<AudioSource>().PlayOneShot(HitSound);
            }
            _rigidbody.fixedAngle = true;
            _rigidbody.velocity = Vector2.zero;
            _rigidbody.gravityScale = 3f;

            var forceX = UnityEngine.Random.Range(-300, 300);
            var forceY = UnityEngine.Random.Range(400, 800);
            _rigidbody.AddForce(new Vector2(forceX, forceY));

            CoroutinesHolder.Instance.AfterSeconds(1.2f, () =>
            {
                _isFlyingForward = false;
            });
        }

        private void OnTriggerEnter2D(Collider2D myTrigger)
        {
            // Shield contact bounces the axe and skips the other checks.
            if (myTrigger.gameObject.CompareTag("Shield"))
            {
                Bounce();
                return;
            }

            if (myTrigger.gameObject.layer == 21)
            {
                Monster monster = myTrigger.gameObject.GetComponent<Monster>();
                if (monster != null)
                {
                    // The hit is credited to the character's object with the Axe weapon type; the
                    // axe keeps moving, so it can damage several monsters on one pass.
                    monster.ReceiveDamage(_character.gameObject, WeaponType.Axe, Damage, true);
                }
                if (!GameData.Settings.IsSoundsTurnedOff)
                {
                    GetComponent<AudioSource>().PlayOneShot(HitSound);
                }
                return;
            }

            if (myTrigger.gameObject.layer == 29)
            {
                // The hit object receives a Trig message and the axe bounces off it.
                myTrigger.gameObject.SendMessage("Trig");
                Bounce();
            }
        }
    }
}
