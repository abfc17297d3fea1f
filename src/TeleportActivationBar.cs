/*
 * Shows a filling bar for a short time through static calls. Start copies the scene bar into a
 * static field. Activation shows the bar, plays Fill and sets the timer to 2 seconds. Update
 * counts down and hides the bar at zero. Start must run before Activation.
 */
using UnityEngine;

public class TeleportActivationBar : MonoBehaviour
{
    [SerializeField] GameObject _bar;
    [SerializeField] static GameObject _barStatic;

    [SerializeField] static bool _isActive;
    [SerializeField] float _hideTimeout;

    [SerializeField] static float _hideTimer;

    void Start()
    {
        _barStatic = _bar;
        _hideTimer = _hideTimeout;
    }

    void Update()
    {
        if (_isActive)
        {
            _hideTimer -= Time.deltaTime;

            if(_hideTimer <= 0)
            {
                Deactivation();
            }
        }
    }

    public static void Activation()
    {
        _barStatic.gameObject.SetActive(true);
        _barStatic.GetComponent<Animator>().Play("Fill");
        _isActive = true;

        _hideTimer = 2;
    }
    public static void Deactivation()
    {
        _isActive = false;
        _barStatic.gameObject.SetActive(false);
    }
}
