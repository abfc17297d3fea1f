using UnityEngine;

public class BloodScript : MonoBehaviour
{
    public float VertForce;
    public float LifeTime;
    float LifeTimer=0;
    public float MaxLifeTime;
    Vector3 _startPos;
    Transform _transform;
    Rigidbody2D _rigidbody;

    void Awake()
    {
    }

    void Start()
    {
        _transform = transform;
        // The start position is captured once, and every reset returns here.
        _startPos = transform.position;
    }
    void FixedUpdate()
    {
        LifeTimer += Time.deltaTime;
        if (LifeTimer > LifeTime) ReturnToStar();
    }

    public void Shot() 
    {
        // A shot on a live particle resets its timer and velocity first, so velocities don't add up;
        // it stays active where it was put.
        if(LifeTimer!=0)
        {
            LifeTimer = 0;
            GetComponent<Rigidbody2D>().velocity *= 0;
        }
        LifeTime = Random.Range(0.1f, MaxLifeTime);
        float HorForce = Random.Range(-VertForce, VertForce);		
        // With VertForce 100, up force is 100–200 and sideways force is -100 to 100.
        float UpForce = Random.Range(VertForce, VertForce*2);
        GetComponent<Rigidbody2D>().AddForce(new Vector2(HorForce,UpForce));
    }
    void ReturnToStar()
    {
        _transform.position = _startPos;
        LifeTimer = 0;
        GetComponent<Rigidbody2D>().velocity *= 0;
        gameObject.SetActive(false);
    }
}
