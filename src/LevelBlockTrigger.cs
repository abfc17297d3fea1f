using UnityEngine;

public class LevelBlockTrigger : MonoBehaviour {

    public LevelBlock LevelBlock;
    public bool SwitchExitPoints;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// The switch runs before BlockSet, because SwitchExitPoints refuses to undo a switch once the
    /// block is triggered.
    /// </summary>
    void OnTriggerEnter2D(Collider2D myTrigger) {
        if (myTrigger.gameObject.tag == "Player"){
            if (SwitchExitPoints)
                LevelBlock.SwitchExitPoints();
            LevelBlock.BlockSet();
        }   
    }
}
