using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Bombs
{
    /// <summary>
    /// A bomb's blast: on its first frame it hurts every live monster within _radius (in the plane), in the name
    /// of Source, and is removed after _lifetime.
    /// </summary>
    public class Explosion : MonoBehaviour
    {
        [SerializeField] private float _radius;
        [SerializeField] private float _damage;
        [SerializeField] private float _lifetime;

        public GameObject Source { get; set; }

        private void Start()
        {
            Vector2 position = transform.position;
            // A copy, because a monster killed here may change the list.
            foreach (var monster in SpawnController.AllMonsters.ToArray())
            {
                if (monster != null && !monster.IsDead && ((Vector2)monster.transform.position - position).magnitude <= _radius)
                {
                    monster.ReceiveDamage(Source, WeaponType.Bomb, _damage, true);
                }
            }
            Destroy(gameObject, _lifetime);
        }
    }
}
