/*
 * Runs one match as a Unity component: it sets up the scene, advances a turn state machine, tracks
 * combos and score, and plays the end-of-match sequence. It is driven through public methods:
 * OverMyRound or the Switch methods end a turn, AddCombos or AddScore count hits, and Win settles
 * the match. Each turn change raises one RoundEventHandler event and notifies every IOverRound
 * listener. In an online game the host advances turns and sends wins and round numbers as
 * NetManager "transfer" messages, which OnRecieve applies on the peer, and the *FromNet methods
 * let a guest replay turn events. Awake applies player loadouts before Start begins the
 * InitSetting coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class GameManger : MonoBehaviour,IRecieveFromServer
{
	/// <summary>
	/// Holds whose turn it is and whether that side is in its Bullet or Block phase;
	/// OverMyRoundAsync moves between these values.
	/// </summary>
	public enum GameState
	{
		BlueBullet,
		RedBullet,
		BlueBlock,
		RedBlock,
		
	}

	#region public variable
	/// <summary>
	/// Marks an online match. When true, only the host (GlobleData.isHost) advances turns and
	/// announces wins, and the *FromNet methods act only on the guest.
	/// </summary>
	public bool isOnllion;
	/// <summary>
	/// 是否为网络对战模式
	/// </summary>
	public bool isNet;
	/// <summary>
	/// When set, the next turn change waits an extra 0.5 s before switching; OverMyRoundAsync
	/// clears it after every turn change.
	/// </summary>
	public bool isLastStep;
	/// <summary>
	/// Objects hidden when the red side's end sequence plays outside single-player; bluDestroys
	/// does the same for blue.
	/// </summary>
	public GameObject[] redDestroys;
	public GameObject[] bluDestroys;
	public GameObject redKo;
	public GameObject blueKo;
	/// <summary>
	/// 爆炸
	/// </summary>
	public GameObject blueBaoZha;
	public GameObject redBaoZha;
	/// <summary>
	/// 音效
	/// </summary>
	public AudioClip backAud;
	public AudioClip winAud;
	public AudioClip koAud;
	public AudioClip brokeAud;
	/// <summary>
	/// 按钮
	/// </summary>
	public AudioClip btnNormAud;
	public AudioClip btnReturn;
	/// <summary>
	/// 游戏模式
	/// </summary>
	public GameMode gamemode;
	/// <summary>
	/// Holds the first instance created; Awake never replaces it with a later copy.
	/// </summary>
	public static GameManger instance;

	/// <summary>
	/// 蓝色面板
	/// </summary>
	/// <value>The blue pannle.</value>
	public Transform bluePannel;

	public Transform redsPannel;
	/// <summary>
	/// 暂停按钮
	/// </summary>
	/// <value>The pause.</value>
	/// 
	public Button pauseButton;

	/// <summary>
	/// 继续按钮
	/// </summary>
	/// <value>The resume.</value>
	public Button resume;

	/// <summary>
	/// 返回主菜单按钮
	/// </summary>
	/// <value>The backmenu.</value>
	public Button backmenu;

	/// <summary>
	/// 金币数
	/// </summary>
	/// <value>The gold.</value>
	public Text gold;
	
	public Text scoreText;
	
	public Text roundText;
	
	public Text roundText2;

	/// <summary>
	/// 暂停面板
	/// </summary>
	/// <value>The pause panel.</value>
	public GameObject pausePanel;

	/// <summary>
	/// 胜利
	/// </summary>
	/// <value><c>true</c> if is over; otherwise, <c>false</c>.</value>
	public bool isOver;
	/// <summary>
	/// Background overlays found by path in InitSetting and hidden when the match ends; redblack is
	/// only looked up outside single-player.
	/// </summary>
	private GameObject blueblack;

	private GameObject redblack;
	/// <summary>
	/// 当局结束
	/// </summary>
	public List<IOverRound> overRoundListener = new List<IOverRound>();

	/// <summary>
	/// Seconds a network guest waits, counted in frame time by OverTesting, before playing the
	/// stored win sequence.
	/// </summary>
	private float overTestingTime = 5f;

	/// <summary>
	/// Latches after the countdown so FadeWin starts only once.
	/// </summary>
	private bool overTesting;
		

	/// <summary>
	/// 游戏局数
	/// </summary>
	/// <value>The round.</value>
	public int round = 1;

	/// <summary>
	/// Turn counter, incremented before each turn change. Starting at 3 makes the first change give
	/// round 1 in every mode: 4 / 4 = 1, and 4 / 2 - 1 = 1.
	/// </summary>
	public float littleRound = 3f;

	/// <summary>
	/// 当前局是否结束
	/// </summary>
	/// <value><c>true</c> if round over; otherwise, <c>false</c>.</value>
	public bool roundOver = true;
	/// <summary>
	/// 当前游戏状态
	/// </summary>
	/// <value>The state.</value>
	public GameState state;

	/// <summary>
	/// 游戏初始小球速度
	/// </summary>
	public float startSpeed;
	/// <summary>
	/// 游戏得分
	/// </summary>
	public int socre;

	//本机结束对局需要存储的资料，好了告诉服务器胜利的是谁
	private Camp guestCamp;
	/// <summary>
	/// Together with guestCamp, filled by Win on a network guest and replayed by OverTesting.
	/// </summary>
	private Vector2 guestPos;


	public Sprite redBallImage;

	public Sprite blueBallImage;

	/// <summary>
	/// Indexed by DemoBallImage, whose mapped ids reach slot 16, so it needs at least 17 sprites
	/// for every mapped id to resolve.
	/// </summary>
	public Sprite[] ballSprite;

	#endregion

	#region private variable
	public delegate void RoundEventHandler();


	/// <summary>
	/// These events are invoked directly, so each one needs a subscriber before OverMyRoundAsync
	/// reaches its case, or the call throws.
	/// </summary>
	public event RoundEventHandler BlueBulletEvent;

	public event RoundEventHandler RedBulletEvent;

	public event RoundEventHandler BlueBlockEvent;

	public event RoundEventHandler RedBlockEvent;
	//设置对方退出结局
	public event RoundEventHandler ExitRedBlock;
	
	/// <summary>
	/// Exit events are raised as a Block phase ends, half a second before the next side's Bullet
	/// event.
	/// </summary>
	public event RoundEventHandler ExitRedBullet;
	
	public event RoundEventHandler ExitBlueBlock;
	
	public event RoundEventHandler ExitBlueBullet;
	#endregion




	GameManger ()
	{
	}

	/// <summary>
	/// Keeps the first instance as the shared one, then loads loadouts: ReplaceAttribute for
	/// network matches and Dressing for single-player. Both need MapManager and InputManager on
	/// this object.
	/// </summary>
	void Awake ()
	{
		if (instance == null) {

			instance = this;
		}
		ReplaceAttribute ();
		Dressing ();
	}

	/// <summary>
	/// Called every frame from Update. On a network guest (netMode 1, not host), once isOver is
	/// true it counts down overTestingTime. After about five seconds it plays FadeWin once, with
	/// the camp and position that Win stored.
	/// </summary>
	public void OverTesting ()
	{
		if (!overTesting) {
			if (GlobleData.netMode == 1 && isOver) {
				if (!GlobleData.isHost) {
					overTestingTime -= Time.deltaTime;
					if (overTestingTime < 0) {
						overTesting = true;
						StartCoroutine (FadeWin (guestCamp, guestPos));
					}
				}
			}
		}
	}

	#region privite method

	
	void Update ()
	{
		OverTesting ();
		// Only single-player shows a live score, copied every frame from socre.
		if (gamemode == GameMode.Single)
		{
			scoreText.text=socre.ToString();
			
		}
	
		
		
	}

	void Start ()
	{
		
		
		StartCoroutine (InitSetting ());
	}


	/// <summary>
	/// Sets the opening turn, finds the overlay and explosion objects under this transform, wires
	/// the pause-menu buttons, then performs the first turn change half a second later. Yielding a
	/// GameObject just waits one frame.
	/// </summary>
	IEnumerator InitSetting ()
	{
		if (gamemode == GameMode.Single) {
			try {
				AudioManager.Instance.MainSingleBGM ();
			} catch {
			}
		} else {
			// In two-player modes the side in GlobleData.firstCamp starts in its Bullet phase. The
			// first OverMyRoundAsync call below then advances from there; for example, RedBullet
			// becomes RedBlock and raises RedBlockEvent.
			if (GlobleData.firstCamp == Camp.Red) {
				state = GameState.RedBullet;
		
			} else {
				state = GameState.BlueBullet;

			}
			try {
				AudioManager.Instance.MainBGM ();
			} catch {
			}
		}
		

		pausePanel.SetActive (false);
		#region image
		// The paths are fixed. Transform.Find returns null for a missing child, so the chain
		// throws and the coroutine stops.
		blueblack = transform.Find ("2d").Find ("BLUE").Find ("BlueBeijingBlack").gameObject;
		yield return blueblack;
		blueblack.SetActive (true);
		if (gamemode != GameMode.Single) {
			redblack = transform.Find ("2d").Find ("RED").Find ("RedBeijingBlack").gameObject;
			yield return redblack;
			redblack.SetActive (true);
		}
		
		
		 // The explosion effects are looked up by name, replacing any inspector value, and start
		 // hidden.
		 blueBaoZha = transform.Find ("zongbu_posui_lanse").gameObject;
		yield return blueBaoZha;
		 redBaoZha = transform.Find ("zongbu_posui_hongse").gameObject;
		yield return redBaoZha;
		blueBaoZha.SetActive (false);
		redBaoZha.SetActive (false);
		#endregion



		// Clears the end flag and restores normal time before play starts.
		isOver = false;
		Time.timeScale = 1;

		bluePannel.Find ("BlueCannon").GetComponent<Cannon> ().SetOringinPosition ();
		redsPannel.Find ("RedCannon").GetComponent<Cannon> ().SetOringinPosition ();

		pauseButton.onClick.AddListener (() => {
			Pause ();
		}
		);

		resume.onClick.AddListener (() => {
			Resume ();
		});
		yield return null;
		backmenu.onClick.AddListener (() => {
			BackToMenu ();
		});

		yield return new WaitForSeconds (0.5f);
		
			// Online hosts start the first turn through OverNetRound, online guests wait for
			// network messages, and offline games call OverMyRound.
			if (isOnllion) {
				if (GlobleData.isHost)
					OverNetRound ();
			} else
				OverMyRound ();
		
		
		
	}

	#region Mono method

	/// <summary>
	/// Shows the pause panel with a click sound; it does not change Time.timeScale or InputManager
	/// here.
	/// </summary>
	private void Pause ()
	{
		try {
			AudioManager.Instance.PlayAudio (backAud, 1f);
		} catch {
		}
	
		pausePanel.SetActive (true);
		

	}

	/// <summary>
	/// Time is restored first because the WaitForSeconds in FadeResume runs on scaled time and must
	/// be able to elapse; input resumes half a second later.
	/// </summary>
	private void Resume ()
	{
		Time.timeScale = 1f;
		AudioManager.Instance.PlayAudio (btnNormAud, 1f);
		if (!GlobleData.isCloseMusic) {

			AudioSource.PlayClipAtPoint (backAud, Camera.main.transform.position, 0.3f);
		}
		pausePanel.SetActive (false);
		StartCoroutine (FadeResume ());
	}

	IEnumerator FadeResume ()
	{
		yield return new WaitForSeconds (0.5f);
		GetComponent<InputManager> ().isPause = false;
	}
	/// <summary>
	/// In network mode, stops this object from receiving "transfer" messages once it is destroyed.
	/// </summary>
	private void OnDestroy ()
	{
		if (GlobleData.netMode == 1) {
			NetManager.instance.DeleteFromServer (this, "transfer");
		}
	}

	/// <summary>
	/// Time scale is reset to 1 because DelayBackToMenu waits on scaled time and would never finish
	/// at 0.
	/// </summary>
	private void BackToMenu ()
	{
		Time.timeScale = 1;
		AudioManager.Instance.PlayAudio (btnReturn, 1f);
		if (!GlobleData.isCloseMusic) {

			AudioSource.PlayClipAtPoint (backAud, Camera.main.transform.position, 0.3f);
		}
		StartCoroutine (DelayBackToMenu ());
		


	}

	/// <summary>
	/// Sends the server a quit request with the player's role id, then waits 0.2 s before loading
	/// the menu scene.
	/// </summary>
	IEnumerator DelayBackToMenu ()
	{
		GameExit gameExit = new GameExit ();
		gameExit.roleId = GlobleData.userData.roleId;
		NetManager.instance.SocketSend ("quit_room_req", JsonMapper.ToJson (gameExit));
		yield return new WaitForSeconds (0.2f);
		SceneManager.LoadScene ("Menu");
	}


	#endregion
	#endregion

	/// <summary>
	/// 回合结束
	/// </summary>
	public void OverMyRound ()
	{
		// Ends the current turn. Combos reset every time, but the state only advances in an
		// offline game or on an online host, and never while isNet is set.
		roundOver = true;
		ClearCombos ();
		if (isOnllion && !GlobleData.isHost) {
			
			
			return;
		}
		if(isNet) return;
		StartCoroutine (OverMyRoundAsync ());
	}


	/// <summary>
	/// Advances the turn like OverMyRound, but does not reset combos or check isNet; online guests
	/// are ignored.
	/// </summary>
	public void OverNetRound ()
	{
		if (isOnllion && !GlobleData.isHost) {

			return;
		}

		StartCoroutine (OverMyRoundAsync ());
	}



	/// <summary>
	/// Advances littleRound and round, switches state by mode, raises the matching event, notifies
	/// IOverRound listeners and refreshes the round labels. Nothing happens once isOver is true.
	/// </summary>
	IEnumerator OverMyRoundAsync ()
	{

		if (!isOver) {

			littleRound ++;
			if(gamemode!=GameMode.Single){
			 // Two-player uses four turns per round: littleRound 7 gives 1, and 8 gives 2.
			 round = (int)(littleRound / 4);
		} 
			else{
					// Single-player uses two turns per round: littleRound 5 gives 1.5, truncated
					// to 1, and 6 gives 2.
					round = (int)(littleRound / 2 - 1);
			}
			if (isLastStep) {
				yield return new WaitForSeconds (0.5f);
			}
			
			// Single alternates BlueBullet and RedBlock. Double cycles BlueBullet, BlueBlock,
			// RedBullet, RedBlock. Any other state is left unchanged.
			switch (gamemode) {
			case GameMode.Single:
				switch (state) {
				
				case GameState.BlueBullet://蓝发射
					state = GameState.RedBlock;
					RedBlockEvent ();
					
					break;
				case GameState.RedBlock:
					state = GameState.BlueBullet;
					BlueBulletEvent ();
					break;
				default:
					break;
				}
				break;
				case GameMode.Double:
				switch (state) {
				case GameState.BlueBullet://蓝发射
					state = GameState.BlueBlock;
					BlueBlockEvent ();
					
					break;
				case GameState.RedBullet:
					state = GameState.RedBlock;
				
					RedBlockEvent ();
					break;
				// Leaving a Block phase raises its Exit event and waits half a second before the
				// next side's Bullet event.
				case GameState.BlueBlock:
					state = GameState.RedBullet;
				
					ExitBlueBlock ();
					yield return new WaitForSeconds (0.5f);
					RedBulletEvent ();//红
					
					break;
				case GameState.RedBlock:
					state = GameState.BlueBullet;
					ExitRedBlock ();
					yield return new WaitForSeconds (0.5f);
					BlueBulletEvent ();//蓝
					break;
				default:
					break;
				}
				break;
			// Debug mode raises BlueBulletEvent on every turn without changing state.
			case GameMode.Debug:
				BlueBulletEvent ();
			
	
				break;
			

			}
			foreach (var temp in overRoundListener) {
				temp.OnOverRound ();
			}
			roundText.text=round.ToString();
			// In a network two-player game the new round number is sent to the peer, which shows
			// it through OnRecieve.
			if (gamemode == GameMode.Double) {
					if(GlobleData.netMode==1){
					TransferMessage roundTransfer=new TransferMessage();
					roundTransfer.msgName="round";
						roundTransfer.roun=round;
						NetManager.instance.SocketSend("transfer",JsonMapper.ToJson(roundTransfer));
				}
				roundText2.text=round.ToString();
			
			}

			isLastStep = false;
		}

	}


	/// <summary>
	/// Plays the end sequence for Blue at the origin directly, going around Win.
	/// </summary>
	public void OfflineWin ()
	{
		WinFromServer (Camp.Blue, Vector2.zero);

	}

	#region IRecieveFromServer implementation

	/// <summary>
	/// Handles "transfer" messages from the peer. A "win" message maps camp 0 to Red and any other
	/// value to Blue, then plays the end sequence. A "round" message in network mode updates both
	/// round labels. Any exception, including a parse failure, is swallowed.
	/// </summary>
	public void OnRecieve (string funcbody)
	{
		try {
			TransferMessage msg = JsonMapper.ToObject<TransferMessage> (funcbody);
			if (msg.msgName == "win") {
			
			
				Camp camp;
				if (msg.camp == 0) {
					camp = Camp.Red;

				} else {
					camp = Camp.Blue;
				}
				Vector2 pos = new Vector2 (float.Parse (msg.x.ToString ()), float.Parse (msg.y.ToString ()));
				WinFromServer (camp, pos);
			}
			if(GlobleData.netMode==1){
				if(msg.msgName=="round"){
					roundText.text=string.Empty+msg.roun;
					roundText2.text=string.Empty+msg.roun;
				}
			}
		} catch {
		}



	}

	#endregion




	/// <summary>
	/// 本机赢得游戏
	/// </summary>
	public void Win (Camp winCamp, Vector2 pos)
	{

		// A network guest only stores the result here; OverTesting replays it after the countdown
		// if isOver becomes true.
		if (GlobleData.netMode == 1 && !GlobleData.isHost) {
			//存储临界数据
			guestCamp = winCamp;
			guestPos = pos;
		}
		// Offline games and the host act on the result. In developer mode the other match scene
		// loads instead: Double goes to MainSingle, and other modes go to MainDouble.
		if (!isOnllion || GlobleData.isHost) {
		
			if (GlobleData.isDevelopeMode) {
				if (gamemode == GameMode.Double)
					SceneManager.LoadScene ("MainSingle");
				else
					SceneManager.LoadScene ("MainDouble");
			} else {
				// isOver turns repeated calls into no-ops, so the end sequence and the win message
				// happen once.
				if (isOver)
					return;
				isOver = true;
				StartCoroutine (FadeWin (winCamp, pos));
				if (isOnllion) {
					// The host sends the camp as an integer, plus the position, so the peer can
					// replay the same sequence.
					TransferMessage msg = new TransferMessage ();


					msg.msgName = "win";
					msg.camp = (int)winCamp;
					msg.x = pos.x;
					msg.y = pos.y;
					string json = JsonMapper.ToJson (msg);
					NetManager.instance.SocketSend ("transfer", json);
				}
			}
		}
	}

	/// <summary>
	/// 提交服务器结果进行结算
	/// </summary>
	public void QuestSettlement ()
	{
		//只有网络对战对局的时候才进行结算
		if (GlobleData.netMode != 1) {
			return;
		}

		// Fills winner and loser from GlobleData.winCamp: a Red win credits redA, otherwise blueB.
		// Against a computer the room type is "Single", and whichever id is not the local role
		// becomes -1.
		GameOverMessage overmsg = new GameOverMessage ();
		if (GlobleData.winCamp == Camp.Red) {
			overmsg.winner_Id = GlobleData.onlineGame.redA.roleId;
			overmsg.loser_Id = GlobleData.onlineGame.blueB.roleId;
		} else {
			overmsg.loser_Id = GlobleData.onlineGame.redA.roleId;
			overmsg.winner_Id = GlobleData.onlineGame.blueB.roleId;
		}
		if (GlobleData.computer == Computer.Computer_null) {

				overmsg.roomType ="1v1";
		} else {
			overmsg.roomType = "Single";
			if (overmsg.winner_Id == GlobleData.userData.roleId) {
				overmsg.loser_Id = -1;
			}
			if (overmsg.loser_Id == GlobleData.userData.roleId) {
				overmsg.winner_Id = -1;
			}
		}
		NetManager.instance.SocketSend ("report_req", JsonMapper.ToJson (overmsg));
	}

	/// <summary>
	/// 网络对战使用
	/// </summary>
	/// <param name="winCamp">Win camp.</param>
	private void WinFromServer (Camp winCamp, Vector2 pos)
	{
		// Plays the end sequence without Win's guard or broadcast, for results that arrive from
		// the peer.
		StartCoroutine (FadeWin (winCamp, pos));
		
	
	
	}

	/// <summary>
	/// Hides the overlays, pauses input, records the winner and reports the settlement. It then
	/// animates the side given by winCamp and loads the result scene, about 2.5 s later in
	/// single-player and about 4 s later otherwise.
	/// </summary>
	IEnumerator FadeWin (Camp winCamp, Vector2 pos)
	{
		blueblack.SetActive (false);
		if (gamemode == GameMode.Double) {
			redblack.SetActive (false);
		}
		GetComponent<InputManager> ().isPause = true; 
		try {
			AudioManager.Instance.PlayAudio (winAud, 1f);
		} catch {
		}
		GlobleData.SetWinCamp (winCamp);
		QuestSettlement ();
		if (gamemode == GameMode.Single) {
		    
			if (pausePanel.activeSelf) {
			
				pausePanel.SetActive (false);
			}
			bluePannel.GetComponent<Animator> ().SetTrigger ("bianhui");
			blueBaoZha.SetActive (true);
			yield return new WaitForSeconds (1);
			blueBaoZha.gameObject.SetActive (false);
			bluePannel.gameObject.SetActive (true);
			yield return new WaitForSeconds (.5f);

			try {
				AudioManager.Instance.OverSingleBGM ();
			} catch {
			}
		} else {

			if (pausePanel.activeSelf) {
			
				pausePanel.SetActive (false);
			}
			// The side matching winCamp gets the "bianhui" trigger, its explosion and its hidden
			// objects, and the speaker call names the opposite colour.
			if (winCamp == Camp.Red) {
				redsPannel.GetComponent<Animator> ().SetTrigger ("bianhui");
				redBaoZha.SetActive (true);
				foreach (var temp in redDestroys) {
					temp.SetActive (false);
			}
				yield return new WaitForSeconds (1);
				SpeakController.instance.OnSuccessBlue ();
			} else {
				bluePannel.GetComponent<Animator> ().SetTrigger ("bianhui");
				blueBaoZha.SetActive (true);
				foreach (var temp in bluDestroys) {
					temp.SetActive (false);
			}
				yield return new WaitForSeconds (1);
				SpeakController.instance.OnSuccessRed ();
			}
			yield return new WaitForSeconds (1);
			// Only two-player matches clear the winCamp side's blocks through MapManager.
			if (gamemode == GameMode.Double)
				DestroyAllBlock (winCamp);
			try {
				if (winCamp == Camp.Red) {
					redKo.SetActive (true);
				} else {
					blueKo.SetActive (true);
				}

			} catch {
			}
			try {
				AudioManager.Instance.PlayAudio (koAud, 1f);
			} catch {
			}


		}
		yield return new WaitForSeconds (1f);
		// Single-player freezes time, keeps the score and raises the stored best round in
		// PlayerPrefs and in the user data when beaten, then adds the game-over scene on top of
		// this one.
		if (gamemode == GameMode.Single) {
			Time.timeScale = 0;
			GlobleData.score = socre;
			//存储最好单机
			if (!PlayerPrefs.HasKey ("SingleRound") || PlayerPrefs.GetInt ("SingleRound") < round) {
				PlayerPrefs.SetInt ("SingleRound", round);
			}
			if (GlobleData.userData.high_round < round) {
				GlobleData.userData.high_round = round;
				}
				
			
			
			Application.LoadLevelAdditive ("SingerGameover");
		} else if (isOnllion) {
		
			yield return new WaitForSeconds (1f);
			SceneManager.LoadScene ("Network_GameOver");
		} else {
			yield return new WaitForSeconds (1f);
			SceneManager.LoadScene ("GameOver");



		}
	}
	#region gameB

	/// <summary>
	/// 替换参数
	/// </summary>
	public void ReplaceAttribute ()
	{
		// Network matches replace inspector values with each player's server loadout: blue_Times
		// and red_Times from ballHp, cannon bulletNum from cannonCount, and ball sprites and
		// cannon looks by id. redA is used for red and blueB for blue.
		if (GlobleData.netMode == 1) {
			MapManager mapManual = GetComponent<MapManager> ();
			mapManual.blue_Times = GlobleData.onlineGame.blueB.ballHp;
			mapManual.red_Times = GlobleData.onlineGame.redA.ballHp;
			InputManager inputManager = GetComponent<InputManager> ();
			inputManager.redCannon.bulletNum = GlobleData.onlineGame.redA.cannonCount;
			inputManager.blueCannon.bulletNum = GlobleData.onlineGame.blueB.cannonCount;

			redBallImage = DemoBallImage (GlobleData.onlineGame.redA.ballId);
		
			blueBallImage = DemoBallImage (GlobleData.onlineGame.blueB.ballId);
			inputManager.blueCannon.ReplaceAppearance (GlobleData.onlineGame.blueB.cannonId);
			inputManager.redCannon.ReplaceAppearance (GlobleData.onlineGame.redA.cannonId);
		}
	}
#endregion
	/// <summary>
	/// Maps ball ids to ballSprite slots: 2001–2009 go to 0–8 and 3001–3008 to 9–16. Any other id
	/// falls back to slot 0.
	/// </summary>
	public Sprite DemoBallImage (int id)
	{
		int index = 0;
		switch (id) {
		case 2001:
			index = 0;
			break;
		case 2002:
			index = 1;
			break;
		case 2003:
			index = 2;
			break;
		case 2004:
			index = 3;
			break;
		case 2005:
			index = 4;
			break;
		case 2006:
			index = 5;
			break;
		case 2007:
			index = 6;
			break;
		case 2008:
			index = 7;
			break;
		case 2009:
			index = 8;
			break;
		case 3001:
			index = 9;
			break;
		case 3002:
			index = 10;
			break;
		case 3003:
			index = 11;
			break;
		case 3004:
			index = 12;
			break;
		case 3005:
			index = 13;
			break;
		case 3006:
			index = 14;
			break;
		case 3007:
			index = 15;
			break;
		case 3008:
			index = 16;
			break;
		}
		return ballSprite [index];

	}


	//combos
		#region combos
	
	public int redCombosNumber=0;
	
	public GameObject redCombosObj;
	
	public Animator redAnim;
	
	public Text redText;
	
	
	
	
	public int blueCombosNumber=0;
	
	public GameObject blueCombosObj;

	public Animator blueAnim;
	
	public Text blueText;
	
	/// <summary>
	/// Copied into combosShowTime each time a combo grows.
	/// </summary>
	[Range(0,10),Header("combos等待时间")]
	public float combosTime;

	public float combosShowTime=2;
	public GameObject redCbNbObj;
	
	public GameObject blueCbNbObj;

	public GameObject hurryObj;

	public Animator redClock;
	
	public Animator blueClock;

	/// <summary>
	/// Scale given to the combo number object on every hit.
	/// </summary>
	Vector3 nbV=new Vector3(1.6f,1.6f,1.6f);

	public GameObject senceObj;

	public GameObject redEndAnimObj;

	public GameObject blueEndAnimObj;
	
	public Animator redEndAnim;

	public Animator blueEndAnim;

	public GameObject redEndBtn;
	
	public GameObject blueEndBtn;
	
	/// <summary>
	/// Adds the combos
	/// </summary>
	public void AddCombos ()
	{
		// Only the side in its Bullet phase counts. The label appears when its panel is hidden and
		// the count is already above 4, so the sixth hit shows it: at count 5 the panel appears,
		// then the count becomes 6.
		switch (state) {
		case GameState.RedBullet:
			if(!redCombosObj.activeSelf){
				if(redCombosNumber>4){
					redText.text=string.Empty+redCombosNumber;
					redCombosObj.SetActive(true);
					redAnim.Play("ziti_donghua_hong");
					}
			
		}
			combosShowTime=combosTime;
			redCombosNumber++;
			redText.text=string.Empty+redCombosNumber;
			redCbNbObj.transform.localScale=nbV;
			
			
			break;
		case GameState.BlueBullet:
			if(!blueCombosObj.activeSelf){
				if(blueCombosNumber>4){
					
					blueText.text=string.Empty+blueCombosNumber;
					blueCombosObj.SetActive(true);
	
					blueAnim.Play("ziti_donghua_lan");
			}
			
			
			}
			combosShowTime=combosTime;
			blueCombosNumber++;
			blueText.text=string.Empty+blueCombosNumber;
			blueCbNbObj.transform.localScale=nbV;
			break;

		}

	}

	/// <summary>
	/// Clears the combos.
	/// </summary>
	void ClearCombos ()
	{
		// Called at every turn end from OverMyRound, so combos never span turns; panel visibility
		// is not changed here.
		redCombosNumber = 0;
		blueCombosNumber = 0;
		
	}
	#endregion


	#region minRoundMethod
	/// <summary>
	/// Switchs the round.
	/// </summary>
	public void SwitchRedRound ()
	{
		// Both switch methods just end the turn; the colour in the name makes no difference.
		OverMyRound();

	}
	
	public void SwitchBlueRound ()
	{
		OverMyRound ();

	}
	#endregion

	/// <summary>
	/// Counts a hit in single-player. It follows the blue combo path whatever the state and adds
	/// one point to socre, which Update displays.
	/// </summary>
	public void AddScore ()
	{
		if(!blueCombosObj.activeSelf){
			if(blueCombosNumber>4){
				blueText.text=string.Empty+blueCombosNumber;
				blueCombosObj.SetActive(true);
				
				blueAnim.Play("ziti_donghua_lan");
			}
			
			
		}
		combosShowTime=combosTime;
		blueCombosNumber++;
		blueText.text=string.Empty+blueCombosNumber;
		blueCbNbObj.transform.localScale=nbV;
		socre++;
	}

	public void AddGold (int number)
	{
		// Adds to the stored gold total; a missing key reads as 0.
		PlayerPrefs.SetInt ("Gold", PlayerPrefs.GetInt ("Gold") + number);
	}

	/// <summary>
	/// Resumes after the end sequence: clears isOver, unpauses input and time, and ends the current
	/// turn so play continues.
	/// </summary>
	public void ReturnGame ()
	{
		isOver = false;
		GetComponent<InputManager> ().isPause = false;
		Time.timeScale = 1;
		try {
			AudioManager.Instance.PlayAudio (brokeAud, 1f);
		} catch {
		}
		OverMyRound ();


	}


	public void DestroyAllBlock (Camp destroyCamp)
	{
		 GetComponent<MapManager> ().DestroyAll (destroyCamp);
	}

	/// <summary>
	/// The *FromNet methods replay a turn event only on an online guest; offline games and the host
	/// raise events from OverMyRoundAsync instead.
	/// </summary>
	public void BlueInputRoundFromNet ()
	{
		if (!isOnllion) {
		
			return;
		}
		if (GlobleData.isHost) {
			return;
		}

		BlueBulletEvent ();


	}
	
	public void RedInputRoundFromNet ()
	{
		if (!isOnllion) {

			return;
		}
		if (GlobleData.isHost) {
			return;
		}
		
		RedBulletEvent ();
		
	}

	public void BlueBlockRoundFromNet ()
	{
		if (!isOnllion) {
		
			return;
		}
		if (GlobleData.isHost) {
			return;
		}
		
		BlueBlockEvent ();
		
		
	}
	
	public void RedBlockRoundFromNet ()
	{
		if (!isOnllion) {
			return;
		}
		if (GlobleData.isHost) {
			return;
		}
		
		RedBlockEvent ();

		
	}
	/// <summary>
	/// Notifies listeners with no mode or host check.
	/// </summary>
	public void OverLittleRoundFromNet ()
	{
		foreach (var temp in overRoundListener) {
			temp.OnOverRound ();
		}
	}
	
	
	//退出回合
	public void ExitBlueRoundFromNet ()
	{
		if (!isOnllion) {
			return;
		}
		if (GlobleData.isHost) {
			return;
		}

		ExitBlueBlock ();
		
		
	}
	

	public void ExitRedRoundFromNet ()
	{
		if (!isOnllion) {
	
			return;
		}
		if (GlobleData.isHost) {
			return;
		}

		ExitRedBlock ();
		
		
	}

	
	/// <summary>
	/// Single-player only. Reads the stored ball and cannon ids (2001 and 4001 when unset), sets
	/// the blue ball and cannon sprites, then looks both ids up in the four shop tables.
	/// </summary>
	public void Dressing ()
	{
		if (gamemode != GameMode.Single) {
			return;
		}
		int ballId = 0;
		int candId = 0;
		if (!PlayerPrefs.HasKey ("StoreBullet")) {
			ballId = 2001;
		} else {
			ballId = PlayerPrefs.GetInt ("StoreBullet");
		}



		if (!PlayerPrefs.HasKey ("StoreCannon")) {
			candId = 4001;
		} else {
			candId = PlayerPrefs.GetInt ("StoreCannon");
		}
		blueBallImage = GlobleData.LoadSprite (ballId + "");
		MapManager mapManual = GetComponent<MapManager> ();
		InputManager inputManager = GetComponent<InputManager> ();
		// Cannon sprites are loaded by the id and by the id with "1" appended.
		inputManager.blueCannon.SetSprite (GlobleData.LoadSprite (candId + ""), GlobleData.LoadSprite (candId + "1"));
		BulletDiamondInfo bulletDiamondInfo = WWWCharacter.instance.GetBulletDiamondData (WWWCharacter.instance.LoadFile (WWWCharacter.instance.GetTextPath ("BulletDiamondInfo")));
		BulletGoldInfo bulletGoldInfo = WWWCharacter.instance.GetBulletGoldData (WWWCharacter.instance.LoadFile (WWWCharacter.instance.GetTextPath ("BulletGoldInfo")));
		CannonDiamondInfo cannonDiamondInfo = WWWCharacter.instance.GetCannonDiamondData (WWWCharacter.instance.LoadFile (WWWCharacter.instance.GetTextPath ("CannonDiamondInfo")));
		CannonGoldInfo cannonGoldInfo = WWWCharacter.instance.GetCannonGoldData (WWWCharacter.instance.LoadFile (WWWCharacter.instance.GetTextPath ("CannonGoldInfo")));
		// These are the defaults when an id is in no table. Gold tables are scanned after diamond
		// ones, so a gold entry wins, and within a list the last match wins.
		int ballHp = 15;
		int canHp = 1;
		for (int i = 0; i < bulletDiamondInfo.bulletDiamondList.Count; i++) {
			if (bulletDiamondInfo.bulletDiamondList [i].id == ballId) {
				ballHp = bulletDiamondInfo.bulletDiamondList [i].hp;
			}
		}
		for (int i = 0; i < bulletGoldInfo.bulletGoldList.Count; i++) {
			if (bulletGoldInfo.bulletGoldList [i].id == ballId) {
				ballHp = bulletGoldInfo.bulletGoldList [i].hp;
			}
		}
		for (int i = 0; i < cannonDiamondInfo.cannonDiamondList.Count; i++) {
			if (cannonDiamondInfo.cannonDiamondList [i].id == candId) {
				canHp = cannonDiamondInfo.cannonDiamondList [i].bulletCount;
			}
		}
		for (int i = 0; i < cannonGoldInfo.cannonGoldList.Count; i++) {
			if (cannonGoldInfo.cannonGoldList [i].id == candId) {
				canHp = cannonGoldInfo.cannonGoldList [i].bulletCount;
			}
		}
		// The blue side's blue_Times takes the ball hp, and the blue cannon's bulletNum takes the
		// cannon's bulletCount.
		mapManual.blue_Times = ballHp;
		inputManager.blueCannon.bulletNum = canHp;

	}
}
