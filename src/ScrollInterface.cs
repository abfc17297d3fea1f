/*
 * Drives the scroll HUD. SetScroll shows the icon, flash, energy slider and backdrop. Cooldown
 * shows a counter and plays the cooldown flash, UpdateCooldown changes the number, and Recharge
 * returns the flash to idle and hides the counter. UpdateEnergy sets the slider fill on every call
 * but recolors the icon only when the ready state changes, and Hide turns everything off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScrollInterface : MonoBehaviour
{
    [SerializeField] private Image _scrollImage;
    [SerializeField] private TextMeshProUGUI _cooldownCounter;
    [SerializeField] private Image _flashImage;
    [SerializeField] private Button _scrollButton;
    [SerializeField] private Slider _energySlider;
    [SerializeField] private Image _darkBackground;

    [SerializeField] private Color _notReadyColor;
    [SerializeField] private Color _readyColor;

    /// <summary>
    /// Caches the last applied color state. It starts false, so UpdateEnergy calls with isReady
    /// false leave the icon at its inspector color until the first change to ready.
    /// </summary>
    private bool _isReady;

    [SerializeField] private GameObject[] _crystals;
    private Animator _flashAnimator;

    void Start()
    {
        // Fetched in Start; SetScroll, Cooldown and Recharge all use it, so they need Start to
        // have run first.
        _flashAnimator = _flashImage.gameObject.GetComponent<Animator>();
        // Hides the scroll UI at each round end, until this object is destroyed.
        GameController.RoundFinished += Hide;
    }

    void OnDestroy()
    {
        GameController.RoundFinished -= Hide;
    }

    public void SetScroll(Sprite spr)
    {
        _scrollImage.sprite = spr;
        _scrollImage.gameObject.SetActive(true);
        _flashImage.gameObject.SetActive(true);
        _flashAnimator.Play("ScrollUiFlash");
        _energySlider.gameObject.SetActive(true);
        _darkBackground.gameObject.SetActive(true);
    }

    public void Cooldown(int cd)
    {
        _flashImage.gameObject.SetActive(true);
        
        _cooldownCounter.gameObject.SetActive(true);
        _cooldownCounter.text = cd.ToString();

        _flashAnimator.Play("Cooldown");
    }

    public void UpdateCooldown(int cd)
    {
        _cooldownCounter.text = cd.ToString();
    }

    public void UpdateEnergy(int curEnergy, int maxEnergy, bool isReady)
    {
        // The float cast avoids integer division. For example, 3 of 10 gives 0.3 rather than 0.
        _energySlider.value = curEnergy / (float)maxEnergy;
        // Returning early skips redundant color writes on the many calls where readiness is
        // unchanged.
        if (isReady == _isReady)
            return;

        if (isReady)
        {
            _scrollImage.color = _readyColor;
        }
        else
        {
            _scrollImage.color = _notReadyColor;
        }
        _isReady = isReady;
    }

    public void Recharge()
    {
        _flashAnimator.Play("ScrollInterfaceIdle");
        _cooldownCounter.gameObject.SetActive(false);
    }

    public void Hide()
    {
        _scrollImage.gameObject.SetActive(false);
        _energySlider.gameObject.SetActive(false);
        _cooldownCounter.gameObject.SetActive(false);
        _flashImage.gameObject.SetActive(false);
        _darkBackground.gameObject.SetActive(false);
    }
}
