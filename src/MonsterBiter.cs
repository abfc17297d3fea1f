/*
 * Animation and collider switch for a biting trap. A keeper starts in IdleOpened, and KeeperClose
 * plays Close. Death returns it to Idle and disables both box colliders and the polygon trigger,
 * so it no longer collides or triggers.
 */
using UnityEngine;

public class MonsterBiter : MonoBehaviour
{
    private Animator _animator;

    [SerializeField]
    private BoxCollider2D _collider1;

    [SerializeField]
    private BoxCollider2D _collider2;

    [SerializeField]
    private PolygonCollider2D _deatTrigger;

    [SerializeField]
    private bool _isKeeper;

    // Start is called before the first frame update
    void Start()
    {
        _animator = GetComponent<Animator>();
        if (_isKeeper)
        {
            _animator.Play("IdleOpened");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Death()
    {
        _animator.Play("Idle");
        _collider1.enabled = false;
        _collider2.enabled = false;
        _deatTrigger.enabled = false;
    }

    public void KeeperClose()
    {
        _animator.Play("Close");
    }
}
