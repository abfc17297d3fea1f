/*
 * A rising lava bubble that moves up at _hoverSpeed units per second and bursts on touching an
 * object named Roof.
 */
using UnityEngine;

public class LavaBubble : MonoBehaviour
{
    [SerializeField]
    private float _hoverSpeed;

    [SerializeField]
    private float _scale;

    [SerializeField]
    private ParticleSystem _particles;

    private Transform _transform;

    private Vector3 _v3Y = new Vector3(0, 1, 0);

    private void Start()
    {
        _transform = gameObject.transform;
    }

    private void Update()
    {
        _transform.position += _v3Y * _hoverSpeed * Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D _trigger)
    {
        if (_trigger.gameObject.name == "Roof")
        {
            Blast();
        }
    }

    private void Blast()
    {
        _particles.Emit(100);
        // The particles are detached before the bubble is destroyed, so the 100 emitted particles
        // outlive it for 2 s.
        _particles.gameObject.transform.parent = null;
        Destroy(_particles.gameObject, 2);
        Destroy(gameObject);
    }
}
