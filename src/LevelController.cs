/*
 * Moves its own transform after the player character and builds the level as a chain of blocks.
 * While not game over, Update sets a horizontal speed from the player's x offset and a vertical
 * speed from the y offset, or instead runs a timed zoom toward the hero's tower. Further passes
 * run the intro fly-to and fly-back, follow the player's fall after death, and drift y back into a
 * band near -1. BlockSet picks each next block from the current phase's index list and places it
 * at the previous block's exit point, sometimes inserting an unlockable block first. SetRigidBody
 * has to run before the follow code reads the player's velocity.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelController : MonoBehaviour {
	public CharacterController PlayerCharacter;
	public Transform LevelControllerTransform;
	public Vector3 StartPosition;
	public SpawnController SpawnController;
	public float Speed;
	public float CurSpeed;
	public float Acceleration;
	public float CurAcceleration;
	public float AccelTime;
	private Vector3 _curPos;
	public GameController GameController;
	public LevelBlock[] LevelBlocksList;
	public LevelBlock[] LevelBlocksListPrefs;
	//список блоков обычных
	public int[] PhaseBlock_1;
	public int[] PhaseBlock_2;
	public int[] PhaseBlock_3;
	public int[] PhaseBlock_4;
	/// <summary>
	/// Start fills the four slots from PhaseBlock_1 to PhaseBlock_4, so GameController.Phase must
	/// be 0 to 3 when BlockSet indexes it.
	/// </summary>
	public int[][] Phases = new int[4][];
	//текущие родительские места появлений
	public int CurBlock;
	public int PrevBlock;
	public float PlayerHeight;
	
	private float VertSpeed;
	public bool _isGameOver;
	public MountainScript[] SecondPlanIslands;
	public MountainScript[] ThirdPlanIslands;
	public MountainScript[] FourthPlanIslands;
	public List<MountainScript> CurSecondPlanIslandsList;
	
	private Rigidbody2D _playerRigidBody;
	public CloudController CloudController;
	public LevelBlock IntroBlock;
	public float IntroTimer;
	public float IntroGoBackTimer;
	private bool _introGoBack;
	public float HightDelta;
	public float DistDelta;
	private float _baseHightDelta;
	public float _baseDistDelta;
	private float _baseCamSize;
	public Camera MainCam;
	public bool _zooming;
	public bool _zoomingOut;
	private Vector3 _targetZoomPoint;
	private float _zoomTimer;
	private Vector3 _direction;
	private Vector3 _normal;
	private float _dirLength;
	private float ZoomAccelearation = 10f;
	private float _zoomTime;
	private float _speed;
	private float _cameSizeDelta;
	private float _zoomOutTimer;
	private float _zoomOutTime;
	public float FollowSpeed;
	//music
	public AudioClip GameplayTheme;
	public GameObject GlobalConfetti;

	//создание уникальных препонов
	public LevelBlock[] UnlockableBlocks;
	public LevelBlock[] UnlockableBlocksInst;
	public int UnlockableBlockNum;
	public bool IsUnlockableTime;
	public int NewTowerLevel;
	//roulette room
	public RouletteHouseScript RouletteHouse;
	public bool IsInRouletteHouse;
	
	//анимационные переменные
	public AnimationCurve CharDash;
	public AnimationCurve FollowCurve;
	private bool _isFalling;
	private float _fallFollowTimer;
	public AnimationCurve _fallFollofSpeed;
	int _introBlockN;
	bool _isHeightCor;

	// Raised when the zoom to the hero ends and the armor window has opened.
	public static event System.Action ZoomedIn;
	
	/// <summary>
	/// Unit axes reused to build each frame's movement vector.
	/// </summary>
	private Vector3 _vector3x= new Vector3(1, 0, 0);
	private Vector3 _vector3y= new Vector3(0, 1, 0);

    public LevelController () {
	
	}
	void Start () {
		Phases[0] = PhaseBlock_1;
		Phases[1] = PhaseBlock_2;
		Phases[2] = PhaseBlock_3;
		Phases[3] = PhaseBlock_4;
		LevelControllerTransform = transform;
		CurSpeed = Speed;
		StartPosition = LevelControllerTransform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (!_isGameOver){
			_curPos = LevelControllerTransform.position;
			if (PlayerCharacter && PlayerCharacter.CharacterControllerTransform ) {
				// The offset is player x minus own x. Anywhere right of -DistDelta, with inertia,
				// speed is FollowSpeed*(offset+DistDelta): FollowSpeed 2, DistDelta 3 and offset 1
				// give 8. The next branch gives a negative speed by the same formula. The final
				// else only runs when the offset is exactly -DistDelta.
				if (PlayerCharacter.CharacterControllerTransform.position.x-LevelControllerTransform.position.x>-DistDelta){
					if(GameController.IsCameraInertionOn)
					{
						AccelTime +=Time.deltaTime;
						CurSpeed = FollowSpeed*(PlayerCharacter.CharacterControllerTransform.position.x-LevelControllerTransform.position.x+DistDelta);
					}
					else if (!GameController.IsCameraInertionOn){
						CurSpeed = _playerRigidBody.velocity.x;
					}
					
				}else if (PlayerCharacter.CharacterControllerTransform.position.x<LevelControllerTransform.position.x-DistDelta){
					CurSpeed=1*FollowSpeed*(PlayerCharacter.CharacterControllerTransform.position.x-LevelControllerTransform.position.x+DistDelta);		
				}
				else{
					CurSpeed = Speed;
					CurAcceleration = 0;
					AccelTime = 0;
		
				}
	
				//vertical
				if (Mathf.Abs(PlayerCharacter.CharacterControllerTransform.position.y-LevelControllerTransform.position.y)>HightDelta){
					if (PlayerCharacter.CharacterControllerTransform.position.y>LevelControllerTransform.position.y){
						VertSpeed = 4;
					}
					else if (_playerRigidBody.velocity.y< 0){
						VertSpeed = _playerRigidBody.velocity.y;
					}
					else{
						VertSpeed = -4;
					}
				}
				else {
					VertSpeed = 0;	
				}
			}
			// Speed grows by ZoomAccelearation each second along _normal while the camera size
			// changes by _cameSizeDelta per second. After _zoomTime the armor window opens and
			// ZoomedIn is raised.
			if (_zooming){
				_zoomTimer +=Time.deltaTime;
				_speed +=ZoomAccelearation*Time.deltaTime;
				LevelControllerTransform.position = _curPos+_normal*Time.deltaTime*_speed;
				MainCam.orthographicSize += _cameSizeDelta*Time.deltaTime;
				if (_zoomTimer>=_zoomTime){
					_zooming = false;
					_zoomTimer = 0;
					_speed = 0;
					GameController.UIController.ShowArmor();
					GameController.IsArmorWindowEneble = true;
					if (ZoomedIn != null) ZoomedIn();
				}
			}
			else {
				LevelControllerTransform.position= _curPos+(_vector3x*CurSpeed+_vector3y*VertSpeed)*Time.deltaTime;
			}
			// _cameSizeDelta holds the whole size difference, so after one second the size has
			// reached about its target.
			if (_zoomingOut){
				_zoomOutTimer +=Time.deltaTime;
				MainCam.orthographicSize += _cameSizeDelta*Time.deltaTime;
				if (_zoomOutTimer>=1){
					_zoomingOut = false;
					_zoomOutTimer = 0;
					GameController.UIController.ShowStartMenu();
					GameController.IsArmorWindowEneble = false;
				}
			}
		}
		else if (_isFalling && _isGameOver && !IsInRouletteHouse){
			if (PlayerCharacter){
				if (PlayerCharacter.CharacterControllerTransform){
					if (PlayerCharacter.IsDead){
						_fallFollowTimer +=Time.deltaTime;
						// Horizontal speed copies the player's, and vertical speed is scaled by
						// 1.3 and by the curve over one second.
						LevelControllerTransform.position+=(_vector3x*_playerRigidBody.velocity.x+_vector3y*_playerRigidBody.velocity.y*1.3f*_fallFollofSpeed.Evaluate(_fallFollowTimer/1f))*Time.deltaTime;
						if (_fallFollowTimer>=1){
							_fallFollowTimer = 0;
							_isFalling = false;
						}
					}
				}
			}
		}
		//логика для интро
		if (IntroTimer>0)
		{
			// This block also runs while _isGameOver is true, which ShowIntroBlock sets. Speed is
			// 2.5 times the gap to the spot point: a 10-unit gap moves at 25 units per second,
			// slowing as it closes. If the 5 seconds run out first, the motion just stops without
			// the pause.
			_curPos = LevelControllerTransform.position;
			CurSpeed = 2.5f*(IntroBlock.SpotPoint.transform.position.x-LevelControllerTransform.position.x);
			IntroTimer-=Time.deltaTime;
			LevelControllerTransform.position= _curPos+(_vector3x*CurSpeed+_vector3y*VertSpeed)*Time.deltaTime;
			if (IntroBlock.SpotPoint.transform.position.x-LevelControllerTransform.position.x<2)
			{
				GameController.UIController.IntroPause();
				if (_introBlockN>0){
					GameController.UIController.CustomShareButton.gameObject.SetActive(true);
				}
				_introBlockN = 0;
				CurSpeed = 0;
				GameController.IsIntroPause = true;
				IntroTimer = 0;
			}
		}
		//логика для возврата из интро
		if (_introGoBack){
			_curPos = LevelControllerTransform.position;
			// The same 2.5 gain pulls the rig back toward the player. EndIntro runs once the rig
			// is less than 4 units to the player's right.
			CurSpeed = 2.5f*(PlayerCharacter.transform.position.x-LevelControllerTransform.position.x);
			LevelControllerTransform.position= _curPos+(_vector3x*CurSpeed+_vector3y*VertSpeed)*Time.deltaTime;
			if (LevelControllerTransform.position.x-PlayerCharacter.transform.position.x<4){
				EndIntro();
				_introGoBack = false;
				CurSpeed = 0;
			}
			
		}
		//корректировка вертикального положения
		if (_isHeightCor){
			_curPos = LevelControllerTransform.position;
			// Moves 1 unit per second toward the band from -1.05 to -0.95 and stops once inside
			// it, whatever the game-over state.
			if (_curPos.y>-0.95f){
				LevelControllerTransform.position = _curPos - _vector3y*Time.deltaTime;
			}
			else if (_curPos.y<-1.05f){
				LevelControllerTransform.position = _curPos + _vector3y*Time.deltaTime;
			}
			else{
				_isHeightCor = false;
			}
		}
	}
	public void HeightCorrect(){
		
		_isHeightCor = true;
	}
	public void StopVertCorrect(){
		_isHeightCor = false;
	}
	public void GameOver(){
		// Runs once until Reset clears _isGameOver.
		if (!_isGameOver)
		{
			GameController.GameOver();
			_isGameOver = true;
			SpawnController.MonsterMockery();
			CurSpeed = 0;
		}
	}
	public void Reset(){
		_isGameOver = false;
		Debug.Log(_isGameOver);
		PlayerHeight = -1.888f;	
		// Block 0 is the start block and stays active. A CurBlock or PrevBlock of 0 means no other
		// block to hide.
		LevelBlocksList[0].gameObject.SetActive(true);
		if (!GameController.IsTutorial){
			LevelControllerTransform.position = StartPosition;
		}
		SpawnController.MonstersReset();
		SpawnController.GoldFullDestroy();
		LevelBlocksList[0].ReturnToDefault();
		IsUnlockableTime = false;
		if (CurBlock!=0){
			LevelBlocksList[CurBlock].ReturnToDefault();
			LevelBlocksList[CurBlock].gameObject.SetActive(false);
		}
		if (PrevBlock!=0){
			LevelBlocksList[PrevBlock].ReturnToDefault();
			LevelBlocksList[PrevBlock].gameObject.SetActive(false);
		}
		CurBlock = 0;
		PrevBlock = 0;
		if (UnlockableBlockNum!=0){
			// Mathf.Abs is used because UnlockableBlockNum may have been made negative by
			// BlockSet.
			Destroy(UnlockableBlocksInst[Mathf.Abs(UnlockableBlockNum)].gameObject);
			UnlockableBlockNum = 0;
		}
		
		//если туториал, дальше не обрабатывать
		if (GameController.IsTutorial){
			return;
		}
		
		foreach (MountainScript curMount in CurSecondPlanIslandsList){
			if (curMount){
				Destroy(curMount.gameObject);
			}
		}
		CurSecondPlanIslandsList.Clear();
		if (CloudController.gameObject.activeSelf){
			CloudController.Reset();
		}
	}
	
	public void SetRigidBody(){
		_playerRigidBody = PlayerCharacter.GetComponent<Rigidbody2D>();
	}
	
	public void BlockSet() {
		// UnlockableBlockNum carries a sign. UnlockableBlockSet stores a positive index. The next
		// BlockSet places the new block at that unlockable block's exit and negates the index. The
		// call after that destroys it and resets the index to 0. A new tower level always inserts
		// one; otherwise it is a coin toss.
		if (IsUnlockableTime && UnlockableBlockNum==0 ){
			//if new tower level is set - 100%, else - 50%
			if (NewTowerLevel>0){
				UnlockableBlockSet();
				return;
			}
			else{
				if (Random.Range(0, 2)==1){
					UnlockableBlockSet();
					return;
				}
				else {
					IsUnlockableTime = false;
				}
			}
			
		}
		
		if (UnlockableBlockNum<0){
			
			UnlockableBlockNum *= -1;
			Destroy(UnlockableBlocksInst[UnlockableBlockNum].gameObject);
			UnlockableBlockNum = 0;
		}
		SpawnController.MonstersDestroy();
		SpawnController.GoldDestroy();
		if (PrevBlock!=0){
			LevelBlocksList[PrevBlock].ReturnToDefault();
			LevelBlocksList[PrevBlock].gameObject.SetActive(false);
		}
		// After an unlockable block, the block before it was just hidden, so PrevBlock is set to 0
		// and only block 0 is skipped next time.
		if (UnlockableBlockNum==0){
			PrevBlock = CurBlock;
		}
		else{
			PrevBlock = 0;
		}
		// Re-rolls until the block differs from the previous one, the one before an unlockable
		// block too; this never ends if the phase list holds only that block.
		int lastBlock = CurBlock;
		while (CurBlock == lastBlock ) {
			
			CurBlock = Phases[GameController.Phase][Random.Range(0,Phases[GameController.Phase].Length)];
		}
		// Blocks are made from prefabs on first use, then reused by toggling them active.
		if (!LevelBlocksList[CurBlock]){
			LevelBlocksList[CurBlock] = GameObject.Instantiate(LevelBlocksListPrefs[CurBlock], LevelBlocksListPrefs[CurBlock].transform.position, Quaternion.identity);
			LevelBlocksList[CurBlock].LevelController = this;
		}
		LevelBlocksList[CurBlock].gameObject.SetActive(true);
		if (UnlockableBlockNum==0){
			LevelBlocksList[CurBlock].transform.position = LevelBlocksList[PrevBlock].ExitPoint.transform.position;
		}
		else{
			LevelBlocksList[CurBlock].transform.position = UnlockableBlocksInst[UnlockableBlockNum].ExitPoint.transform.position;
		}
		
		SpawnController.MonstersSet();
		SpawnController.GoldSet();
		
		if (UnlockableBlockNum > 0){
			UnlockableBlockNum*=(-1);
		}
	}
	public void UnlockableBlockSet(){
		IsUnlockableTime = false;
		SpawnController.MonstersDestroy();
		SpawnController.GoldDestroy();
		if (PrevBlock!=0){
			LevelBlocksList[PrevBlock].ReturnToDefault();
			LevelBlocksList[PrevBlock].gameObject.SetActive(false);
		}
		PrevBlock = CurBlock;
		if (NewTowerLevel>0){
			UnlockableBlockNum = NewTowerLevel;
			NewTowerLevel = 0;
		}else{
			// The integer Random.Range excludes its upper bound: TowerLevel 2 gives 1 to 6. Index
			// 0 is never chosen because 0 means no unlockable block.
			UnlockableBlockNum = Random.Range(1, GameController.HeroTower.TowerLevel+5);
		}
		if (!UnlockableBlocksInst[UnlockableBlockNum]){
			UnlockableBlocksInst[UnlockableBlockNum] = GameObject.Instantiate(UnlockableBlocks[UnlockableBlockNum], UnlockableBlocks[UnlockableBlockNum].transform.position, Quaternion.identity);
		}
		UnlockableBlocksInst[UnlockableBlockNum].gameObject.SetActive(true);
		UnlockableBlocksInst[UnlockableBlockNum].LevelController = this;
		UnlockableBlocksInst[UnlockableBlockNum].transform.position = LevelBlocksList[PrevBlock].ExitPoint.transform.position;
	}
	
	public void SecondPlanObjSet(){
		// Islands appear 21 units to the right with a whole-number y offset from -5 to 4. All
		// three layers share CurSecondPlanIslandsList, which Reset empties.
		MountainScript island = GameObject.Instantiate(SecondPlanIslands[UnityEngine.Random.Range(0,SecondPlanIslands.Length)], LevelControllerTransform.position+new Vector3(21,UnityEngine.Random.Range(-5,5),0),Quaternion.identity);
		island.LevelController = this; 
		CurSecondPlanIslandsList.Add(island);
	}
	public void ThirdPlanObjSet(){
		MountainScript island = GameObject.Instantiate(ThirdPlanIslands[UnityEngine.Random.Range(0,ThirdPlanIslands.Length)], LevelControllerTransform.position+new Vector3(21,UnityEngine.Random.Range(-5,5),0),Quaternion.identity);
		island.LevelController = this; 
		CurSecondPlanIslandsList.Add(island);
	}
	public void FourthPlanObjSet(){
		MountainScript island = GameObject.Instantiate(FourthPlanIslands[UnityEngine.Random.Range(0,FourthPlanIslands.Length)], LevelControllerTransform.position+new Vector3(21,UnityEngine.Random.Range(-5,5),2),Quaternion.identity);
		island.LevelController = this; 
		CurSecondPlanIslandsList.Add(island);
	}
	
	public void ShowIntroBlock(int _introBlockNum){
		// The stored number later decides, in the intro pass, whether the share button is shown.
		_introBlockN = _introBlockNum;
		// Setting _isGameOver stops normal following while the intro pass moves the rig. The y
		// position is snapped to the spot point's height.
		_isGameOver = true;
		IntroBlock =  GameObject.Instantiate(UnlockableBlocks[_introBlockNum],UnlockableBlocks[_introBlockNum].transform.position, Quaternion.identity);
		IntroBlock.gameObject.SetActive(true);
		VertSpeed = 0;
		IntroTimer = 5;
		LevelControllerTransform.position =new Vector3(LevelControllerTransform.position.x,IntroBlock.SpotPoint.transform.position.y,LevelControllerTransform.position.z);
	}
	
	public void ReturnToBegin(){
		_introGoBack = true;
	}
	
	public void EndIntro(){
		GameController.IsIntroPlayed = true;
		GameController.UIController.ShowStartMenu();
		GameController.UIController.UnlockLine.gameObject.SetActive(false);
		if (GameController.PlayerSessionNum==0){
			GameController.UIController.HideCurtains();
		}
		Destroy(IntroBlock.gameObject);
		// Hands control back to normal following.
		_isGameOver = false;
	}
	
	public void ZoomToHero(){
		// Does nothing unless the UI is active.
		if(!GameController.UIController.IsUiActive){ 
			return;
		}
			_zooming = true;
			// Saves the follow bands so ZoomOutHero can restore them. DistDelta 0 centres the rig
			// on the player while zoomed.
			_baseDistDelta = DistDelta;
			_baseHightDelta = HightDelta;
			_baseCamSize = MainCam.orthographicSize;
			DistDelta = 0;
			HightDelta = 8;
			if (GameController.HeroTower.Tower.Count==0){
				_targetZoomPoint = new Vector3(-1.35f,-4,2);
			}
			else{
				_targetZoomPoint = GameController.HeroTower.TowerPeak.Connection.transform.position+new Vector3(0,-2,4);
			}
			if (!MainCam.GetComponent<CameraScript>()._portrait){
				_targetZoomPoint += new Vector3(0,1,0);
			}
			// The motion starts at rest with constant acceleration a, so distance d takes
			// sqrt(2d/a) seconds: d = 5 and a = 10 give 1 s. The camera size then changes linearly
			// to 4 or 3.5 over that same time.
			_direction = _targetZoomPoint - _curPos;
			_dirLength = Mathf.Sqrt(_direction.x*_direction.x+_direction.y*_direction.y);
			_zoomTime = Mathf.Sqrt(2f*_dirLength/ZoomAccelearation);
			_normal = _direction/_dirLength;
			if (MainCam.GetComponent<CameraScript>()._portrait){
				_cameSizeDelta = (4f-_baseCamSize)/_zoomTime;
			}else{
				_cameSizeDelta = (3.5f-_baseCamSize)/_zoomTime;
			}
			MainCam.GetComponent<CameraScript>().IsZoomed = true;
	}
	
	public void ZoomOutHero(){
		// Restores the saved bands. The size difference is spread over the one-second zoom-out
		// pass in Update.
		DistDelta = _baseDistDelta;
		HightDelta = _baseHightDelta;
		_zoomingOut = true;
		if (MainCam.GetComponent<CameraScript>()._portrait){
			_cameSizeDelta = MainCam.GetComponent<CameraScript>().PortrSize-MainCam.orthographicSize;
		}else{
			_cameSizeDelta = MainCam.GetComponent<CameraScript>().LandsSize-MainCam.orthographicSize;
		}
		MainCam.GetComponent<CameraScript>().IsZoomed = false;
		
	}
	
	public void GoToRouletteHouse(){
		// IsInRouletteHouse also keeps the after-death fall-follow from running.
		_isGameOver = true;
		IsInRouletteHouse = true;
		if (MainCam.GetComponent<CameraScript>()._portrait){
			MainCam.GetComponent<CameraScript>().SetPortrait();
		}
		else{
			MainCam.GetComponent<CameraScript>().SetLandscape();
		}
	}
	
	public void ResetCamera(){
		MainCam.GetComponent<CameraScript>().ResetCam();
	}
	
	public void FalligDef(){
		_isFalling = true;
	}

	/// <summary>
	/// A portal's countdown is over: the teleport flash shows for a second.
	/// </summary>
	public void TeleportationBegining(string world){
		Debug.Log("Teleportation to " + world);
		GameController.TeleportForward.gameObject.SetActive(true);
		// Invoke finds TeleportationEnd by name, so a rename has to change both places.
		Invoke("TeleportationEnd", 1f);
	}

	void TeleportationEnd(){
		GameController.TeleportForward.gameObject.SetActive(false);
	}
	
}
