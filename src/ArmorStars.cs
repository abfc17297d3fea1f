/*
 * Makes the first given number of serialized star images visible by setting each one to opaque
 * white.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArmorStars : MonoBehaviour {
    [SerializeField] private List<Image> Stars = new List<Image>();

    private Color _enableColor = new Color(1,1,1);

    void Start () 
    {
	
	}
	
	void Update () 
    { 	
	}

    public void ShowStars(int _stars)
    {
        for (int i = 0; i < _stars; i++)
        {
            // Only alpha is set; stars past the given count are left as they are.
            _enableColor.a = 1;
            Stars[i].color = _enableColor;
        }
    }
}
