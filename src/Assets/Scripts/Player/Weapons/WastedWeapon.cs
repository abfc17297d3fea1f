/*
 * Flings a dropped weapon's visual with a random sideways push, an upward push between
 * _verticalForce and twice that, and a random spin, then destroys it after _lifetime seconds.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public class WastedWeapon : MonoBehaviour
    {
        [SerializeField] private float _verticalForce;
        [SerializeField] private float _lifetime;

        private void Start()
        {
            var rigidbody = GetComponent<Rigidbody2D>();
            rigidbody.AddForce(new Vector2(Random.Range(-300, 300), Random.Range(_verticalForce, _verticalForce * 2)));
            rigidbody.AddTorque(Random.Range(-500, 500));

            Destroy(gameObject, _lifetime);
        }
    }
}
