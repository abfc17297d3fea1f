/*
 * One level entry in the tower upgrade window, tied to a scroll by _scrollInd. A built block hides
 * its price and shows either a select or a selected button, depending on whether its scroll is the
 * current one. The next unbuilt block shows its price. The buttons set or clear the selected
 * scroll and make the player character pick up or drop it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TowerUpgradeWindowBlock : MonoBehaviour
{
    [SerializeField] private GameObject _requirements;
    [SerializeField] private GameObject _priceObject;
    [SerializeField] private TextMeshProUGUI _priceText;
    [SerializeField] private Color _deactivatedColor;
    [SerializeField] private Color _activatedColor;
    [SerializeField] private Image _back;
    [SerializeField] private TextMeshProUGUI _raisedText;

    [SerializeField] private GameObject _selectButton;
    [SerializeField] private GameObject _selectedButton;

    [SerializeField] private GameObject _rechargeButton;
    [SerializeField] private GameObject[] _crystals;
    [SerializeField] private int _crystalsCount;

    [SerializeField] private int _scrollInd;
    [SerializeField] private TowerUpgradeWindow _towerUpgradeWindow;
    [SerializeField] private TextMeshProUGUI _informationLable;

    [SerializeField] private string _format = "{0:D2} : {1:D2}";

    public void MarkEnabled()
    {
        // All three buttons are cleared first, so exactly one of select or selected ends up
        // active.
        _selectedButton.SetActive(false);
        _selectButton.SetActive(false);
        _rechargeButton.SetActive(false);
        // The back animator stays off here; only Build switches it on again.
        _back.gameObject.GetComponent<Animator>().enabled = false;
        _raisedText.gameObject.SetActive(false);
        _back.color = _activatedColor;

        // The requirements object is optional, and Unity's null check skips it when it is
        // unassigned.
        if (_requirements)
        {
            _requirements.SetActive(false);
        }
        _priceObject.SetActive(false);
        if(ScrollsController.ScrollsInst.AllScrolls[_scrollInd] == ScrollsController.ScrollsInst.CurScroll)
        {
            _selectedButton.SetActive(true);
        }
        else
        {
            _selectButton.SetActive(true);
        }
    }

    public void ShowPrice(int price)
    {
        if (_requirements)
        {
            _requirements.SetActive(false);
        }
        _priceObject.SetActive(true);
        _priceText.text = price.ToString();
    }

    public void Build()
    {
        // Re-enables the animator that MarkEnabled switched off, before playing the Build
        // animation.
        _back.gameObject.GetComponent<Animator>().enabled = true;
        _back.gameObject.GetComponent<Animator>().Play("Build");
        _priceObject.SetActive(false);
    }

    public void SelectButtonOnclick()
    {
        _selectedButton.SetActive(true);
        _selectButton.SetActive(false);
        ScrollsController.ScrollsInst.SelectedScroll = ScrollsController.ScrollsInst.AllScrolls[_scrollInd];

        GameController.PlayerCharacter.PickUpScroll(_scrollInd);

        // The refresh re-runs MarkEnabled on built blocks, which derives their buttons from
        // CurScroll.
        _towerUpgradeWindow.UpdateView();
    }

    public void SelectedButtonOnclick()
    {
        _selectedButton.SetActive(false);
        _selectButton.SetActive(true);
        GameController.PlayerCharacter.RemoveScroll();
        ScrollsController.ScrollsInst.SelectedScroll = null;
    }

}
