/*
 * Pickup that spawns one coin at its position and destroys itself when an object tagged Player
 * enters its trigger.
 */
using UnityEngine;

public class FlGoldScript : MonoBehaviour 
{
    public CoinScript Coin;
	void Start () 
    {
        
	}

	private void Update()
	{
	}

    private void OnTriggerEnter2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.tag == "Player")
        {
			Instantiate(Coin, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
