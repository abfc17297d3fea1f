/*
 * Tower upgrade window that spends stars to raise GameData.Tower.CurrentLevel, with one block per
 * level. Show reveals the currency labels, plays the appearance animation and hides the start
 * menu. Blocks below the current level are marked built, and the block at the current level shows
 * its price. BuildNewLevel checks and deducts the price, raises the level and animates the new
 * block. After one second it hides the window and currency, and after 1.2 seconds it upgrades the
 * hero tower. Hide restores the menu and panel.
 */
using Assets.Scripts;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TowerUpgradeWindow : MonoBehaviour
{
    [SerializeField] private GameObject _window;
    [SerializeField] private UIController _ui;
    [SerializeField] private TowerUpgradeWindowBlock[] _blocks;

    [SerializeField] private TextMeshProUGUI _stars;
    [SerializeField] private Image _starsIcon;

    [SerializeField] private TextMeshProUGUI _crowns;
    [SerializeField] private Image _crownsIcon;

    private int _tempSpellId = 0;
    [SerializeField] private GameObject _tempSpellWindow;
    [SerializeField] private Image _tempSpellIcon;
    [SerializeField] private TextMeshProUGUI _tempSpellName;

    [SerializeField] private Assets.Scripts.HeroTower.HeroTower HeroTower;

    public Color NotReadyColor;
    public Color ReadyColor;

    public int RechargePrice;

    public void Show()
    {
        _stars.gameObject.SetActive(true);
        _starsIcon.gameObject.SetActive(true);

        _crowns.gameObject.SetActive(true);
        _crownsIcon.gameObject.SetActive(true);

        _window.gameObject.SetActive(true);
        _window.GetComponent<Animator>().Play("Appearance");
        _ui.HideStartMenu();
        _ui.RolloutBotPanel();
        // At level zero no block is built yet, so only block 0 shows a price.
        if (GameData.Tower.CurrentLevel.Value == 0)
        {
            _blocks[GameData.Tower.CurrentLevel].ShowPrice(GameData.Tower.LevelPrice(GameData.Tower.CurrentLevel));

        }
        else
        {
            // Marks every index below the level as built; at level 2, blocks 0 and 1 are marked.
            for (int i = 0; i < GameData.Tower.CurrentLevel; i++)
            {
                _blocks[i].MarkEnabled();
            }

            // At the top level, which equals the block count, there is no next block to price.
            if (GameData.Tower.CurrentLevel.Value < _blocks.Length)
                _blocks[GameData.Tower.CurrentLevel].ShowPrice(GameData.Tower.LevelPrice(GameData.Tower.CurrentLevel));
        }
    }

    /// <summary>
    /// Does the same refresh as Show without reopening the window. Blocks call it after a scroll is
    /// selected.
    /// </summary>
    public void UpdateView()
    {
        if (GameData.Tower.CurrentLevel.Value == 0)
        {
            _blocks[GameData.Tower.CurrentLevel].ShowPrice(GameData.Tower.LevelPrice(GameData.Tower.CurrentLevel));

        }
        else
        {
            for (int i = 0; i < GameData.Tower.CurrentLevel; i++)
            {
                _blocks[i].MarkEnabled();
            }

            if (GameData.Tower.CurrentLevel.Value < _blocks.Length)
                _blocks[GameData.Tower.CurrentLevel].ShowPrice(GameData.Tower.LevelPrice(GameData.Tower.CurrentLevel));
        }
    }

    public void Hide()
    {
        _window.gameObject.SetActive(false);
        _ui.ShowStartMenu();
        _ui.RolldownBotPanel();
    }

    public void BuildNewLevel()
    {
        // The price is taken from the level before the increment. If stars are short, the shortage
        // screen opens and nothing changes.
        if (GameData.Resources.Stars.Value < GameData.Tower.LevelPrice(GameData.Tower.CurrentLevel))
        {
            NotEnoughCrownsScreen.Instance.Appear(ResourceType.Stars);
            return;
        }

        GameData.Resources.Stars.Value -= GameData.Tower.LevelPrice(GameData.Tower.CurrentLevel);

        GameData.Tower.CurrentLevel.Value++;

        _blocks[GameData.Tower.CurrentLevel - 1].Build();

        CoroutinesHolder.Instance.AfterSeconds(1f, () =>
        {
            _stars.gameObject.SetActive(false);
            _starsIcon.gameObject.SetActive(false);
            _crowns.gameObject.SetActive(false);
            _crownsIcon.gameObject.SetActive(false);
            _window.gameObject.SetActive(false);
            _ui.RolldownBotPanel();
        });

        CoroutinesHolder.Instance.AfterSeconds(1.2f, () =>
        {
            _window.gameObject.SetActive(false);
        });


        CoroutinesHolder.Instance.AfterSeconds(1.2f, () =>
        {
            HeroTower.UpgradeTower();
        });
    }

    public void HideTempSpellWindow()
    {
        _tempSpellWindow.gameObject.SetActive(false);
    }
}
