/*
 * When hit by a player-tagged object, sends it SkillObt with the Skill string, then destroys
 * itself.
 */
using UnityEngine;

public class SkillObjScript : MonoBehaviour {
	
	public string Skill;
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnCollisionEnter2D(Collision2D Coll){
		if (Coll.gameObject.tag == "Player"){
			Coll.gameObject.SendMessage("SkillObt", Skill);
			Destroy(gameObject);
		}
	}
}
