/*
 * Component whose constructor, Start, Update and Share have empty bodies, so calling Share has no
 * effect.
 */
using UnityEngine;

public class SocialManager : MonoBehaviour
{
    public SocialManager()
    {

    }
    // Use this for initialization
    void Start ()
    {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    public void Share()
    {
     
    }
}
