using UnityEngine;
using Soomla.Store;
using GameAnalyticsSDK;

/// <summary>
/// The roulette house: for RoulettePlayPrice coins six armors are set on the wheel, the arrow
/// spins, and the armor it stops on is won; an ad pays for one more spin.
/// The buttons of the roulette UI call GoToHouse, SetPrises, RollArrow, GetPrise and CloseHouse.
/// </summary>
public class RouletteHouseScript : MonoBehaviour {
	public GameController GameController;
	public GamblingArrow Arrow;
	public int RoulettePlayPrice;
	// One per wheel sector, in the order of GamblingArrow's prize indices.
	public SpriteRenderer[] PriseSlots;

	private int[] _prises = new int[6];
	private int _prise;

	public void GoToHouse(){
		if (!GameController.UIController.IsUiActive) return;
		// From the game-over menu a new run is set up first, so leaving the house finds the start
		// menu and a live hero.
		if (GameController.PlayerCharacter.IsDead){
			GameController.GameReset();
			GameController.UIController.GameReset();
		}
		GameController.UIController.HideStartMenu();
		GameController.LevelController.GoToRouletteHouse();
		GameController.UIController.ShowRouletteHouseUi();
		// Taps must not start a run while the player is in the house.
		GameController.UIController.IsUiActive = false;
	}

	public void SetPrises(){
		// Both the run's coins and the store's balance pay, after the store has been topped up to
		// the run's count, as for the tower upgrade.
		if (GameController.Coins > StoreInventory.GetItemBalance("coins")){
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins",
				GameController.Coins - (int)StoreInventory.GetItemBalance("coins"), "Gameplay", "Coins");
			StoreInventory.GiveItem("coins", GameController.Coins - (int)StoreInventory.GetItemBalance("coins"));
		}
		if (GameController.Coins < RoulettePlayPrice || StoreInventory.GetItemBalance("coins") < RoulettePlayPrice){
			GameController.UIController.NeedGoldTextAppear();
			return;
		}
		StoreInventory.TakeItem("coins", RoulettePlayPrice);
		GameController.Coins -= RoulettePlayPrice;
		Assets.Scripts.Services.GameData.Resources.Coins.Value = GameController.Coins;
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", RoulettePlayPrice, "Roulette", "Coins");

		// Armors 0 and 1 (the first hero and the piggy bank) are never on the wheel; owned ones
		// can be, and give "Already in the collection".
		for (int i = 0; i < _prises.Length; i++){
			_prises[i] = Random.Range(2, GameController.CharacterList.Length);
			CharacterController armor = GameController.CharacterList[_prises[i]];
			PriseSlots[i].sprite = armor.SpriteForPrev ? armor.SpriteForPrev : armor.GetComponent<SpriteRenderer>().sprite;
		}

		GameController.UIController.WinNewArmorText.gameObject.SetActive(false);
		GameController.UIController.SetPriseseButton.gameObject.SetActive(false);
		GameController.UIController.CloseRouletteHouse.gameObject.SetActive(false);
		Arrow.DefaultRot();
		GameController.UIController.ShowRollButton();
	}

	public void RollArrow(){
		GameController.UIController.RollArrowButton.gameObject.SetActive(false);
		Arrow.StartRolling();
	}

	public void ActivatePrise(int priseNum){
		_prise = _prises[priseNum];
		GameController.UIController.RouletteResult();
	}

	/// <summary>
	/// Called once the reroll ad has been watched: the same wheel spins again.
	/// </summary>
	public void Reroll(){
		GameController.UIController.GetPriseButton.gameObject.SetActive(false);
		GameController.UIController.RerollButton.gameObject.SetActive(false);
		GameController.UIController.CloseRouletteHouse.gameObject.SetActive(false);
		Arrow.StartRolling();
	}

	public void GetPrise(){
		LeaveHouse();
		// Grants the armor and opens the window that shows it; closing it shows the start menu.
		GameController.UIController.ShowPurchaseWindow(_prise);
	}

	public void CloseHouse(){
		LeaveHouse();
		GameController.UIController.ShowStartMenu();
	}

	void LeaveHouse(){
		GameController.UIController.HideRouletteHouseUi();
		GameController.LevelController.IsInRouletteHouse = false;
		GameController.LevelController._isGameOver = false;
		GameController.LevelController.ResetCamera();
	}
}
