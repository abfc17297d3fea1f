/*
 * A component with empty Start and Update, so it has no behavior of its own.
 */
using UnityEngine;

public class SkillsWindow : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
