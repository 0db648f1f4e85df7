/*
 * Runs one level of a bus-driving scene. Awake reads the chosen level and bus from PlayerPrefs,
 * turns on that level's mission objects and that bus, and places the bus at the mission's start.
 * Start shows a typed instruction; once Play is called, Update counts the mission timer down,
 * fails the level at zero, and points the bus's directional arrow at the current pick point, drop
 * point or checkpoint. Passenger missions run PickUpPassangers, AfterPickingPassagers,
 * DropPassangers, then LevelUp; checkpoint missions advance through AfterCheckPointCollect until
 * the last one triggers LevelUp. LevelUp and LevelFail each check the other's flag, so only the
 * first to run shows its panel, scores and stops time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;

[AddComponentMenu("BoneCracker Games/Realistic Car Controller/AI/AI Controller")]
public class GamePlay : MonoBehaviour {
	/// <summary>
	/// Overwritten in Awake from the "carIndex" PlayerPrefs key, so the inspector value has no
	/// effect at runtime.
	/// </summary>
	public int busIndex;
	[Header("Control&Cameras")]
	public GameObject busControls;
	public GameObject busCamera;

	/// <summary>
	/// One object per selectable bus; only bus[busIndex] is activated, and every method reaches the
	/// driven bus through that index.
	/// </summary>
	[Header("Objects")]
	public GameObject[] bus;

	[Header("GUI")]
	public Button volumeBtn;
	/// <summary>
	/// triggerAudio uses element 0 as the muted icon and element 1 as the sound-on icon, so at
	/// least two sprites are needed.
	/// </summary>
	public Sprite[] volImg;
	public GameObject Pause_pnl;	
	public GameObject instruction_pnl;
	public GameObject guide_pnl;
	public GameObject fadeInOut_pnl;
	public GameObject checkPoint_pnl;
	public Text timerTxt;
	public Text instruction_txt;
	public Text guide_txt;
	public Text checkPoint_txt;
	public Text passangerCount_txt;
	public Image loadingBar_img;
	public GameObject busStart_btn;

	[Header("Level UP")]
	public GameObject LevelUp_pnl;
	public GameObject timePlusTXT;
	public Text reward_txt;
	[HideInInspector]
	public int reward;
	public Text timeBonus_txt;
	[HideInInspector]
	public int timeBonus;
	public Text totalScore_txt;
	public Text checkPointBouns_txt;

	[Header("Level Fail")]
	public GameObject LevelFail_pnl;

	/// <summary>
	/// LevelUp does nothing once isLevelFail is set, and LevelFail does nothing once
	/// isLevelComplete is set, so a level can end only one way.
	/// </summary>
	bool isLevelComplete;
	bool isLevelFail; 
	[HideInInspector]
	public bool gameEnd;
	[HideInInspector]
	public bool isDirectionalArrow;
	[HideInInspector]
	public bool isPickingPassanger;
	[HideInInspector]
	public bool isDropingPassanger;
	[HideInInspector]
	public bool isCheckPoint;
	[HideInInspector]
	public bool isHornOn;
	[HideInInspector]
	public int ratePanelIndex;
	[HideInInspector]
	public int pickPointIndex;
	/// <summary>
	/// Index of the checkpoint currently shown, and also the number collected so far, displayed as
	/// "collected/total".
	/// </summary>
	[HideInInspector]
	public int checkPointIndex;

	[Header("Sound Track")]
	public int audioNumber;  
	public AudioClip[] tracks;
	AudioSource audioSource;

	[System.Serializable]
	public class Missions
	{
		public MissionType missionType;
		public GameObject levelToActivate;
		public GameObject []passangers;
		public GameObject []checkPoints;
		public Transform dropPoint;
		public Transform pickPoint;
		public Transform busPosition;
		public float myTimer;
		public string instruction;
		public string passangerInstruction;
		public string passangerDialog;
		public string driverDialog;
	}
	/// <summary>
	/// Only PassangerTransport and CheckPoint get behaviour in this class; for any other type no
	/// arrow flags are set and LevelUp adds no reward.
	/// </summary>
	public enum MissionType
	{
		PassangerTransport,
		ArrowBlue,
		GiftPack,
		FindBlackBox,
		TireCollection,
		CheckPoint		
	}
    public int levelNo = 1;
    /// <summary>
    /// levelNo is 1-based, so the array needs one entry for every level number that can be stored
    /// under "CurrentLevel".
    /// </summary>
    public Missions[] _Missions = new Missions [2];
	BusController _busController;
	RCC_DashboardInputs rcc_dashbord;
	public Button buttons;
	public Button steering;
	/// <summary>
	/// Fetches RCC_Settings.Instance on first access and caches it for later calls.
	/// </summary>
	private RCC_Settings RCCSettingsInstance; private RCC_Settings RCCSettings{get{if (RCCSettingsInstance == null) {RCCSettingsInstance = RCC_Settings.Instance;} return RCCSettingsInstance;}}
	/// <summary>
	/// Set in Awake, so it refers to the most recently woken GamePlay.
	/// </summary>
	public static GamePlay ins { get; set; }
	/// <summary>
	/// Placement happens here so that Start, which runs later, can read components from the already
	/// active bus.
	/// </summary>
	void Awake()
	{
		ins = this;
		// The event is static, so OnDestroy removes this handler; without that a reloaded scene
		// would keep calling into the destroyed instance.
		ConsoliAds.onRewardedVideoAdCompletedEvent += onRewardedVideoCompleted;
		// For example a stored value of 3 selects _Missions[2] everywhere below.
		levelNo = PlayerPrefs.GetInt("CurrentLevel");
		busIndex = PlayerPrefs.GetInt("carIndex");
		_Missions[levelNo-1].levelToActivate.SetActive(true);
		bus[busIndex].SetActive(true);
		bus[busIndex].transform.SetPositionAndRotation(_Missions[levelNo - 1].busPosition.position, _Missions[levelNo - 1].busPosition.rotation);
		busCamera.GetComponent<RCC_Camera>().SetPlayerCar(bus[busIndex]);
		// Takes the first dashboard found in the scene; Start hands it the chosen bus's car
		// controller.
		rcc_dashbord = (RCC_DashboardInputs)FindObjectOfType(typeof(RCC_DashboardInputs));
	}

	void OnDestroy()
	{
		ConsoliAds.onRewardedVideoAdCompletedEvent -= onRewardedVideoCompleted;
	}

	void Start ()
	{
		// Keeps the timer frozen while the instruction panel is up; Play clears it.
		gameEnd = true;
		busControls.SetActive (false);	
		instruction_pnl.SetActive (true);
		audioSource = GetComponent<AudioSource>();
		_busController = bus [busIndex].GetComponent<BusController>();
		rcc_dashbord.GetVehicle (bus [busIndex].GetComponent<RCC_CarControllerV3> ());
		loadingBar_img.fillAmount = 0;
		ActivateThingsAccordingToLevel ();
		GameSoundTracks ();
		StartCoroutine (InstructionTyping ());
	}

	void Update () 
	{	
		if (!gameEnd) 
		{
			// Uses scaled time, so the timer stalls whenever Time.timeScale is 0. Reaching zero
			// clamps the value and sets gameEnd, so LevelFail is started just once.
			if (_Missions[levelNo - 1].myTimer > 0) 
			{
				ConvertTimer ();
				_Missions[levelNo - 1].myTimer -= Time.deltaTime;
			} else if (_Missions[levelNo - 1].myTimer <= 0) 
			{
				_Missions[levelNo - 1].myTimer = 0;
				gameEnd = true;
				StartCoroutine (LevelFail());
			}
		}
		// If more than one phase flag is set, the last LookAt wins. isCheckPoint is cleared before
		// checkPointIndex passes the last element, so the checkpoint lookup stays in range.
		if (isDirectionalArrow && isPickingPassanger) 
		{
			_busController.dirctionalArrow.transform.LookAt (_Missions[levelNo - 1].pickPoint);
		}
		if (isDirectionalArrow && isDropingPassanger) 
		{
			_busController.dirctionalArrow.transform.LookAt (_Missions[levelNo - 1].dropPoint);
		}
		if(isDirectionalArrow && isCheckPoint)
		{
			_busController.dirctionalArrow.transform.LookAt(_Missions[levelNo - 1].checkPoints[checkPointIndex].transform);
		}
	}
	/// <summary>
	/// Pause state toggled by PauseUnPause.
	/// </summary>
	private bool isUnpaused = true;
	/// <summary>
	/// Restores normal time, lets Update run the timer, and swaps the instruction panel for the
	/// driving controls.
	/// </summary>
	public void Play()
	{
		Time.timeScale = 1;
		gameEnd = false;
		instruction_pnl.SetActive (false);
		busControls.SetActive (true);
	}
	/// <summary>
	/// For a checkpoint mission all checkpoints are hidden and only the current one (index 0 at
	/// start) shown, with a counter such as "0/5". The level number then picks which spawn groups
	/// appear; levels not listed, such as 4 or 6, get none.
	/// </summary>
	void ActivateThingsAccordingToLevel()
	{
		if (_Missions[levelNo - 1].missionType == MissionType.PassangerTransport) 
		{			
			isDirectionalArrow = true;
			isPickingPassanger = true;
			_Missions[levelNo - 1].pickPoint.gameObject.SetActive (true);
			for(int i = 0; i < _Missions[levelNo - 1].passangers.Length; i++)
			{
				_Missions[levelNo - 1].passangers[i].SetActive (true);
			}
		} 
		else if (_Missions [levelNo - 1].missionType == MissionType.CheckPoint)
		{		
			isDirectionalArrow = true;
			isCheckPoint = true;
			for (int i = 0; i < _Missions[levelNo - 1].checkPoints.Length; i++) 
			{
				_Missions [levelNo - 1].checkPoints [i].SetActive (false);
			}
			_Missions [levelNo - 1].checkPoints [checkPointIndex].SetActive (true);
			checkPoint_pnl.SetActive (true);
			checkPoint_txt.text = checkPointIndex.ToString () + "/" + _Missions [levelNo - 1].checkPoints.Length.ToString ();
		}

		if (levelNo == 1) 
		{
			Station1.SetActive (true);
		} else if (levelNo == 2 || levelNo == 3 || levelNo == 7 || levelNo ==9 || levelNo == 10 || levelNo == 11 || levelNo == 12 || levelNo == 13 || levelNo == 15) 
		{
			OffRoad.SetActive (true);
		} else if (levelNo == 5 || levelNo == 8 || levelNo == 14)
		{
			Station2.SetActive (true);
			Station1.SetActive (true);
		}
	}

	[Header("SpwanCharacters")]
	public GameObject Station1;
	public GameObject Station2;
	public GameObject OffRoad;
	/// <summary>
	/// Freezes the bus and stops its engine, then sends each passenger walking to whichever door
	/// seat is nearer. The waits add up to 15 seconds before AfterPickingPassagers runs.
	/// </summary>
	public IEnumerator PickUpPassangers()
	{
		busControls.SetActive(false);
		_busController.dirctionalArrow.SetActive(false);
		bus[busIndex].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		bus[busIndex].GetComponent<RCC_CarControllerV3>().KillEngine();
		yield return new WaitForSeconds(2);
		for (int i = 0; i < _Missions[levelNo - 1].passangers.Length; i++) 
		{
			float dis1 = Vector3.Distance (_Missions[levelNo - 1].passangers [i].transform.position, _busController.sitPositionDoor1.transform.position);
			float dis2 = Vector3.Distance (_Missions[levelNo - 1].passangers [i].transform.position, _busController.sitPositionDoor2.transform.position);
			// For example dis1 = 4 and dis2 = 6 picks door 1; equal distances go to door 2.
			if (dis1 < dis2) 
			{
				_Missions[levelNo - 1].passangers[i].GetComponent<UnityEngine.AI.NavMeshAgent> ().SetDestination (_busController.sitPositionDoor1.transform.position);
				_Missions[levelNo - 1].passangers [i].GetComponent<Animator> ().SetBool ("IsWalk", true);
			} else 
			{
				_Missions[levelNo - 1].passangers[i].GetComponent<UnityEngine.AI.NavMeshAgent> ().SetDestination (_busController.sitPositionDoor2.transform.position);
				_Missions[levelNo - 1].passangers [i].GetComponent<Animator> ().SetBool ("IsWalk", true);
			}
		}
		passangerCount_txt.text = _Missions[levelNo - 1].passangers.Length.ToString ();
		yield return new WaitForSeconds (3);
		// Increments the bus controller's action camera index between the walk and the door
		// opening.
		_busController.actionCamLerpIndex++;
		yield return new WaitForSeconds (1);
		_busController.door1.GetComponent<Animator> ().SetBool ("IsOpen", true);
		_busController.door2.GetComponent<Animator> ().SetBool ("IsOpen", true);
		yield return new WaitForSeconds (8);
		fadeInOut_pnl.SetActive (true);
		yield return new WaitForSeconds (1);
		AfterPickingPassagers ();
	}

	/// <summary>
	/// Hides the passengers and parents them under the bus's charactersParent so they travel with
	/// it. It then switches the phase flags from picking to dropping, so Update aims the arrow at
	/// the drop point, and frees the bus.
	/// </summary>
	public void AfterPickingPassagers()
	{
		fadeInOut_pnl.SetActive (false);
		_busController.dirctionalArrow.SetActive (true);
		for (int i = 0; i < _Missions[levelNo - 1].passangers.Length; i++) 
		{
			_Missions[levelNo - 1].passangers [i].SetActive (false);
			_Missions[levelNo - 1].passangers [i].transform.SetParent (_busController.charactersParent);
		}
		_busController.door1.GetComponent<Animator> ().SetBool ("IsOpen", false);
		_busController.door2.GetComponent<Animator> ().SetBool ("IsOpen", false);
		isPickingPassanger = false;
		_busController.isBusCamRotate = false;
		busCamera.SetActive (true);
		busControls.SetActive (true);
		_busController.actionCamera.SetActive (false);
		_busController.dirctionalArrow.SetActive (true);
		isDropingPassanger = true;
	 	isDirectionalArrow = true;
		_Missions[levelNo - 1].dropPoint.gameObject.SetActive (true);
		bus[busIndex].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		bus[busIndex].GetComponent<RCC_CarControllerV3>().StartEngine();
	}

	/// <summary>
	/// Freezes the bus with doors open, then re-enables each passenger at a random door and sends
	/// it walking away, one per second. For example 4 passengers take 3 + 4 + 2 + 1 + 2 = 12
	/// seconds before LevelUp starts.
	/// </summary>
	public IEnumerator DropPassangers()
	{
		_busController.dirctionalArrow.SetActive (false);
		_busController.door1.GetComponent<Animator> ().SetBool ("IsOpen", true);
		_busController.door2.GetComponent<Animator> ().SetBool ("IsOpen", true);
		bus[busIndex].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		bus[busIndex].GetComponent<RCC_CarControllerV3>().KillEngine();
		yield return new WaitForSeconds (3);
		fadeInOut_pnl.SetActive (true);
		for (int i = 0; i < _Missions[levelNo - 1].passangers.Length; i++) 
		{
			_Missions[levelNo - 1].passangers [i].SetActive (true);
			print (_Missions[levelNo - 1].passangers [i]);
			// The integer overload excludes the upper bound, so this yields only 0 or 1.
			int dropDoorIndex = Random.Range (0, 2);
			print ("DropPassangerIndes" + dropDoorIndex);
			if (dropDoorIndex == 0) 
			{
				_Missions[levelNo - 1].passangers [i].transform.position = _busController.sitPositionDoor1.position;
				_Missions[levelNo - 1].passangers [i].GetComponent<UnityEngine.AI.NavMeshAgent> ().SetDestination (_busController.passangerDesPoint1.position);
			}
			else if (dropDoorIndex == 1) 
			{
				_Missions[levelNo - 1].passangers [i].transform.position = _busController.sitPositionDoor2.position;
				_Missions[levelNo - 1].passangers [i].GetComponent<UnityEngine.AI.NavMeshAgent> ().SetDestination (_busController.PassangerDesPoint2.position);
			}
			_Missions[levelNo - 1].passangers [i].GetComponent<Animator> ().SetBool ("IsWalk", true);
			yield return new WaitForSeconds (1);
		}	
		passangerCount_txt.text = "0";
		yield return new WaitForSeconds (2);
		fadeInOut_pnl.SetActive (false);
		yield return new WaitForSeconds (1);
		_busController.door1.GetComponent<Animator> ().SetBool ("IsOpen", false);
		_busController.door2.GetComponent<Animator> ().SetBool ("IsOpen", false);
		yield return new WaitForSeconds (2);
		StartCoroutine(LevelUp());
	}

	/// <summary>
	/// With 5 checkpoints, collecting index 4 is the last: the counter shows "5/5" and LevelUp
	/// starts. Otherwise the index advances and the next checkpoint is shown; the collected one is
	/// not hidden here.
	/// </summary>
	public void AfterCheckPointCollect()
	{
		if (_Missions [levelNo - 1].checkPoints.Length - 1 == checkPointIndex) 
		{
			isDirectionalArrow = false;
			isCheckPoint = false;
			_busController.dirctionalArrow.SetActive (false);
			checkPointIndex++;
			checkPoint_txt.text = checkPointIndex.ToString () + "/" + _Missions [levelNo - 1].checkPoints.Length.ToString ();
			StartCoroutine (LevelUp ());
		} 
		else
		{
			checkPointIndex++;
			checkPoint_txt.text = checkPointIndex.ToString () + "/" + _Missions [levelNo - 1].checkPoints.Length.ToString ();
			_Missions [levelNo - 1].checkPoints [checkPointIndex].SetActive (true);
		}
	}

	/// <summary>
	/// Appends one character every 0.02 scaled seconds and plays the text's sound each time, so 100
	/// characters take about 2 seconds.
	/// </summary>
	public IEnumerator InstructionTyping()
	{
		instruction_pnl.SetActive (true);
		instruction_txt.text = string.Empty;
		foreach (char letter in _Missions[levelNo - 1].instruction.ToCharArray()) 
		{
			instruction_txt.text += letter;
			instruction_txt.gameObject.GetComponent<AudioSource> ().Play ();
			yield return new WaitForSeconds (.02f);
		}
	}

	/// <summary>
	/// Splits the remaining seconds into two-digit fields; for example 125.7 gives "02:05".
	/// </summary>
	public void ConvertTimer()
	{
		string minutes = Mathf.Floor (_Missions[levelNo - 1].myTimer / 60).ToString("00");
		string seconds = Mathf.Floor (_Missions[levelNo - 1].myTimer % 60).ToString("00");
		timerTxt.text = minutes + ":" + seconds;
	}

	/// <summary>
	/// Called by name through Invoke from the pause and end-of-level paths.
	/// </summary>
	public void TimeStop()
	{
		Time.timeScale = 0;
	}

	/// <summary>
	/// Moves the action camera to the bus camera's position after switching back to the bus camera,
	/// so the next use of the action camera starts there.
	/// </summary>
	public void BackToNormal()
	{
		_busController.actionCamera.SetActive(false);
		busCamera.SetActive(true);
		_busController.actionCamera.transform.position = busCamera.transform.position;
		Time.timeScale = 1;
	}

	/// <summary>
	/// Pausing freezes and silences the bus and mutes the fuel warning sound if it is showing.
	/// Unpausing reverses each step and sets time back to 1.
	/// </summary>
	public void PauseUnPause()
	{
		if (isUnpaused == true) {
			isUnpaused = false;
			Pause_pnl.SetActive (true);
			 busControls.SetActive (false);
			audioSource.volume = 0.1f;
			bus[busIndex].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			bus[busIndex].GetComponent<RCC_CarControllerV3>().KillEngine();
			if (_busController.outOfFuelWarrning_pnl.activeSelf)
			{
				_busController.outOfFuelWarrning_pnl.GetComponent<AudioSource> ().enabled = false;
			}
			// Time is stopped a second later, not at once, so the freeze and UI changes happen
			// while time is still running; unpausing before then cancels the delayed TimeStop.
			Invoke ("TimeStop", 1);
		}
		else if (isUnpaused == false) 
		{
			isUnpaused = true;	
			Pause_pnl.SetActive (false);
			busControls.SetActive (true);
			audioSource.volume = .6f;
			CancelInvoke ("TimeStop");
			bus[busIndex].GetComponent<RCC_CarControllerV3>().StartEngine();
			bus[busIndex].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			if (_busController.outOfFuelWarrning_pnl.activeSelf)
			{
				_busController.outOfFuelWarrning_pnl.GetComponent<AudioSource> ().enabled = true;
			}
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Freezes the bus and switches to the action camera, then after 2 seconds scores the run.
	/// Because gameEnd stops the countdown, myTimer holds the time left at completion.
	/// </summary>
	public IEnumerator LevelUp()
	{
		print ("Level Up");
		if (!isLevelFail)
		{
			gameEnd = true;
			isLevelComplete = true;			
			busControls.SetActive (false);
			_busController.outOfFuelWarrning_pnl.SetActive (false);
			bus [busIndex].GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
			 bus [busIndex].GetComponent<RCC_CarControllerV3> ().KillEngine ();
			_busController.actionCamera.SetActive (true);
			guide_pnl.SetActive (false);
			busCamera.SetActive (false);
			yield return new WaitForSeconds (2);
			if (LevelUp_pnl != null) 
			{
				audioSource.volume = 0.4f;
				if (_Missions[levelNo - 1].missionType == MissionType.CheckPoint)
				{
					reward = 260;
					// For example 45.6 seconds left gives 3 × 46 = 138; with 5 checkpoints the
					// total is 260 + 138 + 50 = 448.
					timeBonus = 3*Mathf.RoundToInt(_Missions[levelNo - 1].myTimer);
					timeBonus_txt.text = timeBonus.ToString();
					reward_txt.text = reward.ToString();
					checkPointBouns_txt.text = "10X"+checkPointIndex;
					reward = reward + (timeBonus) + (10 * checkPointIndex);
					Score (reward);
				}
				else if (_Missions[levelNo - 1].missionType == MissionType.PassangerTransport)
				{
					reward = 310;
					timeBonus = 3*Mathf.RoundToInt(_Missions[levelNo - 1].myTimer);
					timeBonus_txt.text = timeBonus.ToString();
					reward_txt.text = reward.ToString();
					checkPointBouns_txt.text = "0";
					reward = reward + (timeBonus);
					Score (reward);
				}
				LevelUp_pnl.SetActive (true);
				// Reports the level as complete, passing the stored "Money" total as the score.
				GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, "Levels" ,"Level" + levelNo, PlayerPrefs.GetInt ("Money"));
				OffAllAudioSources ();
				// Re-enabled after OffAllAudioSources disabled every source, including this one,
				// so the level music plays on the level-up screen at this volume.
				GetComponent<AudioSource> ().enabled = true;
				GetComponent<AudioSource> ().volume = 0.25f;
				yield return new WaitForSeconds (1.5f);
				// Time stops about 2.5 seconds after the panel appears, which leaves the panel's
				// audio and animation time to start.
				Invoke ("TimeStop", 1);
			}
			else 
			{
				Debug.Log ("Error! Level Up Panle Has Not Been Assign");
				yield return new WaitForSeconds (0);
			}
		}
	}

	/// <summary>
	/// Unlike LevelUp it does not freeze the rigidbody, and time stops 3 seconds after the panel is
	/// shown.
	/// </summary>
	public IEnumerator LevelFail()
	{
		print ("Level Fail");
		if(!isLevelComplete)
		{
			if(LevelFail_pnl!=null)
			{
				isLevelFail = true;
				gameEnd = true;
				busControls.SetActive (false);
				_busController.actionCamera.SetActive (true);
				_busController.outOfFuelWarrning_pnl.SetActive (false);
				busCamera.SetActive (false);
				bus [busIndex].GetComponent<RCC_CarControllerV3> ().KillEngine ();
				yield return new WaitForSeconds (2);
				busControls.SetActive (false);
				audioSource.volume = 0.4f;
				LevelFail_pnl.SetActive (true);
				GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, "Levels" ,"Level" + levelNo, PlayerPrefs.GetInt ("Money"));
				OffAllAudioSources ();
				// Re-enables this object's music after OffAllAudioSources, as LevelUp does.
				GetComponent<AudioSource> ().enabled = true;
				Invoke ("TimeStop", 3);
			}
			else
			{
				Debug.Log ("Error! LevelFail Panel Has Not Been Assign");
			}
		}
	}	

	/// <summary>
	/// Disables every AudioSource returned by FindObjectsOfType, including this object's own.
	/// </summary>
	public void OffAllAudioSources()
	{
		AudioSource[] aSource= (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		for(int i = 0; i < aSource.Length; i++)
		{
			aSource [i].enabled = false;
		}
	}
	/// <summary>
	/// Chooses a random track index; for example 3 tracks gives 0, 1 or 2. The loop plays only the
	/// matching clip.
	/// </summary>
	public void GameSoundTracks()
	{
		if (tracks.Length > 0)
		{
			audioNumber = Random.Range (0, tracks.Length);
			for (int i = 0; i < tracks.Length; i++) 
			{
				if (i == audioNumber) 
				{
					audioSource.clip = tracks [i];
					audioSource.Play ();
				}
			}
		}
	}
	public AudioSource Horn;
	public void HornOn()
	{
		Horn.Play ();
	}
	public void HornOff()
	{
		Horn.Stop ();
	}
	/// <summary>
	/// Starts the engine and hides the start button 0.3 seconds later.
	/// </summary>
	public void BusStart()
	{
		bus [busIndex].GetComponent<RCC_CarControllerV3>().StartEngine();
		Invoke ("BusStartButtonDeActive", .3f);
	}
	void BusStartButtonDeActive()
	{
		busStart_btn.SetActive (false);
	}

	/// <summary>
	/// Shows an interstitial and reports the completed level to LevelManger before loading the
	/// level selection scene.
	/// </summary>
	public void NextLevel()
	{
		ConsoliAds.Instance.ShowInterstitial(2);
		LevelManger.ins.LevelCompleted(3);
		SceneManager.LoadScene ("LevelSelection");
	}
	public void MainMenu()
	{
		SceneManager.LoadScene (0);
	}

	/// <summary>
	/// Time.timeScale is global and survives scene loads, so it is reset here before reloading
	/// after a pause or level end.
	/// </summary>
	public void Restart()
	{
		ConsoliAds.Instance.ShowInterstitial(3);
		Time.timeScale = 1;
		SceneManager.LoadScene ("MainScene");
	}

	/// <summary>
	/// Adds the value to the "Money" total in PlayerPrefs and shows the new total.
	/// </summary>
	public void Score(int scoreVal)
	{
		int totalScoreVal = PlayerPrefs.GetInt ("Money");
		totalScoreVal = totalScoreVal + scoreVal;
		totalScore_txt.text = totalScoreVal.ToString ();
		PlayerPrefs.SetInt ("Money", totalScoreVal);
	}

	/// <summary>
	/// Puts the bus back at the mission's start transform.
	/// </summary>
	public void ResetPosition()
	{
		  bus [busIndex].transform.position = _Missions [levelNo - 1].busPosition.transform.position;
		bus [busIndex].transform.rotation = _Missions [levelNo - 1].busPosition.transform.rotation;
	}

	/// <summary>
	/// Any volume above 0 counts as on, so a press mutes it; otherwise it restores full volume. The
	/// icon is swapped to match.
	/// </summary>
	public void triggerAudio()
	{
		if(AudioListener.volume > 0)
		{
			AudioListener.volume=0;
			volumeBtn.GetComponent<Image>().sprite=volImg[0];
		}
		else
		{
			AudioListener.volume=1;
			volumeBtn.GetComponent<Image>().sprite=volImg[1];

		}
	}
	public void QuitGame()
	{
		Application.Quit ();
	}

	public void rateUrl()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.offroadbussimulator");
	}
	public void moregames()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	/// <summary>
	/// Loads and shows a rewarded video; completion is handled by onRewardedVideoCompleted through
	/// the event subscribed in Awake.
	/// </summary>
	public void WatchVideo()
	{
	  ConsoliAds.Instance.LoadRewarded( 4 );
        ConsoliAds.Instance.ShowRewardedVideo( 4 );
	}

	/// <summary>
	/// Resumes play after the video: time and timer run again, the fuel bar is refilled, the
	/// out-of-fuel state and panel are cleared, and the bus is unfrozen with its engine started.
	/// </summary>
	void onRewardedVideoCompleted()
	{
	   print ("After Watch Video");
       Time.timeScale = 1;
		gameEnd = false;
		_busController.fuel_bar.fillAmount = 1;
		bus[busIndex].GetComponent<RCC_CarControllerV3>().StartEngine();
		_busController.outOfFuel = false;
		_busController.outOfFuel_pnl.SetActive (false);
		busControls.SetActive (true);
		_busController.dirctionalArrow.SetActive (true);
		 bus [busIndex].GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
	}

	/// <summary>
	/// The three steering modes set the two RCC flags; the button for the active mode is made
	/// non-interactable. Tilt leaves both buttons enabled.
	/// </summary>
	public void Tilt()
	{
		RCCSettings.useAccelerometerForSteering = true;
		RCCSettings.useSteeringWheelForSteering = false;
		steering.interactable = true;
		buttons.interactable = true;
	}
	public void Stearing()
	{
		RCCSettings.useAccelerometerForSteering = false;
		RCCSettings.useSteeringWheelForSteering = true;
		steering.interactable = false;
		buttons.interactable = true;
	}
	public void Buttons()
	{
		RCCSettings.useAccelerometerForSteering = false;
		RCCSettings.useSteeringWheelForSteering = false;
		buttons.interactable = false;
		steering.interactable = true;
	}
}
