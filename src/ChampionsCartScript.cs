/*
 * Makes a cart trail the player. Horizontally it moves at a constant Speed while within DistDelta
 * of the player, and otherwise at a speed proportional to the gap beyond DistDelta. Vertically it
 * closes on a point 1.4 above the player once it is off by more than HightDelta. It destroys
 * itself when there is no player, and GenerateCup spawns a cup offset by (1, 1) from it that
 * shares the same player.
 */
using UnityEngine;

public class ChampionsCartScript : MonoBehaviour {
	public CharacterController Player;
	Transform _transform;
	Vector3 _curPos;
	public float DistDelta;
	float AccelTime;
	float CurSpeed;
	public float FollowSpeed;
	public float Speed;
	public float _curVertDist;
	public float HightDelta;
	public float VertSpeed;
	public float Acceleration;
	public float CurVertSpeed;
	float _newX;
	float _newY;
	float _pulsFrq = 1f;
	public float _pulsTimer;
	float _curPoints;
	float _prevPoints;
	public float _pointsBonus;

	Animator _anim;

	public ChampionsCupScript Cup;

	// Use this for initialization
	void Start () {
		_transform = transform;

		_anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (!Player) {
			Destroy(gameObject);
			return;
		}
		_curPoints = Player.LevelController.GameController.Points;

		_curPos = _transform.position;
		if (Player && Player.CharacterControllerTransform) {
			if (Player.CharacterControllerTransform.position.x - _transform.position.x > DistDelta) {
				// Speed grows with the excess distance: FollowSpeed 2, a gap of 5 and DistDelta 3
				// give 2 * (5 - 3) = 4 units per second toward the player.
				CurSpeed = FollowSpeed * (Player.CharacterControllerTransform.position.x - _transform.position.x - DistDelta);
			}
			else if (_transform.position.x - Player.CharacterControllerTransform.position.x > DistDelta) {
				CurSpeed = -FollowSpeed * (_transform.position.x - Player.CharacterControllerTransform.position.x - DistDelta);
			}
			else {
				CurSpeed = Speed;
				AccelTime = 0f;
			}
			
			if (base.transform.position.y - Player.CharacterControllerTransform.position.y - 1.4f > HightDelta) {
				// The vertical correction uses the whole offset from the target height, not just
				// the excess over HightDelta, so it takes effect at full strength as soon as the
				// dead zone is left.
				CurVertSpeed = -VertSpeed * (_transform.position.y - Player.CharacterControllerTransform.position.y - 1.4f);
			}
			else if (Player.CharacterControllerTransform.position.y + 1.4f - base.transform.position.y > HightDelta) {
				CurVertSpeed = VertSpeed * (Player.CharacterControllerTransform.position.y + 1.4f - _transform.position.y);
			}
			else {
				CurVertSpeed = 0f;
			}
				
			_newX = _curPos.x + CurSpeed * Time.deltaTime;
			_newY = _curPos.y + CurVertSpeed * Time.deltaTime;
			
			_transform.position = new Vector3(_newX, _newY, _curPos.z);
		}
	}

	public void GenerateCup () {
		ChampionsCupScript lCup = Instantiate (Cup, _transform.position + new Vector3 (1f, 1f, 0f), Quaternion.identity);
		lCup.Player = Player;
	}
}
