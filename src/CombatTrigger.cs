/*
 * Calls Combat on the linked Monster whenever an object tagged Player enters this 2D trigger.
 */
using UnityEngine;

public class CombatTrigger : MonoBehaviour {

    public Monster Monster;
    
    void Start () { }

    void Update () { }

    void OnTriggerEnter2D (Collider2D myTrigger)
    {
        if(myTrigger.gameObject.tag == "Player")
            Monster.Combat();
    }
}
