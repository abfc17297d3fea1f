/*
 * Spawns each assigned effect prefab at a fixed offset from this object, gives it the player, and
 * keeps the instance so that OnDestroy can remove it along with the controller. The cart is also
 * handed to the player as Player.Cart.
 */
using UnityEngine;

public class EffectController : MonoBehaviour {
	public CharacterController Player;

	public BlackCloudScript BlackCloud;
	public Crown Crown;
	public BlessEffectScript Bless;
	public RomantikHeartScript Heart;
	public TowerGuardScript TowerGuard;
	public ChampionsCartScript Cart;
	public PiggyCoinEffectScript PiggyCoin;

	BlackCloudScript _newBlackCloud;
	Crown _newCrowm;
	BlessEffectScript _newBless;
	RomantikHeartScript _newHeart;
	TowerGuardScript _newTowerGuard;
	ChampionsCartScript _newCart;
	PiggyCoinEffectScript _newPiggyCoin;


	// Use this for initialization
	void Start () {
		// Unassigned prefabs are skipped, so a character gets only the effects set on this
		// controller.
		if (BlackCloud) {
			_newBlackCloud = Instantiate(BlackCloud, transform.position + new Vector3(0f, 3f, -1f), Quaternion.identity);
			_newBlackCloud.Character = Player;
		}
		if (Crown) {
			_newCrowm = Instantiate(Crown, transform.position + new Vector3(0f, 1f, -1f), Quaternion.identity);
			_newCrowm.Character = Player;
		}

		if (Bless) {
			// Bless gets no offset because it moves itself onto the player's position every frame.
			_newBless = Instantiate(Bless, transform.position, Quaternion.identity);
			_newBless.Player = Player;
		}

		if (Heart) {
			_newHeart = Instantiate(Heart, transform.position + new Vector3(-0.5f, 1.4f, 0f), Quaternion.identity);
			_newHeart.Player = Player;
		}

		if (TowerGuard) {
			_newTowerGuard = Instantiate(TowerGuard, transform.position + new Vector3(0f, 1f, 0.001f), Quaternion.identity);
			_newTowerGuard.Player = Player;
		}

		if (Cart) {
			// The cart starts 2 behind and 1.7 above this object, then chases the player using its
			// own follow logic.
			_newCart = Instantiate(Cart, transform.position + new Vector3(-2f, 1.7f, 0f), Quaternion.identity);
			_newCart.Player = Player;
			Player.Cart = _newCart;
		}

		if (PiggyCoin) {
			_newPiggyCoin = Instantiate(PiggyCoin, transform.position + new Vector3(0f, 1f, 0.1f), Quaternion.identity);
			_newPiggyCoin.Character = Player;
		}
	}
		
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy () {
		// Each live effect goes with the controller.
		if (_newCrowm) {
			// The null checks skip effects that were never assigned or are already gone, since
			// several effects remove themselves once their player disappears.
			Destroy (_newCrowm.gameObject);
		}
		if (_newBless) {
			Destroy (_newBless.gameObject);
		}
		if (_newHeart) {
			Destroy (_newHeart.gameObject);
		}
		if (_newTowerGuard) {
			Destroy (_newTowerGuard.gameObject);
		}
		if (_newCart) {
			Destroy (_newCart.gameObject);
		}
		if (_newPiggyCoin) {
			Destroy (_newPiggyCoin.gameObject);
		}
	}
}
