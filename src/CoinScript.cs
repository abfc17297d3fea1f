/*
 * Animates a coin that bursts out under physics, then flies to the UI coin counter. Shot gives it
 * a random impulse, a spin and a lifetime of 1 to 2 s. Once that lifetime ends, Update makes it
 * kinematic, accelerates it toward UIController.CoinsTargetPos and adds CoinPrice on arrival.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour
{
    public float VertForce;
    public float LifeTime;
    private float LifeTimer;
    private Transform _transform;
    private Vector3 _targetPos;
    private Vector3 _direction;
    private Vector3 _normal;
    private float _dirLength;
    private float _dashTime;
    private Vector3 _vector3xy = new Vector3(1f, 1f, 0f);
	private Vector3 _vector3z = new Vector3(0f, 0f, 1f);
	private Vector3 _zCompens = new Vector3(0f, 0f, 1f);
    private float _speed;
    private Rigidbody2D _rigidbody;
    public int CoinPrice;
    public float Acceleration;
    public bool IsInPool; // a pooled coin goes back to its pool when collected, instead of being destroyed

	private void Start()
	{
		// A pooled coin is launched by its pool through Shot.
		if (!IsInPool)
		{
			Shot();
		}
	}

	public void Shot()
	{
		LifeTime = Random.Range(1f, 2f);
		LifeTimer = 0f;
		_speed = 0f;
		int horizontalForce = Random.Range(-50, 50);
		float verticalForce = Random.Range(VertForce, VertForce * 1.2f);
		_rigidbody = GetComponent<Rigidbody2D>();
		_rigidbody.isKinematic = false;
		_rigidbody.velocity = Vector2.zero;
		_rigidbody.AddForce(new Vector2(horizontalForce, verticalForce));
		_rigidbody.AddTorque(Random.Range(-100, 100));
		_transform = transform;
	}

	private void Update()
	{
		LifeTimer += Time.deltaTime;
		if (LifeTimer > LifeTime)
		{
			if (!_rigidbody.isKinematic)
			{
				_rigidbody.isKinematic = true;
			}

			// Only x and y set the distance; z is removed from the position each frame, so the
			// coin stays at z 0.
			_direction = UIController.CoinsTargetPos - _transform.position;

			_dirLength = Mathf.Sqrt(_direction.x * _direction.x + _direction.y * _direction.y);
			// The arrival test estimates the time left from the distance and the current speed. At
			// 0.5 units and speed 50 it gives sqrt(1/50), about 0.14 s, so the coin is collected.
			// At speed 0 on the first frame the float result is infinite, so the test cannot pass.
			_dashTime = Mathf.Sqrt(2 * _dirLength / _speed);
			_normal = _direction / _dirLength;
			_speed += Acceleration * Time.deltaTime;
			_transform.position += _normal * Time.deltaTime * _speed;
			_zCompens = _vector3z * _transform.position.z;
			_transform.position -= _zCompens;

			if (_dashTime <= 0.15f)
			{
				UIController.AddCoin(CoinPrice);
				if (IsInPool)
				{
					gameObject.SetActive(false);
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
