/*
 * Promotes a soldier through ranks 1 to 5 as kills add up. Each Kill call counts one kill and, if
 * the next rank's threshold is met, swaps the sprite, sets Rang and plays PromotionEffect. Rank 4
 * turns on its own particle effect, and rank 5 replaces it with another.
 */
using UnityEngine;

public class SoldierEffectScript : MonoBehaviour {

    public CharacterController Player;

    public Sprite Soldier2;
    public Sprite Soldier3;
    public Sprite Soldier4;
    public Sprite Soldier5;

    public int Kills;
    public int KillsTo2ndRang;
    public int KillsTo3dRang;
    public int KillsTo4thRang;
    public int KillsTo5thRang;

    public ParticleSystem Rang4Effect;
    public ParticleSystem Rang5Effect;

    public int Rang;

    public ParticleSystem PromotionEffect;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void Kill() {
        Kills++;
        // Each check is tied to the current Rang, so one call promotes at most one rank. A Rang 1
        // soldier already past KillsTo3dRang reaches 2 on this kill and 3 on the next.
        if (Rang == 4 && Kills >= KillsTo5thRang) {
            GetComponent<SpriteRenderer>().sprite = Soldier5;
            Rang = 5;
            PromotionEffect.Play();
            Rang4Effect.gameObject.SetActive(false);
            Rang5Effect.gameObject.SetActive(true);
        } else if (Rang == 3 && Kills >= KillsTo4thRang) {
            GetComponent<SpriteRenderer>().sprite = Soldier4;
            Rang = 4;
            PromotionEffect.Play();
            Rang4Effect.gameObject.SetActive(true);
        } else if (Rang == 2 && Kills >= KillsTo3dRang) {
            GetComponent<SpriteRenderer>().sprite = Soldier3;
            Rang = 3;
            PromotionEffect.Play();

        } else if (Rang == 1 && Kills >= KillsTo2ndRang){
            GetComponent<SpriteRenderer>().sprite = Soldier2;
            Rang = 2;
            PromotionEffect.Play();
        }
    }
}
