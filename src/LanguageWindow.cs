using UnityEngine;


/// <summary>
/// Empty window. The component holds no state or behaviour.
/// </summary>
public class LanguageWindow : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
