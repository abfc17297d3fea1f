/*
 * Component that only holds inspector references: a scroll view, its RectTransform and an array of
 * armor sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmorScrollScript : MonoBehaviour
{
    public ScrollRect   ScrlRect;
    public RectTransform ScrlRectTransform;
    public Sprite[]     ArmorList;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


}
