/*
 * Central store of scrolls, reached through the static ScrollsInst that Start sets. Entry 0 of
 * AllScrolls is the empty slot: it is the starting CurScroll, what RemoveScroll and GameOver fall
 * back to, and never returned by GetRandomScrollId. The other methods mostly pass cooldown, energy
 * and icon updates on to ScrollInterface.
 */
using Assets.Scripts.Extentions;
using UnityEngine;

public class ScrollsController : MonoBehaviour
{
	public Scroll[] AllScrolls;
	public ScrollInterface ScrollInterface;
	public Scroll CurScroll;
	public Scroll SelectedScroll;
	public static ScrollsController ScrollsInst;
	private int _cooldown;


	public int TempScrollRounds;
	public int TempScrollId;

    [SerializeField] private double CrystalRechargeTime;

	public GameObject Invulnerability;

	private void Start ()
	{
		ScrollsInst = this;
		CurScroll = AllScrolls[0];
	}

	private void Update ()
	{
	}

	public Scroll GetSkroll ()
	{
		if (CurScroll != null)
		{
			return CurScroll;
		}
		return null;
	}
	/// <summary>
	/// The id indexes AllScrolls directly, and the interface icon is refreshed to match.
	/// </summary>
	public Scroll PickScroll(int scrollId)
	{
        CurScroll = AllScrolls[scrollId];
        SetScrollInterfaceIcon();
        return AllScrolls[scrollId];
    }

	public void RemoveScroll () {
		ScrollInterface.Hide();
		// The interface is hidden even when only the empty slot is held.
		if (CurScroll == AllScrolls[0])
		{
			return;
		}
		CurScroll = AllScrolls[0];
	}

    public void SetScrollInterfaceIcon()
    {
        ScrollInterface.SetScroll (CurScroll.ScrollSpriteNoBackground);
    }

	public void SetCooldown (int cd)
	{
		ScrollInterface.Cooldown (cd);
	}

	public void UpdateCooldown (int cd)
	{
		ScrollInterface.UpdateCooldown (cd);
	}

	public void UpdateEnergy (int curEnergy, int maxEnergy, bool isReady)
	{
		ScrollInterface.UpdateEnergy (curEnergy, maxEnergy, isReady);
	}

	public void Recharge()
	{
		ScrollInterface.Recharge();
	}

	public Sprite GetScrollSprite(int id) {
		return AllScrolls[id].ScrollSprite;
	}

	public int GetRandomScrollId ()
	{
		// The int overload excludes the upper bound, so ids run from 1 to the current tower level;
		// at level 4 the result is 1, 2, 3 or 4, and AllScrolls needs that many entries after 0.
		return Random.Range(1, Assets.Scripts.Services.GameData.Tower.CurrentLevel+1);
	}

	public void GameOver ()
	{
		if (CurScroll == AllScrolls[0])
		{
			//ничего не делаем - скроллов нет
			return;
		}

		if (SelectedScroll != null)
		{
			if (CurScroll != SelectedScroll)
			{
				//есть выбранный скролл, заменяем текущий на него
				CurScroll = SelectedScroll;
			}
		} else {
			// Without a selected scroll, the current one falls back to the empty slot.
			CurScroll = AllScrolls[0];
		}
	}

	public void SetTempScroll (int scrollId)
	{
		TempScrollId = scrollId;
		// A temporary scroll becomes current at once with a count of five rounds.
		TempScrollRounds = 5;

		CurScroll = AllScrolls[TempScrollId];
	}
}
