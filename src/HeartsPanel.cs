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

    public int CurHearts;

    [SerializeField]
    private int _maxHeart;

    private bool _isShown;

    [SerializeField]
    private GameObject _buyHeartsConfirmationDialog;

    [SerializeField]
    private GameObject _plusHearts;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    /// <summary>
    /// Hearts are derived from one stored moment, when all hearts are back, not from a stored
    /// count. With no key yet the player gets 5, whatever _maxHeart is.
    /// </summary>
    public int RequestHearts()
    {
        if (PlayerPrefs.HasKey("HeartRecovery"))
        {
            DateTime recoveryTime = Assets.Scripts.Services.PlayerPrefs.GetDateTime("HeartRecovery", default(DateTime));
            if (recoveryTime < UnbiasedTime.Instance.Now())
            {
                CurHearts = this._maxHeart;
                return CurHearts;
            }
            TimeSpan timeSpan = recoveryTime - UnbiasedTime.Instance.Now();
            // Each heart still missing costs _recoveryTime seconds. With a max of 5, 300 seconds
            // per heart and 650 seconds to go, that is 5 - ceil(650/300) = 5 - 3 = 2 hearts.
            CurHearts = this._maxHeart - (int)Math.Ceiling((float)timeSpan.TotalSeconds / this._recoveryTime);
            return CurHearts;
        }
        else
        {
            CurHearts = 5;
            return CurHearts;
        }
    }

    /// <summary>
    /// Spending a heart pushes the full-recovery moment back by one _recoveryTime. If that moment
    /// has already passed, the count starts again from now, so elapsed time is not banked as
    /// credit.
    /// </summary>
    public void Revive()
    {
        // Without a heart left, the offer to buy hearts opens instead.
        if (RequestHearts() <= 0)
        {
            BuyHearts();
            return;
        }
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
        GameController.Instance.OnRevive();
        GameController.PlayerCharacter.Revive();
        this.Hide();
    }

    public void BuyHearts()
    {
        // The same formula as RequestHearts, but without the HasKey check. A missing key reads as
        // default(DateTime).
        DateTime recoveryTime = Assets.Scripts.Services.PlayerPrefs.GetDateTime("HeartRecovery", default(DateTime));
        TimeSpan timeSpan = recoveryTime - UnbiasedTime.Instance.Now();
        CurHearts = this._maxHeart - (int)Math.Ceiling((float)timeSpan.TotalSeconds / this._recoveryTime);
        if (CurHearts == 0)
        {
            _buyHeartsConfirmationDialog.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Setting the recovery moment to now makes the next RequestHearts return _maxHeart.
    /// </summary>
    public void RestoreHearts()
    {
        Assets.Scripts.Services.PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now());

        Show();
    }
}
