/*
 * Plays interface sound effects through one AudioSource and exposes itself through the static
 * UiAudioInstance set in Start. Each Play method fires its clip as a one-shot, but only while
 * sounds are not turned off in settings. UpdateState mutes by setting the volume to zero when
 * sounds are off. When sounds are back on, it restores the volume remembered at Start or at the
 * last mute.
 */
using UnityEngine;
using Assets.Scripts.Services;

public class UiAudioManager : MonoBehaviour
{
    [SerializeField] private AudioClip _kingChestOpenSound;
    [SerializeField] private AudioClip _newScreenAppearSound;
    [SerializeField] private AudioClip _buttonClick;
    [SerializeField] private AudioClip _purchaseWindow1;
    [SerializeField] private AudioClip _purchaseWindow2;
    [SerializeField] private AudioClip _windowDisappear;
    [SerializeField] private AudioClip _windowAppear;
    [SerializeField] private AudioClip _collectCurrency;
    [SerializeField] private AudioClip _openChestSound;
    [SerializeField] private AudioClip _newHelmSound;
    [SerializeField] private AudioClip _dragonSound;
    [SerializeField] private AudioClip _thunderSound;

    /// <summary>
    /// Assigned in Start, so it is null until this component has started.
    /// </summary>
    public static UiAudioManager UiAudioInstance;

    private AudioSource _audioSource;
    /// <summary>
    /// Volume to restore on unmute, first read from the source at Start.
    /// </summary>
    private float  _previousVolume;

    private void Start()
    {
        // Expects an AudioSource on the same object.
        _audioSource = GetComponent<AudioSource>();
        _previousVolume = _audioSource.volume;
        UiAudioInstance = this;
    }
    public void PlayKingChest()
    {
        // Settings are checked on every play, so no clip starts while sounds are off, even if
        // UpdateState was not called.
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_kingChestOpenSound);
    }

    public void PlayNewScreenAppear()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_newScreenAppearSound);
    }

    public void PlayButtonClick()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_buttonClick);
    }

    public void PlayPurchaseWindow1()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_purchaseWindow1);
    }

    public void PlayPurchaseWindow2()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_purchaseWindow2);
    }

    public void PlayWindowDisappear()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_windowDisappear);
    }

    public void PlayWindowAppear()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_windowAppear);
    }

    public void UpdateState()
    {
        // Muting saves the current volume first. For example, 0.8 is saved, the volume is set to
        // 0, and 0.8 comes back on unmute.
        if (GameData.Settings.IsSoundsTurnedOff)
        {
            _previousVolume = _audioSource.volume;
            _audioSource.volume = 0;
        }
        else
        {
            _audioSource.volume = _previousVolume;
        }
    }

    public void PlayCollectCurrency()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_collectCurrency);
    }

    public void PlayOpenChestSound()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_openChestSound);
    }

    public void PlayNewHelmSound()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_newHelmSound);
    }

    public void PlayDragonSound()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_dragonSound);
    }

    public void PlayThunderSound()
    {
        if (!GameData.Settings.IsSoundsTurnedOff)
            _audioSource.PlayOneShot(_thunderSound);
    }
}
