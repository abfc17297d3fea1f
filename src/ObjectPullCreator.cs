/*
 * Creates shared pools on Start. It instantiates the rabbit and boulder-part pool prefabs into
 * static fields of BloodManagerScript only when the prefab is assigned and the field is still
 * empty, so later instances of this component reuse the existing pools.
 */
using UnityEngine;

public class ObjectPullCreator : MonoBehaviour
{
    [SerializeField]
    private RabbitPullScript _rabbitPullPref;

    [SerializeField]
    private YellowCubePull _yellowCubePullPref;

    [SerializeField]
    private BubblesPull _bubblePullPref;

    [SerializeField]
    private BoulderPartsPullScript _boulderPartsPullPref;

    [SerializeField]
    private AshesPull _ashesPullPref;

	void Start()
    {		
        if (_rabbitPullPref && !BloodManagerScript.RabbitsPull)
        {
            BloodManagerScript.RabbitsPull = Instantiate(_rabbitPullPref, _rabbitPullPref.transform.position, Quaternion.identity);
        }
        if (_boulderPartsPullPref && !BloodManagerScript.BoulderPull)
        {
            BloodManagerScript.BoulderPull = Instantiate(_boulderPartsPullPref, _boulderPartsPullPref.transform.position, Quaternion.identity);
        }
    }
	
	void Update()
    {
		
	}
}
