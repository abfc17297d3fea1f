using Assets.Scripts.Services;
using UnityEngine;

/// <summary>
/// Moves a saw through the Up and Down animations in an endless loop, pausing between them.
/// </summary>
public class SawController : MonoBehaviour
{
    private Animator anim;
    [SerializeField] private float _pauseBot;
    [SerializeField] private float _pauseTop;

    [SerializeField] private float _startDelay;

    // Use this for initialization
    private void Start()
    {
        anim = GetComponent<Animator>();
        // The first rise waits _startDelay, so several saws can be put out of step.
        CoroutinesHolder.Instance.AfterSeconds(_startDelay, () =>
        {
            GoUp();
        });
    }
	
    // Update is called once per frame
    private void Update ()
    {
    }

    private void GoUp()
    {
        if (!this) return;
        anim.Play("Up");
        // The delayed calls run on the shared holder; the loop ends once this object is
        // destroyed.
        CoroutinesHolder.Instance.AfterSeconds(_pauseTop, ()=>
        {
            GoDown();
        });
        
    }

    private void GoDown()
    {
        if (!this) return;
        anim.Play("Down");
        CoroutinesHolder.Instance.AfterSeconds(_pauseBot, () =>
        {
            GoUp();
        });
    }
}
