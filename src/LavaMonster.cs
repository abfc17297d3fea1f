/*
 * A lava creature that jumps out of its start spot in a loop. FixedUpdate first counts down an
 * optional start delay, then drives two states. While jumping, it waits until the body drops below
 * its starting local height, then Pause snaps it back, makes it kinematic and starts the pause.
 * After _pauseTime seconds of pause it jumps again by force. OnEnable captures the start position
 * and components the first time; later enables reset it to the paused state and restart the delay.
 */
using UnityEngine;

public class LavaMonster : MonoBehaviour
{
    private Transform _transform;
    private Vector3 _startPosition;
    private Rigidbody2D _rigidbody;

    [SerializeField]
    private Vector3 _startLocalPosition;

    [SerializeField]
    private Vector2 _jumpForce;

    [SerializeField]
    private bool _isJumping;

    [SerializeField]
    private bool _isPause;

    [SerializeField]
    private float _pauseTime;
    private float _pauseTimer;

    [SerializeField]
    private ParticleSystem _lavaSplashParticles;

    [SerializeField]
    private float _startDelay;
    private float _leftDelay;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        if (_leftDelay > 0f)
        {
            _leftDelay -= Time.deltaTime;
            if (_leftDelay <= 0f)
            {
                Jump();
            }
        }

        if (_isJumping)
        {
            // Jump clears _isPause, so the pause branch is skipped until Pause runs again.
            if (_transform.localPosition.y < _startLocalPosition.y)
            {
                Pause();
            }
        }
        else if (_isPause && _leftDelay <= 0f)
        {
            if (_pauseTimer < _pauseTime)
            {
                _pauseTimer += Time.deltaTime;
            }
            else
            {
                Jump();
            }
        }
    }

    void Jump()
    {
        _isPause = false;
        _rigidbody.isKinematic = false;
        _rigidbody.AddForce(_jumpForce);
        _isJumping = true;
        _pauseTimer = 0f;
    }

    void Pause()
    {
        _isJumping = false;
        // Velocity is zeroed before the body turns kinematic, so the next Jump starts from rest
        // with only _jumpForce.
        _rigidbody.velocity *= 0f;
        _transform.localPosition = _startLocalPosition;
        _rigidbody.isKinematic = true;
        _isPause = true;
    }

    private void OnTriggerEnter2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.name == "FallTrigger")
        {
            _lavaSplashParticles.Play();
        }
    }

    private void OnEnable()
    {
        if (_transform == null)
        {
            _transform = gameObject.transform;
            _startLocalPosition = _transform.localPosition;
            _rigidbody = gameObject.GetComponent<Rigidbody2D>();
            _leftDelay = _startDelay;
            // A zero delay jumps at once; any other delay lets FixedUpdate fire the first jump
            // when the countdown reaches zero.
            if (_leftDelay == 0)
            {
                Jump();
            }
        }
        else
        {
            Pause();
            _leftDelay = _startDelay;
            if (_leftDelay == 0)
            {
                Jump();
            }
        }
    }
}
