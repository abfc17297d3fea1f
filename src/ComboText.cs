/*
 * Empty component; Start and Update do nothing.
 */
using UnityEngine;

public class ComboText : MonoBehaviour
{

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
