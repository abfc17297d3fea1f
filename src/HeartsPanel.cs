/*
 * Tracks the player's hearts through one saved time, HeartRecovery, which is when all hearts are
 * back. The number of missing hearts is the time left divided by _recoveryTime, rounded up. Revive
 * spends a heart by pushing that time one period later, and RestoreHearts sets it to now. While
 * the panel is shown, Update redraws the count and the countdown to the next heart. Awake sets
 * Instance so that other code can call these methods.
 */
using System;

using TMPro;

using UnityEngine;

public class HeartsPanel : MonoBehaviour
{
    public static HeartsPanel Instance;

    [SerializeField]
    private GameObject _back;

    [SerializeField]
    private GameObject _heart;

    [SerializeField]
    private TextMeshProUGUI _count;

    [SerializeField]
    private TextMeshProUGUI _timer;

    [SerializeField]
    private int _recoveryTime;

    [SerializeField]
    private string _format;

    /// <summary>
    /// RequestHearts and BuyHearts recompute this, and other members read it afterwards.
    /// </summary>
    public int CurHearts;

    [SerializeField]
    private int _maxHeart;

    private bool _isShown;

    [SerializeField]
    private GameObject _buyHeartsConfirmationDialog;

    [SerializeField]
    private GameObject _plusHearts;

    [SerializeField]
    private ReviveOffer _reviveOffer;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// While shown, the label follows the hearts left and, while one is missing, the timer counts
    /// down to the next heart.
    /// </summary>
    private void Update()
    {
        if (!_isShown) return;
        // RequestHearts runs first, so CurHearts is current for the checks below.
        _count.text = RequestHearts().ToString();
        _timer.gameObject.SetActive(CurHearts < _maxHeart);
        _plusHearts.SetActive(CurHearts < _maxHeart);
        if (CurHearts >= _maxHeart) return;
        TimeSpan toAll = Assets.Scripts.Services.PlayerPrefs.GetDateTime("HeartRecovery", default(DateTime)) - UnbiasedTime.Instance.Now();
        // The last missing heart returns at the stored time and each other one a period earlier.
        // With a max of 5, 2 left, 600 s per heart and 1500 s to go, 1500 - 2 × 600 leaves 300 s.
        TimeSpan toNext = TimeSpan.FromSeconds(toAll.TotalSeconds - (this._maxHeart - CurHearts - 1) * this._recoveryTime);
        _timer.text = string.Format(_format, (int)toNext.TotalMinutes, toNext.Seconds);
    }

    public void Show()
    {
        _isShown = true;
        _back.SetActive(true);
        _heart.SetActive(true);
        _count.gameObject.SetActive(true);
        Update();
    }

    public void Hide()
    {
        _isShown = false;
        _back.SetActive(false);
        _heart.SetActive(false);
        _count.gameObject.SetActive(false);
        _timer.gameObject.SetActive(false);
        _plusHearts.SetActive(false);
    }

    public int RequestHearts()
    {
        if (PlayerPrefs.HasKey("HeartRecovery"))
        {
            DateTime recoveryTime = Assets.Scripts.Services.PlayerPrefs.GetDateTime("HeartRecovery", default(DateTime));
            // A stored time already in the past means every heart is back.
            if (recoveryTime < UnbiasedTime.Instance.Now())
            {
                CurHearts = this._maxHeart;
                return CurHearts;
            }
            TimeSpan timeSpan = recoveryTime - UnbiasedTime.Instance.Now();
            // Same example: 1500 s / 600 gives 2.5, rounded up to 3 missing, which leaves 2.
            CurHearts = this._maxHeart - (int)Math.Ceiling((float)timeSpan.TotalSeconds / this._recoveryTime);
            return CurHearts;
        }
        else
        {
            // With no saved time, the count is set to 5.
            CurHearts = 5;
            return CurHearts;
        }
    }

    public void Revive()
    {
        // Without a heart left, the offer to buy hearts opens instead.
        if (RequestHearts() <= 0)
        {
            BuyHearts();
            return;
        }
        // A missing or past time starts a fresh period from now. Otherwise the spent heart adds
        // one period to the time still pending.
        if (!PlayerPrefs.HasKey("HeartRecovery"))
        {
            Assets.Scripts.Services.PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now().AddSeconds(this._recoveryTime));
        }
        else
        {
            if (Assets.Scripts.Services.PlayerPrefs.GetDateTime("HeartRecovery", default(DateTime)) < UnbiasedTime.Instance.Now())
            {
                Assets.Scripts.Services.PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now().AddSeconds(this._recoveryTime));
            }
            else
            {
                Assets.Scripts.Services.PlayerPrefs.SetDateTime("HeartRecovery", Assets.Scripts.Services.PlayerPrefs.GetDateTime("HeartRecovery", default(DateTime)).AddSeconds(this._recoveryTime));
            }
        }
        // Once the heart is spent, the run resumes and the game-over screen, this panel and the
        // revive offer are hidden.
        GameController.Instance.OnRevive();
        GameController.PlayerCharacter.Revive();
        GameController.Instance.UIController.GameOverScreen.Hide(true);
        this.Hide();
        _reviveOffer.gameObject.SetActive(false);
    }

    public void BuyHearts()
    {
        DateTime recoveryTime = Assets.Scripts.Services.PlayerPrefs.GetDateTime("HeartRecovery", default(DateTime));
        TimeSpan timeSpan = recoveryTime - UnbiasedTime.Instance.Now();
        CurHearts = this._maxHeart - (int)Math.Ceiling((float)timeSpan.TotalSeconds / this._recoveryTime);
        // The dialog opens only when exactly zero hearts are left.
        if (CurHearts == 0)
        {
            _buyHeartsConfirmationDialog.gameObject.SetActive(true);
        }
    }

    public void RestoreHearts()
    {
        // A stored time of now counts as full, because zero seconds left rounds to no missing
        // hearts.
        Assets.Scripts.Services.PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now());

        Show();
    }
}
