/*
 * Component that only holds one sprite set in the inspector, BueButton.
 */
using UnityEngine;

public class ArmWindowButton : MonoBehaviour
{
    public Sprite BueButton;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
