/*
 * Runs the main game scene. On Start it loads the save, chooses the owned car from eight preplaced
 * car objects, hides all mission markers, and sets up walking controls and the camera. Update then
 * handles the Escape key and a timer that reminds the player to take a mission. UI buttons call
 * the public methods to open and close menus; each method sets the shared Paused flag and hides
 * competing menus. Missions go through offer, accept, then fail or finish, tracked by HasMission
 * and CurrentMissionType (1 car theft, 2 package, 3 shootout). Getting in and out of cars runs
 * through waypoints and two timed coroutines that swap controls, camera mode and the minimap
 * target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Almost all wiring comes from the Inspector. The fields marked HideInInspector are filled at
/// runtime by Start and by the mission code.
/// </summary>
public class GameManager : MonoBehaviour {
	
	/// <summary>
	/// Start reads components from PlayerCharacter, RealEstateMenu and MiniMap, so those references
	/// must be assigned before the scene plays. AdmobAdCode is the id handed to the interstitial
	/// call in ShowAdvertisement.
	/// </summary>
	public SaveManager SAVE;
	public SoundManager SM;
	public TutorialScript TUT;
	public AdmobLoadingScreen ALS;
	public string AdmobAdCode, HouseAdsCode, SuperSonicCode, BundleIndentifier;
	/// <summary>
	/// PlayerCar is the car the player currently owns. PlayerGameObject is what the player
	/// currently controls: EnterVehicle sets it to the car, and ExitVehicle and ExitCarNOW set it
	/// back to the character. The eight PlayerCarGO slots are chosen by PM.OwnedCar values 1 to 8,
	/// both in Start and in BuyCar.
	/// </summary>
	public GameObject PlayerCharacter,
					  PlayerCar,
					  PlayerGameObject,
					  LoadingScreenLoader,
					  WalkingControls,
					  DrivingControls,
					  CombatControls,
					  MissionInfoButton,
					  MiniMap,
					  PauseMenu,
					  MissionsMenu,
					  ShopMenu,
					  WeaponsMenu,
					  SkillsMenu,
					  RealEstateMenu,
					  PauseMenuButton_MissionInfo,
					  PauseMenuButton_Missions,
					  LeveledUp,
					  RealEstateDoneMenu,
					  PlayerCarGO_1,
					  PlayerCarGO_2,
					  PlayerCarGO_3,
					  PlayerCarGO_4,
					  PlayerCarGO_5,
					  PlayerCarGO_6,
					  PlayerCarGO_7,
					  PlayerCarGO_8,
					  PlayerCarSpawn;

	public Camera UICamera;
	public RCCCarCamera GameCamera;
	public TrafficController TC;
	public PopMenu POPM;
	public WeaponInformation WI;
	public ArrowIndicator AI;
	public RealEstateMenu REM;
	/// <summary>
	/// Starts true and is flipped by PauseGame and by every menu toggle below. Opening a menu sets
	/// it true and closing one sets it false.
	/// </summary>
	public bool Paused = true;
	public bool HasMission;
	public bool CombatMode;
	public bool IsInsideBuilding;
	public bool CarParkedInPlace;
	public bool HasPackage;
	public bool IsDrivingMissionCar;
	public bool Tutorial;
	/// <summary>
	/// CarBuyPrice_N is what BuyCar charges for slot PlayerCarGO_N. CurrentMissionType is 0 when no
	/// mission runs, and 1, 2 or 3 for car theft, package and shootout. CarTypeToSteal holds a
	/// value from 1 to 9.
	/// </summary>
	public int Money,
			   GoldBars,
			   CurrentMissionType,
			   CarTypeToSteal,
			   GangstersToKill,
			   CarBuyPrice_1,
			   CarBuyPrice_2,
			   CarBuyPrice_3,
			   CarBuyPrice_4,
			   CarBuyPrice_5,
			   CarBuyPrice_6,
			   CarBuyPrice_7,
			   CarBuyPrice_8;
	public UILabel MoneyLabel,
				   GoldBarLabel,
				   SkillMenuHealthLabel,
				   SkillMenuStaminaLabel,
				   SkillMenuAimingLabel,
				   SkillMenuSkillPointsLabel,
				   SkillMenuLevelLabel;
	public UISprite EnterExitTexture;

	[HideInInspector]
	public PlayerManager PM;
	[HideInInspector]
	public GameObject TargetPackage, PackageDeliverySpot, CarDeliverySpot, PistolGO;
	[HideInInspector]
	public GameObject[] CarDeliverySpotArray, PackageSpawnArray, BuildingArray;
	[HideInInspector]
	public bool PistolUnlocked = true;
	[HideInInspector]
	public bool Weapon_1_Unlocked = true,
			   Weapon_2_Unlocked;
	[HideInInspector]
	public bool Weapon_3_Unlocked;
	[HideInInspector]
	public bool Weapon_4_Unlocked;
	[HideInInspector]
	public bool Weapon_5_Unlocked;
	[HideInInspector]
	public bool Weapon_6_Unlocked;
	[HideInInspector]
	public bool Weapon_7_Unlocked;
	[HideInInspector]
	public bool Weapon_8_Unlocked;
	[HideInInspector]
	public bool Weapon_9_Unlocked;
	[HideInInspector]
	public bool Weapon_10_Unlocked;
	[HideInInspector]
	public bool Weapon_11_Unlocked;
	[HideInInspector]
	public bool Weapon_12_Unlocked;
	/// <summary>
	/// When set, the shootout offer uses the takeover text. AcceptMission_Shootout then keeps the
	/// building already stored in PM.CurrentBuilding instead of picking a random one, and
	/// FinishMission pays $15 instead of $30.
	/// </summary>
	public bool BuildingTakeOver;
	/// <summary>
	/// SpawnPooledImpactEffect finds these arrays by field name through reflection, so renaming any
	/// ImpactArray_N breaks it. Each impact array is indexed 0 to 9 and PooledLabelArray 0 to 3, so
	/// they need at least ten and four entries.
	/// </summary>
	public GameObject[] ImpactArray_1,
						ImpactArray_2,
						ImpactArray_3,
						ImpactArray_4,
						ImpactArray_5,
						ImpactArray_6,
						ImpactArray_7,
						ImpactArray_8,
						ImpactArray_9,
						PooledLabelArray;
	/// <summary>
	/// The pool cursors start at 100, above every wrap limit, so the first spawn call resets each
	/// to 0. MissionCarReward is read from the car's CarReward in ExitVehicle, before FinishMission
	/// pays it out.
	/// </summary>
	int MissionCarReward,
		ImpactUsed_1 = 100,
		ImpactUsed_2 = 100,
		ImpactUsed_3 = 100,
		ImpactUsed_4 = 100,
		ImpactUsed_5 = 100,
		ImpactUsed_6 = 100,
		ImpactUsed_7 = 100,
		ImpactUsed_8 = 100,
		ImpactUsed_9 = 100,
		PooledLabelUsed = 100;
	/// <summary>
	/// The same texts serve the mission offer popups and ShowMissionInfo, so changing one changes
	/// both places.
	/// </summary>
	string StealCarMissionInfo = "Steal this type of car and deliver it to me, once i have it you will be rewarded!",
				PackageMissionInfo = "Hello\n\nSomeone stole my package, I need you to get it back and deliver it for me.\nOnce you have delivered the package I will reward you.",
				ShootoutMissionInfo = "We have found a gangster hideout from another family, Can you take care of it?";
	/// <summary>
	/// Seconds spent without a mission outside the tutorial. It is reset when the reminder shows
	/// and when any mission is accepted.
	/// </summary>
	float CheckLastMissionTime;
	ThirdPersonCharacter TPC;
	ThirdPersonUserControl TPU;

	void Awake(){
		// Awake runs before any Start in the scene, so the loading screen is already up while
		// Start loads the save and places the car.
		LoadingScreenLoader.SetActive(true);
	}

	// Use this for initialization
	void Start () {
		transform.name = "GameManager";
		// These components are cached once and used throughout. PlayerCharacter must carry
		// ThirdPersonCharacter, ThirdPersonUserControl and PlayerManager, or the calls below
		// throw.
		TPC = PlayerCharacter.GetComponent<ThirdPersonCharacter>();
		TPU = PlayerCharacter.GetComponent<ThirdPersonUserControl>();
		PM = PlayerCharacter.GetComponent<PlayerManager>();
		REM = RealEstateMenu.GetComponent<RealEstateMenu>();

		// A missing Money key in PlayerPrefs is taken as a first run, which turns on the Tutorial
		// flag and starts the tutorial. The check happens before LoadGame runs.
		if(!PlayerPrefs.HasKey("Money")){
			Debug.Log("Starting tutorial!");
			Tutorial = true;
			TUT.gameObject.SetActive(true);
			TUT.StartTutorial();
		}
		// Loading comes before SetPlayerVars and before the car choice below, because both read
		// PlayerManager values such as OwnedCar.
		SAVE.LoadGame();
		PM.SetPlayerVars();

		//Enable the correct controls
		WalkingControls.SetActive(true);
		DrivingControls.SetActive(false);
		CombatControls.SetActive(false);

		//Disable the misson info button
		MissionInfoButton.SetActive(false);

		//Set the starting camera position
		SetCamera(1);

		//Disabled all package spawn positions
		PackageSpawnArray = GameObject.FindGameObjectsWithTag("PackageSpawnPoint");
		CarDeliverySpotArray = GameObject.FindGameObjectsWithTag("CarDeliverySpot");
		BuildingArray = GameObject.FindGameObjectsWithTag("Building");
		var i=0;
		// FindGameObjectsWithTag returns only active objects, so the tagged spots are collected
		// first and only then switched off. The arrays keep the references, so
		// AcceptMission_Package and EnterVehicle can later reactivate one chosen spot.
		for(i=0;i<PackageSpawnArray.Length;i++){
			if(PackageSpawnArray[i].activeSelf){
				PackageSpawnArray[i].SetActive(false);
			}
		}
		for(i=0;i<CarDeliverySpotArray.Length;i++){
			if(CarDeliverySpotArray[i].activeSelf){
				CarDeliverySpotArray[i].SetActive(false);
			}
		}

		UpdateMoneyLabel();

		//Set the minimap
		MiniMap.GetComponent<UIMiniMap>().target = PlayerCharacter.transform;

		//Spawn the player car at the car spawn position
		if(PM.OwnedCar == 1){
			// Each OwnedCar value from 1 to 8 picks its slot. Any other value leaves PlayerCar as
			// it was assigned in the Inspector.
			PlayerCar = PlayerCarGO_1;
		}
		if(PM.OwnedCar == 2){
			PlayerCar = PlayerCarGO_2;
		}
		if(PM.OwnedCar == 3){
			PlayerCar = PlayerCarGO_3;
		}
		if(PM.OwnedCar == 4){
			PlayerCar = PlayerCarGO_4;
		}
		if(PM.OwnedCar == 5){
			PlayerCar = PlayerCarGO_5;
		}
		if(PM.OwnedCar == 6){
			PlayerCar = PlayerCarGO_6;
		}
		if(PM.OwnedCar == 7){
			PlayerCar = PlayerCarGO_7;
		}
		if(PM.OwnedCar == 8){
			PlayerCar = PlayerCarGO_8;
		}
		// The chosen car takes the spawn point's position and rotation before it is activated, so
		// it appears already placed.
		PlayerCar.transform.position = PlayerCarSpawn.transform.position;
		PlayerCar.transform.eulerAngles = PlayerCarSpawn.transform.eulerAngles;
		PlayerCar.SetActive(true);
		
	}
	
	// Update is called once per frame
	void Update () {
		// Escape first closes an open popup. If a submenu is open, its toggle closes it and sets
		// Paused false, and PauseGame then sees false and reopens the pause menu, so Escape steps
		// back to the pause menu. With nothing else open, it just toggles the pause menu.
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(POPM.PopOpen){
				POPM.CloseMenu();
			}else if(MissionsMenu.activeSelf){
				ShowMissionsMenu();
				PauseGame();
			}else if(ShopMenu.GetComponent<ShopScript>().Tab1.activeInHierarchy){
				ShowShopMenuTab_1();
				PauseGame();
			}else if(ShopMenu.GetComponent<ShopScript>().Tab2.activeInHierarchy){
				ShowShopMenuTab_2();
				PauseGame();
			}else if(RealEstateMenu.activeSelf){
				ShowRealEstateMenu();
				PauseGame();
			}else if(SkillsMenu.activeSelf){
				ShowSkillsMenu();
				PauseGame();
			}else{
				PauseGame();
			}
		}

		//Reminder every 5 minutes
		if(!HasMission && !Tutorial){
			// The timer only advances while idle outside the tutorial. After 300 seconds it resets
			// and shows one hint, so the hint repeats every 300 idle seconds until a mission is
			// accepted.
			CheckLastMissionTime += Time.deltaTime;
			if(CheckLastMissionTime > 300){
				CheckLastMissionTime = 0;
				POPM.NewPopMenu(4,true,0,"Try doing missions.\nYou will make good money!",null,false,false);
			}
		}
	}

	//--------------------------
	// Update money label
	//--------------------------
	public void UpdateMoneyLabel(){
		// Inserts dots as thousands separators by digit count. For example 12345 has length 5 and
		// becomes "12.345". 1234567 first becomes "1.234567", and the second insert at index 5
		// gives "1.234.567". Lengths of 1 to 3, or 10 and above, are shown unchanged.
		string amount = Money.ToString();

		if(amount.Length == 4){
			amount = amount.Insert(1,".");
		}else if(amount.Length == 5){
			amount = amount.Insert(2,".");
		}else if(amount.Length == 6){
			amount = amount.Insert(3,".");
		}else if(amount.Length == 7){
			amount = amount.Insert(1,".");
			amount = amount.Insert(5,".");
		}else if(amount.Length == 8){
			amount = amount.Insert(2,".");
			amount = amount.Insert(6,".");
		}else if(amount.Length == 9){
			amount = amount.Insert(3,".");
			amount = amount.Insert(7,".");
		}
		MoneyLabel.text = amount;
		GoldBarLabel.text = GoldBars.ToString();
	}

	//---------------------------
	// Change camera mode
	//---------------------------
	public void SetCamera(int Mode){
		// Modes 1 and 3 hand control to GameCameraScript, and modes 2 and 4 to the RCC follow
		// camera. Mode 1 also resets the character to idle, and any value other than 1 to 4
		// changes nothing. Distance shrinks from 7 when driving to 3 when shooting.
		if(Mode == 1){ // free cam on character and walking mode
			GameCamera.distance =5;
			GameCamera.height =2.5f;
			GameCamera.heightOffset = 1;
			SetAnimations();
			GameCamera.enabled = false;
			GameCamera.GetComponent<GameCameraScript>().enabled = true;
		}
		if(Mode == 2){ // follow mode for driving
			GameCamera.distance =7;
			GameCamera.height =2.5f;
			GameCamera.heightOffset = 0;
			GameCamera.enabled = true;
			GameCamera.GetComponent<GameCameraScript>().enabled = false;
		}
		if(Mode == 3){ // free cam on shooting position and sniper mode
			GameCamera.distance =3;
			GameCamera.height =2.5f;
			GameCamera.heightOffset = 1.5f;
			GameCamera.enabled = false;
			GameCamera.GetComponent<GameCameraScript>().enabled = true;
		}
		if(Mode == 4){ // follow mode for shooting without a sniper mode
			GameCamera.distance =3;
			GameCamera.height =2.5f;
			GameCamera.heightOffset = 1.5f;
			GameCamera.enabled = true;
			GameCamera.GetComponent<GameCameraScript>().enabled = false;
		}
	}

	/// <summary>
	/// Clears every animation flag before setting idle, so no earlier state stays on together with
	/// idle.
	/// </summary>
	public void SetAnimations(){
		PM.TurnOffAllAnimations();
		PM.SetIdle();
	}

	//-------------------------------
	// Enter / Exit vehicle
	//-------------------------------
	public void EnterExitVehicle(){
		SM.PlayClick();
		// During the tutorial the button only works from step 6 on. Requests are also ignored
		// while an enter or exit animation plays, or while the character is still walking
		// waypoints toward a car.
		if(!Tutorial || TUT.AtTutorialStep >= 6){
			if(!PM.PlayingEnterExitCarAnimation && !TPU.WalkingWaypoints){
				if(PM.PlayerMovementMode == 1){
					// On foot, the owned car wins if it is within 3 units in full 3D distance.
					// Otherwise the nearest car in PM.PlayerCars within 2 units is used. Failing
					// that, the nearest traffic car within 3 units is swapped for a drivable copy,
					// and the player walks to that copy.
					if(Vector3.Distance(PlayerCar.transform.position, PlayerCharacter.transform.position) <= 3){
						SetPlayerWaypoints(PlayerCar);
					}else{
						GameObject ClosestPlayerCar = GetClosestObject(null,PM.PlayerCars);
						if(ClosestPlayerCar != null){
							SetPlayerWaypoints(ClosestPlayerCar);
						}else{
							ClosestPlayerCar = GetClosestObject(TC.AiCars,null);
							if(ClosestPlayerCar != null){
								ClosestPlayerCar.GetComponent<AiCarScript>().ReplaceWithDrivableCar();
								SetPlayerWaypoints(ClosestPlayerCar.GetComponent<AiCarScript>().ReplacedCar);
							}
						}
					}
				}else if(PM.PlayerMovementMode == 2 && PlayerGameObject.GetComponent<RCCCarControllerV2>().speed < 0.2){
					// The player can only get out when the car's speed is below 0.2. The car
					// controller is switched off before the exit animation starts.
					PlayerGameObject.GetComponent<RCCCarControllerV2>().enabled = false;
					StartCoroutine("ExitVehicle");
				}
			}
		}
	}

	public void SetPlayerWaypoints(GameObject GO){
		// Instant marks the case where the character gets in at once instead of first walking a
		// waypoint route. The waypoints are children named CWP_1, CWP_2A, CWP_2B, CWP_3A and
		// CWP_3B under the car's Waypoints object.
		bool Instant = false;
		GameObject WaypointsParent = GO.GetComponent<PlayerCar>().Waypoints;
		// GetClosestObject only accepts points within 3 units horizontally of the character, so
		// ClosestWP is the nearest of the car's CWP points inside that range.
		GameObject ClosestWP = GetClosestObject(GO.GetComponent<PlayerCar>().CWP,null);
		// A closest point whose name ends in "1", or a character within one unit of CWP_1, starts
		// EnterVehicle immediately with the idle animation, and no route is queued.
		if(ClosestWP.name.Substring(ClosestWP.name.Length-1,1) == "1" || Vector3.Distance(WaypointsParent.transform.Find("CWP_1").position,PlayerCharacter.transform.position) < 1){
			Instant = true;
			PM.TurnOffAllAnimations();
			TPC.m_Animator.SetBool("Idle",true);
			StartCoroutine("EnterVehicle",GO);
		}else if(ClosestWP.name.Substring(ClosestWP.name.Length-2,2) == "2A"){
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_1").gameObject);
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_2A").gameObject);
		}else if(ClosestWP.name.Substring(ClosestWP.name.Length-2,2) == "2B"){
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_1").gameObject);
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_2B").gameObject);
		}else if(ClosestWP.name.Substring(ClosestWP.name.Length-2,2) == "3A"){
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_1").gameObject);
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_2A").gameObject);
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_3A").gameObject);
		}else if(ClosestWP.name.Substring(ClosestWP.name.Length-2,2) == "3B"){
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_1").gameObject);
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_2B").gameObject);
			TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_3B").gameObject);
		}else if(ClosestWP.name.Substring(ClosestWP.name.Length-1,1) == "4"){
			float DistanceA = Vector3.Distance(WaypointsParent.transform.Find("CWP_3A").position,PlayerCharacter.transform.position);
			if(Vector3.Distance(WaypointsParent.transform.Find("CWP_3B").position,PlayerCharacter.transform.position) < DistanceA){
				TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_1").gameObject);
				TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_2B").gameObject);
				TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_3B").gameObject);
			}else{
				TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_1").gameObject);
				TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_2A").gameObject);
				TPU.PlayerWaypoints.Add(WaypointsParent.transform.Find("CWP_3A").gameObject);
			}
			TPU.PlayerWaypoints.Add(ClosestWP);
		}
		// In every walking case the Walk animation is turned on and WalkingWaypoints is set.
		// EnterExitVehicle ignores further presses until that flag is cleared.
		if(!Instant){
			TPU.WalkingWaypoints = true;
			PM.TurnOffAllAnimations();
			TPC.m_Animator.SetBool("Walk",true);
		}
	}

	/*******************************
	 * Missions
	 * *****************************/
	//------------------------------------------------
	// Start a vehicle stealing / robbery mission
	//------------------------------------------------
	public void StartMission_StealCar(){
		// This only shows the offer. The mission state is set later, in AcceptMission_StealCar.
		SM.PlayClick();
		if(!Tutorial){
			MissionsMenu.SetActive(false);
			// Random.Range with int arguments excludes the upper bound, so the target type is 1 to
			// 9. The same number picks the render texture shown in the popup, and EnterVehicle
			// later compares it to PlayerCar.CarType.
			CarTypeToSteal = Random.Range(1,10);
			POPM.NewPopMenu(1,false,1,StealCarMissionInfo,(Texture2D)Instantiate(Resources.Load("Cars/Renders/Car_" + CarTypeToSteal + "_Render",typeof(Texture2D))),false,false);
		}
	}
	//------------------------------------------------
	// Start a package delivery mission
	//------------------------------------------------
	public void StartMission_Package(){
		SM.PlayClick();
		// Like the other offers, this does nothing during the tutorial apart from the click sound.
		if(!Tutorial){
			MissionsMenu.SetActive(false);
			POPM.NewPopMenu(2,false,2,PackageMissionInfo,null,false,true);
		}
	}
	//------------------------------------------------
	// Start a building shootout mission
	//------------------------------------------------
	public void StartMission_Shootout(){
		SM.PlayClick();
		if(!Tutorial){
			MissionsMenu.SetActive(false);
			// The takeover offer and the plain shootout offer share popup code 3 and differ only
			// in their text.
			if(BuildingTakeOver){
				POPM.NewPopMenu(2,false,3,"This building is guarded by an enemy family.\nDo you want to attack and take over this building?",null,false,true);
			}else{
				POPM.NewPopMenu(2,false,3,ShootoutMissionInfo,null,false,true);
			}
		}
	}

	//------------------------------------------------
	// Accept a vehicle steal mission
	//------------------------------------------------
	public void AcceptMission_StealCar(){
		StartCoroutine(LoadMaster.instance.ShowAdvertisement());
		Analytics.gua.sendEventHit("Missions", "Car Robbery", "Start", 0);
		// Accepting resets the reminder timer and sets the mission type before AI.CheckMission
		// runs, so the arrow indicator sees the new mission.
		HasMission = true;
		CheckLastMissionTime = 0;
		CurrentMissionType = 1;

		AI.CheckMission();
		MissionInfoButton.SetActive(true);
	}
	//------------------------------------------------
	// Accept a package delivery mission
	//------------------------------------------------
	public void AcceptMission_Package(){
		StartCoroutine(LoadMaster.instance.ShowAdvertisement());
		Analytics.gua.sendEventHit("Missions", "PackageDelivery", "Start", 0);
		HasMission = true;
		CheckLastMissionTime = 0;
		CurrentMissionType = 2;

		// The spawn index covers the whole PackageSpawnArray, and the package prefab number runs
		// from 1 to 12 because the upper bound is excluded.
		int RandomSpawnID = Random.Range(0,PackageSpawnArray.Length);
		GameObject Package = (GameObject)Instantiate(Resources.Load("MissionItems/Packages/Package_" + Random.Range(1,13), typeof(GameObject)));
		Package.transform.position = PackageSpawnArray[RandomSpawnID].transform.position;
		// Translate works in the package's own space by default, so the package is lifted one unit
		// along its up axis above the spawn point.
		Package.transform.Translate(Vector3.up);
		// The spawn point where the package was placed is also the object activated as the
		// delivery spot, and FinishMission deactivates it again.
		PackageDeliverySpot = PackageSpawnArray[RandomSpawnID];
		PackageDeliverySpot.SetActive(true);
		TargetPackage = Package;

		AI.CheckMission();
		MissionInfoButton.SetActive(true);
	}
	//------------------------------------------------
	// Accept a gangster shootout mission
	//------------------------------------------------
	public void AcceptMission_Shootout(){
		StartCoroutine(LoadMaster.instance.ShowAdvertisement());
		Analytics.gua.sendEventHit("Missions", "Shootout", "Start", 0);
		//Exit vehicle
		if(PM.PlayerMovementMode == 2){
			// A shootout starts on foot. If the player is driving, the car is left at once without
			// the exit animation.
			ExitCarNOW();
		}

		CheckLastMissionTime = 0;
		HasMission = true;
		IsInsideBuilding = true;
		CurrentMissionType = 3;
		// Health is 95 plus 5 per health skill point. For example, Player_Health 3 gives 95 + 15 =
		// 110.
		PM.PlayerHealth = 95 + (PM.Player_Health * 5);

		// Without a takeover, a random class from 1 to 3 is drawn and buildings are sorted by
		// BuildingType. Class 1 uses type 1, class 2 uses type 3, and class 3 uses type 4.
		// Buildings of any other type are never picked here.
		if(!BuildingTakeOver){
			int RandomBuildingType = Random.Range(1,4);
			int RandomBuildingID = 0;
			List<GameObject> LowClass = new List<GameObject>();
			List<GameObject> MidClass = new List<GameObject>();
			List<GameObject> HighClass = new List<GameObject>();
			for(int i=0;i<BuildingArray.Length;i++){
				if(BuildingArray[i].GetComponent<BuildingScript>().BuildingType == 1){
					HighClass.Add(BuildingArray[i]);
				}
				if(BuildingArray[i].GetComponent<BuildingScript>().BuildingType == 3){
					LowClass.Add(BuildingArray[i]);
				}
				if(BuildingArray[i].GetComponent<BuildingScript>().BuildingType == 4){
					MidClass.Add(BuildingArray[i]);
				}
			}
			if(RandomBuildingType == 1){
				RandomBuildingID = Random.Range(0,HighClass.Count);
			}
			if(RandomBuildingType == 2){
				RandomBuildingID = Random.Range(0,LowClass.Count);
			}
			if(RandomBuildingType == 3){
				RandomBuildingID = Random.Range(0,MidClass.Count);
			}
			Debug.Log("Building Type: " + RandomBuildingType + " | Random building ID; " + RandomBuildingID);
			// The same class number that picked the index also picks the list, so the index always
			// matches the list it was drawn from.
			PM.CurrentBuilding = (RandomBuildingType == 1 ? HighClass : RandomBuildingType == 2 ? LowClass : MidClass)[RandomBuildingID].GetComponent<BuildingScript>();
		}

		// PM.CurrentBuilding must be set at this point. It comes from the random pick above, or
		// from whatever was stored earlier when BuildingTakeOver is set.
		PM.CurrentBuilding.EnterBuilding(true);
		MissionInfoButton.SetActive(true);
		EnterExitTexture.transform.gameObject.SetActive(false);

		// Re-equips the current weapon, now that the player is inside the building and on foot.
		PM.SwitchWeapon(PM.EquippedWeapon);
	}

	//------------------------------------------------
	// Player failed a vehicle steal mission
	//------------------------------------------------
	public void StealCarMissionFailed(){
		// A failed theft clears the mission flags and hides the delivery spot if one was chosen.
		// CarDeliverySpot is only set once the right car has been entered.
		Analytics.gua.sendEventHit("Missions", "Car Robbery", "Failed", 0);
		HasMission = false;
		IsInsideBuilding = false;
		CurrentMissionType = 0;
		if(CarDeliverySpot != null){CarDeliverySpot.SetActive(false);}

		MissionInfoButton.SetActive(false);
		PM.CanEnterExitBuilding = false;
	}
	//------------------------------------------------
	// Player failed a package delivery mission
	//------------------------------------------------
	public void PackageMissionFailed(){
		// Also clears HasPackage and destroys the spawned package, so no package stays in the
		// world after a failure.
		Analytics.gua.sendEventHit("Missions", "PackageDelivery", "Failed", 0);
		HasMission = false;
		IsInsideBuilding = false;
		HasPackage = false;
		CurrentMissionType = 0;

		MissionInfoButton.SetActive(false);
		PM.CanEnterExitBuilding = false;
		Destroy(TargetPackage);
	}
	//------------------------------------------------
	// Player failed a shootout mission
	//------------------------------------------------
	public void ShootOutFailed(){
		// Clears the target lock and leaves the building through the stored PM.CurrentBuilding.
		Analytics.gua.sendEventHit("Missions", "Shootout", "Failed", 0);
		IsInsideBuilding = false;
		PM.CanEnterExitBuilding = false;
		HasMission = false;
		PM.LockOnTarget = false;
		CurrentMissionType = 0;

		MissionInfoButton.SetActive(false);
		PM.CurrentBuilding.ExitBuilding();
	}



	/*PUBLIC VOID FINISH MISSION
	 * When a player successfully completes a mission
	 * MissionType: 1=car robbery, 2=package delivery, 3=shootout
	 * With mission type 1 and 2 we just remove the mission but with mission type 3 we have more missions inside the building
	 * so we need to play with vars.
	 ****************************/
	public void FinishMission(){
		// The rating counter goes up on every finished mission. AskForRating, called after the
		// reward notice so that the notice doesn't hide its question, shows the prompt and resets the
		// counter once it reaches 7.
		PlayerPrefs.SetInt("AskForRating",(PlayerPrefs.GetInt("AskForRating") + 1));

		// Each branch below pays out and saves. DoubleReward in PlayerPrefs records the amount
		// just paid for that mission type. The reset steps after the branches run for every type.
		SM.PlayEarnedMoney();
		if(CurrentMissionType == 1){//Car robbery
			StartCoroutine(LoadMaster.instance.ShowAdvertisement());
			Analytics.gua.sendEventHit("Missions", "Car Robbery", "Finish", 20);
			CarDeliverySpot.SetActive(false);

			// MissionCarReward is the CarReward of the car that ExitVehicle just left. It is paid
			// as money and added as experience at the same value.
			POPM.NewPopMenu(2,true,22,"Nice car!\nHere is your payment!\nReward: $" + MissionCarReward,null,false,false);
			PM.Player_Experience += MissionCarReward;
			// PlayerGameObject is already the character here, because ExitVehicle resets it before
			// calling this method, so the XP label appears above the character.
			SpawnPooledTextLabel(PlayerGameObject.transform.position,"+" + MissionCarReward + "XP",false,false);
			Money += MissionCarReward;
			PlayerPrefs.SetInt("DoubleReward",MissionCarReward);
			SAVE.SaveGame(false);
			UpdateMoneyLabel();
		}
		if(CurrentMissionType == 2){//Package delivery
			StartCoroutine(LoadMaster.instance.ShowAdvertisement());
			Analytics.gua.sendEventHit("Missions", "PackageDelivery", "Finish", 20);
			PackageDeliverySpot.SetActive(false);
			HasPackage = false;

			// Random.Range(0,5) returns 0 to 4, so the gold bar bonus comes with one delivery in
			// five on average.
			if(Random.Range(0,5) == 1){
				GoldBars++;
				POPM.NewPopMenu(2,true,22,"Good job!\nHere is your reward, we added a nice bonus to it!\nReward: $15 + 1 Goldbar",null,false,false);
			}else{
				POPM.NewPopMenu(2,true,22,"Good job!\nHere is the money i promised you!\nReward: $15",null,false,false);
			}
			PM.Player_Experience += 15;
			SpawnPooledTextLabel(PlayerGameObject.transform.position,"+" + 15 + "XP",false,false);
			Money += 15;
			PlayerPrefs.SetInt("DoubleReward",15);
			SAVE.SaveGame(false);
			UpdateMoneyLabel();
		}
		// Only the shootout branch shows no advertisement. It also unequips the weapon and clears
		// the target lock, since the fight is over.
		if(CurrentMissionType == 3){//Shootout
			Analytics.gua.sendEventHit("Missions", "Shootout", "Finish", 20);

			if(Tutorial){TUT.GangstersKilled = true;}

			if(BuildingTakeOver){
				POPM.NewPopMenu(2,true,22,"Well done!\nThe building is now owned by you.\nYour real estate production has increased.\nHere is a small bonus: $15",null,false,false);
				Money += 15;
			}else{
				POPM.NewPopMenu(2,true,22,"Well done!\nThat will teach them a lesson!\nReward: $30",null,false,false);
				Money += 30;
			}
			PlayerPrefs.SetInt("DoubleReward",BuildingTakeOver ? 15 : 30);
			PM.Player_Experience += 30;
			SAVE.SaveGame(false);

			PM.SwitchWeapon(0);
			PM.LockOnTarget = false;
			UpdateMoneyLabel();

			PM.TurnOffAllAnimations();
		}
		// This reset runs for every mission type, so the flags are cleared even if
		// CurrentMissionType was not 1 to 3.
		CarParkedInPlace = false;
		HasMission = false;
		HasPackage = false;
		CurrentMissionType = 0;

		AI.CheckMission();
		MissionInfoButton.SetActive(false);
		AskForRating();

		// The level-up threshold is 25 experience per level. For example, at level 2 the player
		// needs more than 50, and LevelUp then sets experience to 0.
		if(PM.Player_Experience > (PM.Player_Level * 25)){
			LevelUp();
		}
	}


	/*PUBLIC VOID BUYCAR
	 * Buy or switch to another car
	 * When buying/switching a car we do it with vars, is faster!
	 ****************************/
	public void BuyCar(int ID){
		// Each ID from 1 to 8 runs the same steps on its own slot and price. An unknown ID, or too
		// little money, falls through to the offer to visit the shop.
		if(ID == 1 && Money >= CarBuyPrice_1){
			Money -= CarBuyPrice_1;
			PM.OwnedCar = ID;
			// Money is saved before the old car is swapped out. UpdateMoneyLabel at the end
			// refreshes the display on both the bought and the refused path.
			SAVE.SaveGame(false);

			PlayerCar.SetActive(false);
			//We check if the player is inside a building, if not we place the other car next to the old one
			if(PM.CurrentBuilding != null){
				// If a building is stored in PM.CurrentBuilding, the new car takes that building's
				// car spawn point, turned 90 degrees and lifted 1.5 units. Otherwise it takes the
				// old car's place and heading.
				PlayerCarGO_1.transform.position = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position;
				PlayerCarGO_1.transform.eulerAngles = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.eulerAngles;
				PlayerCarGO_1.transform.Rotate(0,90,0);
				PlayerCarGO_1.transform.Translate(Vector3.up*1.5f);
			}else{
				PlayerCarGO_1.transform.position = PlayerCar.transform.position;
				PlayerCarGO_1.transform.eulerAngles = PlayerCar.transform.eulerAngles;
			}

			// The old car's position has already been copied, so only now is it moved far off to x
			// -10000 before the new car takes over PlayerCar.
			PlayerCar.transform.position = new Vector3(-10000,0,0);
			SM.PlayBuyItem();
			PlayerCar = PlayerCarGO_1;
			PlayerCar.SetActive(true);
			POPM.NewPopMenu(2,true,0,"You purchased a car, it is parked outside.",null,false,false);

			Analytics.gua.sendEventHit("Buy Car", "Car " + ID, "Bought", 0);
		}else if(ID == 2 && Money >= CarBuyPrice_2){
			Money -= CarBuyPrice_2;
			PM.OwnedCar = ID;
			SAVE.SaveGame(false);
			
			PlayerCar.SetActive(false);
			//We check if the player is inside a building, if not we place the other car next to the old one
			if(PM.CurrentBuilding != null){
				PlayerCarGO_2.transform.position = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position;
				PlayerCarGO_2.transform.eulerAngles = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.eulerAngles;
				PlayerCarGO_2.transform.Rotate(0,90,0);
				PlayerCarGO_2.transform.Translate(Vector3.up*1.5f);
			}else{
				PlayerCarGO_2.transform.position = PlayerCar.transform.position;
				PlayerCarGO_2.transform.eulerAngles = PlayerCar.transform.eulerAngles;
			}

			PlayerCar.transform.position = new Vector3(-10000,0,0);
			SM.PlayBuyItem();
			PlayerCar = PlayerCarGO_2;
			PlayerCar.SetActive(true);
			POPM.NewPopMenu(2,true,0,"You purchased a car, it is parked outside.",null,false,false);

			Analytics.gua.sendEventHit("Buy Car", "Car " + ID, "Bought", 0);
		}else if(ID == 3 && Money >= CarBuyPrice_3){
			Money -= CarBuyPrice_3;
			PM.OwnedCar = ID;
			SAVE.SaveGame(false);
			
			PlayerCar.SetActive(false);
			//We check if the player is inside a building, if not we place the other car next to the old one
			if(PM.CurrentBuilding != null){
				PlayerCarGO_3.transform.position = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position;
				PlayerCarGO_3.transform.eulerAngles = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.eulerAngles;
				PlayerCarGO_3.transform.Rotate(0,90,0);
				PlayerCarGO_3.transform.Translate(Vector3.up*1.5f);
			}else{
				PlayerCarGO_3.transform.position = PlayerCar.transform.position;
				PlayerCarGO_3.transform.eulerAngles = PlayerCar.transform.eulerAngles;
			}

			PlayerCar.transform.position = new Vector3(-10000,0,0);
			SM.PlayBuyItem();
			PlayerCar = PlayerCarGO_3;
			PlayerCar.SetActive(true);
			POPM.NewPopMenu(2,true,0,"You purchased a car, it is parked outside.",null,false,false);

			Analytics.gua.sendEventHit("Buy Car", "Car " + ID, "Bought", 0);
		}else if(ID == 4 && Money >= CarBuyPrice_4){
			Money -= CarBuyPrice_4;
			PM.OwnedCar = ID;
			SAVE.SaveGame(false);
			
			PlayerCar.SetActive(false);
			//We check if the player is inside a building, if not we place the other car next to the old one
			if(PM.CurrentBuilding != null){
				PlayerCarGO_4.transform.position = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position;
				PlayerCarGO_4.transform.eulerAngles = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.eulerAngles;
				PlayerCarGO_4.transform.Rotate(0,90,0);
				PlayerCarGO_4.transform.Translate(Vector3.up*1.5f);
			}else{
				PlayerCarGO_4.transform.position = PlayerCar.transform.position;
				PlayerCarGO_4.transform.eulerAngles = PlayerCar.transform.eulerAngles;
			}

			PlayerCar.transform.position = new Vector3(-10000,0,0);
			SM.PlayBuyItem();
			PlayerCar = PlayerCarGO_4;
			PlayerCar.SetActive(true);
			POPM.NewPopMenu(2,true,0,"You purchased a car, it is parked outside.",null,false,false);

			Analytics.gua.sendEventHit("Buy Car", "Car " + ID, "Bought", 0);
		}else if(ID == 5 && Money >= CarBuyPrice_5){
			Money -= CarBuyPrice_5;
			PM.OwnedCar = ID;
			SAVE.SaveGame(false);
			
			PlayerCar.SetActive(false);
			//We check if the player is inside a building, if not we place the other car next to the old one
			if(PM.CurrentBuilding != null){
				PlayerCarGO_5.transform.position = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position;
				PlayerCarGO_5.transform.eulerAngles = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.eulerAngles;
				PlayerCarGO_5.transform.Rotate(0,90,0);
				PlayerCarGO_5.transform.Translate(Vector3.up*1.5f);
			}else{
				PlayerCarGO_5.transform.position = PlayerCar.transform.position;
				PlayerCarGO_5.transform.eulerAngles = PlayerCar.transform.eulerAngles;
			}

			PlayerCar.transform.position = new Vector3(-10000,0,0);
			SM.PlayBuyItem();
			PlayerCar = PlayerCarGO_5;
			PlayerCar.SetActive(true);
			POPM.NewPopMenu(2,true,0,"You purchased a car, it is parked outside.",null,false,false);

			Analytics.gua.sendEventHit("Buy Car", "Car " + ID, "Bought", 0);
		}else if(ID == 6 && Money >= CarBuyPrice_6){
			Money -= CarBuyPrice_6;
			PM.OwnedCar = ID;
			SAVE.SaveGame(false);
			
			PlayerCar.SetActive(false);
			//We check if the player is inside a building, if not we place the other car next to the old one
			if(PM.CurrentBuilding != null){
				PlayerCarGO_6.transform.position = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position;
				PlayerCarGO_6.transform.eulerAngles = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.eulerAngles;
				PlayerCarGO_6.transform.Rotate(0,90,0);
				PlayerCarGO_6.transform.Translate(Vector3.up*1.5f);
			}else{
				PlayerCarGO_6.transform.position = PlayerCar.transform.position;
				PlayerCarGO_6.transform.eulerAngles = PlayerCar.transform.eulerAngles;
			}

			PlayerCar.transform.position = new Vector3(-10000,0,0);
			SM.PlayBuyItem();
			PlayerCar = PlayerCarGO_6;
			PlayerCar.SetActive(true);
			POPM.NewPopMenu(2,true,0,"You purchased a car, it is parked outside.",null,false,false);

			Analytics.gua.sendEventHit("Buy Car", "Car " + ID, "Bought", 0);
		}else if(ID == 7 && Money >= CarBuyPrice_7){
			Money -= CarBuyPrice_7;
			PM.OwnedCar = ID;
			SAVE.SaveGame(false);
			
			PlayerCar.SetActive(false);
			//We check if the player is inside a building, if not we place the other car next to the old one
			if(PM.CurrentBuilding != null){
				PlayerCarGO_7.transform.position = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position;
				PlayerCarGO_7.transform.eulerAngles = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.eulerAngles;
				PlayerCarGO_7.transform.Rotate(0,90,0);
				PlayerCarGO_7.transform.Translate(Vector3.up*1.5f);
			}else{
				PlayerCarGO_7.transform.position = PlayerCar.transform.position;
				PlayerCarGO_7.transform.eulerAngles = PlayerCar.transform.eulerAngles;
			}

			PlayerCar.transform.position = new Vector3(-10000,0,0);
			SM.PlayBuyItem();
			PlayerCar = PlayerCarGO_7;
			PlayerCar.SetActive(true);
			POPM.NewPopMenu(2,true,0,"You purchased a car, it is parked outside.",null,false,false);

			Analytics.gua.sendEventHit("Buy Car", "Car " + ID, "Bought", 0);
		}else if(ID == 8 && Money >= CarBuyPrice_8){
			Money -= CarBuyPrice_8;
			PM.OwnedCar = ID;
			SAVE.SaveGame(false);
			
			PlayerCar.SetActive(false);
			//We check if the player is inside a building, if not we place the other car next to the old one
			if(PM.CurrentBuilding != null){
				PlayerCarGO_8.transform.position = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position;
				PlayerCarGO_8.transform.eulerAngles = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.eulerAngles;
				PlayerCarGO_8.transform.Rotate(0,90,0);
				PlayerCarGO_8.transform.Translate(Vector3.up*1.5f);
			}else{
				PlayerCarGO_8.transform.position = PlayerCar.transform.position;
				PlayerCarGO_8.transform.eulerAngles = PlayerCar.transform.eulerAngles;
			}

			PlayerCar.transform.position = new Vector3(-10000,0,0);
			SM.PlayBuyItem();
			PlayerCar = PlayerCarGO_8;
			PlayerCar.SetActive(true);
			POPM.NewPopMenu(2,true,0,"You purchased a car, it is parked outside.",null,false,false);

			Analytics.gua.sendEventHit("Buy Car", "Car " + ID, "Bought", 0);
		}else{
			POPM.NewPopMenu(2,false,5,"You do not have enough money.\nWould you like to go to the shop?",null,false,false);
		}
		UpdateMoneyLabel();
	}

	//------------------------------------------------
	// Quit mission when in the pause menu
	//------------------------------------------------
	public void QuitMission(){
		SM.PlayClick();
		if(!Tutorial){
			// The failure handler matching the current type clears the mission. PauseGame then
			// toggles the pause state, and during the tutorial nothing happens.
			if(CurrentMissionType == 1){StealCarMissionFailed();}
			if(CurrentMissionType == 2){PackageMissionFailed();}
			if(CurrentMissionType == 3){ShootOutFailed();}
			PauseGame();
		}
	}

	//------------------------------------------------
	// Show mission infomation
	//------------------------------------------------
	public void ShowMissionInfo(){
		// Other menus are closed and the same text as the original offer is shown again. For a car
		// theft, the render of the wanted car is loaded again.
		SM.PlayClick();
		if(HasMission){
			PauseMenu.SetActive(false);
			WeaponsMenu.SetActive(false);
			RealEstateMenu.SetActive(false);
			SkillsMenu.SetActive(false);
			if(CurrentMissionType == 1){
				POPM.NewPopMenu(1,true,1,StealCarMissionInfo,(Texture2D)Instantiate(Resources.Load("Cars/Renders/Car_" + CarTypeToSteal + "_Render",typeof(Texture2D))),false,false);
			}else if(CurrentMissionType == 2){
				POPM.NewPopMenu(2,true,0,PackageMissionInfo,null,false,false);
			}else if(CurrentMissionType == 3){
				POPM.NewPopMenu(2,true,0,ShootoutMissionInfo,null,false,false);
			}
		}
	}

	//------------------------------------------------
	// Show/Hide pause menu
	//------------------------------------------------
	public void PauseGame(){
		SM.PlayClick();
		// The toggle sound plays on both open and close. On opening, the pause menu offers mission
		// info while a mission runs and the missions list otherwise. All submenus are closed so
		// only the pause menu shows.
		if(Paused){
			Paused = false;
			PauseMenu.SetActive(false);
		}else{
			Paused = true;
			PauseMenu.SetActive(true);
			if(HasMission){
				PauseMenuButton_MissionInfo.SetActive(true);
				PauseMenuButton_Missions.SetActive(false);
			}else{
				PauseMenuButton_MissionInfo.SetActive(false);
				PauseMenuButton_Missions.SetActive(true);
			}
			WeaponsMenu.SetActive(false);
			RealEstateMenu.SetActive(false);
			SkillsMenu.SetActive(false);
			MissionsMenu.SetActive(false);
		}
	}

	//------------------------------------------------
	// Show/Hide weapon menu
	//------------------------------------------------
	public void ShowWeaponMenu(){
		SM.PlayClick();
		// Closing applies the equipped weapon's information. Outside a building, it also asks to
		// enter the building and start the mission, and it brings back the minimap.
		if(WeaponsMenu.activeSelf){
			Paused = false;
			WeaponsMenu.SetActive(false);
			WI.SetWeaponInformation(PM.EquippedWeapon,true);
			if(!IsInsideBuilding){
				POPM.NewPopMenu(2,false,7,"Do you want to enter the building and start the mission?",null,false,false);
			}
			if(!IsInsideBuilding){MiniMap.SetActive(true);}
		}else{
			Paused = true;
			WeaponsMenu.SetActive(true);
			MiniMap.SetActive(false);
		}
	}
	
	//------------------------------------------------
	// Show/Hide shop menu
	//------------------------------------------------
	public void CloseShop(){
		// Unlike the tab methods, this always closes and never restores the minimap.
		SM.PlayClick();
		Paused = false;
		ShopMenu.SetActive(false);
	}
	public void ShowShopMenuTab_1(){
		SM.PlayClick();
		// Both tab methods toggle the whole shop. If the shop is open on either tab, calling
		// either method closes it, which is why Update can close it from whichever tab is showing.
		if(!ShopMenu.activeSelf){
			Analytics.gua.sendEventHit("Shop", "Open", "Goldbars for real money", 25);
			Paused = true;
			PauseMenu.SetActive(false);
			ShopMenu.SetActive(true);
			WeaponsMenu.SetActive(false);
			RealEstateMenu.SetActive(false);
			ShopMenu.GetComponent<ShopScript>().Tab1.SetActive(true);
			ShopMenu.GetComponent<ShopScript>().Tab2.SetActive(false);
			MiniMap.SetActive(false);
		}else{
			Paused = false;
			ShopMenu.SetActive(false);
			if(!IsInsideBuilding){MiniMap.SetActive(true);}
		}
	}
	public void ShowShopMenuTab_2(){
		SM.PlayClick();
		if(!ShopMenu.activeSelf){
			Analytics.gua.sendEventHit("Shop", "Open", "money for goldbars", 25);
			Paused = true;
			PauseMenu.SetActive(false);
			ShopMenu.SetActive(true);
			WeaponsMenu.SetActive(false);
			RealEstateMenu.SetActive(false);
			ShopMenu.GetComponent<ShopScript>().Tab1.SetActive(false);
			ShopMenu.GetComponent<ShopScript>().Tab2.SetActive(true);
			MiniMap.SetActive(false);
		}else{
			Paused = false;
			ShopMenu.SetActive(false);
			if(!IsInsideBuilding){MiniMap.SetActive(true);}
		}
	}
	
	//------------------------------------------------
	// Show/Hide skills menu
	//------------------------------------------------
	public void ShowSkillsMenu(){
		SM.PlayClick();
		// Opening refreshes the labels from PlayerManager and hides the level-up notice, since the
		// player is now viewing the points.
		if(!SkillsMenu.activeSelf){
			Paused = true;
			PauseMenu.SetActive(false);
			SkillsMenu.SetActive(true);
			UpdateSkillsMenu();
			LeveledUp.SetActive(false);
		}else{
			Paused = false;
			SkillsMenu.SetActive(false);
		}
	}
	
	//------------------------------------------------
	// Show/Hide mission menu
	//------------------------------------------------
	public void ShowMissionsMenu(){
		SM.PlayClick();
		// Inside a building the list does not open. Instead a popup asks whether to leave the
		// building.
		if(IsInsideBuilding){
			POPM.NewPopMenu(2,false,21,"Please leave the building to choose another mission.\nWould you like to exit the building?",null,false,false);
		}else if(!MissionsMenu.activeSelf){
			Paused = true;
			PauseMenu.SetActive(false);
			MissionsMenu.SetActive(true);
			MiniMap.SetActive(false);
		}else{
			Paused = false;
			MissionsMenu.SetActive(false);
			if(!IsInsideBuilding){MiniMap.SetActive(true);}
		}
	}
	
	//------------------------------------------------
	// Show/Hide real estate menu
	//------------------------------------------------
	public void ShowRealEstateMenu(){
		SM.PlayClick();
		// Locked for the whole tutorial. Opening always starts on tab 1 and hides the completion
		// panel.
		if(!Tutorial){
			if(!RealEstateMenu.activeSelf){
				Analytics.gua.sendEventHit("Real Estate", "Open menu", "Opened real estate menu", 25);
				Paused = true;
				PauseMenu.SetActive(false);
				MissionsMenu.SetActive(false);
				RealEstateMenu.SetActive(true);
				RealEstateMenu.GetComponent<RealEstateMenu>().SelectTab_1();
				MiniMap.SetActive(false);
				RealEstateDoneMenu.SetActive(false);
			}else{
				Paused = false;
				RealEstateMenu.SetActive(false);
				if(!IsInsideBuilding){MiniMap.SetActive(true);}
			}
		}
	}
	
	//------------------------------------------------
	// Level Up stuff
	//------------------------------------------------
	public void LevelUp(){
		// Gives two skill points per level and saves at once. LeveledUp stays visible until the
		// skills menu is opened.
		SM.PlayLevelUp();
		PM.Player_Experience = 0;
		PM.Player_Level++;
		PM.Player_SkillPoints += 2;
		SAVE.SaveGame(false);
		LeveledUp.SetActive(true);
	}
	public void UpdateSkillsMenu(){
		// Copies the five PlayerManager values into their labels. It is called after each upgrade
		// attempt and when the skills menu opens.
		SkillMenuHealthLabel.text = PM.Player_Health.ToString();
		SkillMenuStaminaLabel.text = PM.Player_Stamina.ToString();
		SkillMenuAimingLabel.text = PM.Player_Aiming.ToString();
		SkillMenuSkillPointsLabel.text = PM.Player_SkillPoints.ToString();
		SkillMenuLevelLabel.text = PM.Player_Level.ToString();
	}
	public void UpgradeHealth(){
		SM.PlayClick();
		// Each upgrade costs one point, and nothing changes at zero points. The labels refresh
		// either way.
		if(PM.Player_SkillPoints > 0){
			PM.Player_SkillPoints--;
			PM.Player_Health++;
			SAVE.SaveGame(false);
		}
		UpdateSkillsMenu();
	}
	public void UpgradeStamina(){
		SM.PlayClick();
		if(PM.Player_SkillPoints > 0){
			PM.Player_SkillPoints--;
			PM.Player_Stamina++;
			SAVE.SaveGame(false);
			// Only stamina is re-applied to the player right away through SetPlayerVars. Health
			// and aiming just change the stored value.
			PM.SetPlayerVars();
		}
		UpdateSkillsMenu();
	}
	public void UpgradeAiming(){
		SM.PlayClick();
		if(PM.Player_SkillPoints > 0){
			PM.Player_SkillPoints--;
			PM.Player_Aiming++;
			SAVE.SaveGame(false);
		}
		UpdateSkillsMenu();
	}
	
	//------------------------------------------------
	// Spawn pooled text label
	//------------------------------------------------
	public void SpawnPooledTextLabel(Vector3 POS, string TXT, bool ShowDollarIcon, bool FOLLOW){
		// Four labels are reused in turn, with the cursor wrapping from 3 back to 0, so a fifth
		// call takes over the oldest label.
		if(PooledLabelUsed > 3){PooledLabelUsed=0;}
		Vector3 ScreenPos = GameCamera.GetComponent<Camera>().WorldToScreenPoint(new Vector3(POS.x,POS.y + 2,POS.z));
		// The label is placed 2 units above POS, converted to screen pixels and shifted so the
		// screen centre becomes 0,0. For example, at 1920x1080 a point at pixel (960,540) ends up
		// at local (0,0).
		PooledLabelArray[PooledLabelUsed].transform.localPosition = new Vector3(ScreenPos.x - (Screen.width / 2),ScreenPos.y - (Screen.height / 2),0);
		PooledLabelArray[PooledLabelUsed].GetComponent<UILabel>().text = TXT;
		PooledLabelArray[PooledLabelUsed].SetActive(true);
		if(ShowDollarIcon){
			PooledLabelArray[PooledLabelUsed].GetComponent<PooledLabelScript>().DollarsIcon.SetActive(true);
		}
		PooledLabelArray[PooledLabelUsed].GetComponent<PooledLabelScript>().enabled = true;
		PooledLabelArray[PooledLabelUsed].GetComponent<PooledLabelScript>().TargetPosition = POS;
		PooledLabelArray[PooledLabelUsed].GetComponent<PooledLabelScript>().DoFollow = FOLLOW;
		PooledLabelUsed++;
	}
	
	//------------------------------------------------
	// Spawn pooled impact effect
	//------------------------------------------------
	public void SpawnPooledImpactEffect(Vector3 POS, Vector3 LookPOS, int Type){
		// All nine cursors are wrapped on every call, not only the one for Type, so each stays
		// within 0 to 9 before it is used. The eleventh hit of a type replays the first effect.
		if(ImpactUsed_1 > 9){ImpactUsed_1=0;}
		if(ImpactUsed_2 > 9){ImpactUsed_2=0;}
		if(ImpactUsed_3 > 9){ImpactUsed_3=0;}
		if(ImpactUsed_4 > 9){ImpactUsed_4=0;}
		if(ImpactUsed_5 > 9){ImpactUsed_5=0;}
		if(ImpactUsed_6 > 9){ImpactUsed_6=0;}
		if(ImpactUsed_7 > 9){ImpactUsed_7=0;}
		if(ImpactUsed_8 > 9){ImpactUsed_8=0;}
		if(ImpactUsed_9 > 9){ImpactUsed_9=0;}
		// Type must be 1 to 9. Any other value finds no field, and GetValue on the missing field
		// throws.
		GameObject[] ImpactArray = (GameObject[])GetType().GetField("ImpactArray_" + Type).GetValue(this);

		if(Type == 1){
			ImpactArray[ImpactUsed_1].transform.position = POS;
			ImpactArray[ImpactUsed_1].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_1].GetComponent<ParticleSystem>().Play();
			ImpactUsed_1++;
		}if(Type == 2){
			ImpactArray[ImpactUsed_2].transform.position = POS;
			ImpactArray[ImpactUsed_2].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_2].GetComponent<ParticleSystem>().Play();
			ImpactUsed_2++;
		}if(Type == 3){
			ImpactArray[ImpactUsed_3].transform.position = POS;
			ImpactArray[ImpactUsed_3].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_3].GetComponent<ParticleSystem>().Play();
			ImpactUsed_3++;
		}if(Type == 4){
			ImpactArray[ImpactUsed_4].transform.position = POS;
			ImpactArray[ImpactUsed_4].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_4].GetComponent<ParticleSystem>().Play();
			ImpactUsed_4++;
		}if(Type == 5){
			ImpactArray[ImpactUsed_5].transform.position = POS;
			ImpactArray[ImpactUsed_5].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_5].GetComponent<ParticleSystem>().Play();
			ImpactUsed_5++;
		}if(Type == 6){
			ImpactArray[ImpactUsed_6].transform.position = POS;
			ImpactArray[ImpactUsed_6].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_6].GetComponent<ParticleSystem>().Play();
			ImpactUsed_6++;
		}if(Type == 7){
			ImpactArray[ImpactUsed_7].transform.position = POS;
			ImpactArray[ImpactUsed_7].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_7].GetComponent<ParticleSystem>().Play();
			ImpactUsed_7++;
		}if(Type == 8){
			ImpactArray[ImpactUsed_8].transform.position = POS;
			ImpactArray[ImpactUsed_8].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_8].GetComponent<ParticleSystem>().Play();
			ImpactUsed_8++;
		}if(Type == 9){
			ImpactArray[ImpactUsed_9].transform.position = POS;
			ImpactArray[ImpactUsed_9].transform.LookAt(LookPOS);
			ImpactArray[ImpactUsed_9].GetComponent<ParticleSystem>().Play();
			ImpactUsed_9++;
		}
	}

	/*PRIVATE OBJECT GetClosestObject
	 * This function returns the GameObject nearest the Character that
	 * searches inside each position of the GameObject array or the GameObject list given.
	 * ******************/
	private GameObject GetClosestObject(GameObject[] ObjectsArray = null, List<GameObject> ObjectsList = null) {
		// If an array is given, it is searched within 3 units; otherwise the list is searched
		// within 2 units. The result is null when nothing is in range.
		float lowestDist = Mathf.Infinity;
		GameObject closestGameObject = null;
		if(ObjectsArray != null){
			foreach (var obj in ObjectsArray ){
				if(obj != null){
					// The player's height is replaced with the object's own height, so only
					// horizontal distance counts. For example, an object at (0,0,0) and a player
					// at (2,5,0) are 2 apart.
					var dist = Vector3.Distance (obj.transform.position, new Vector3(PlayerCharacter.transform.position.x,obj.transform.position.y,PlayerCharacter.transform.position.z));
					if(dist < 3){ // If less than 3 units away is a valid distance!
						if(dist < lowestDist){
							closestGameObject = obj;
							lowestDist = dist;
						}
					}
				}
			}
		}else if(ObjectsList != null){
			foreach (var obj in ObjectsList ){
				var dist = Vector3.Distance (obj.transform.position, new Vector3(PlayerCharacter.transform.position.x,obj.transform.position.y,PlayerCharacter.transform.position.z));
				if(dist < 2){ // If less than 2 units away is a valid distance!
					if(dist < lowestDist){
						closestGameObject = obj;
						lowestDist = dist;
					}
				}
			}
		}
		return closestGameObject;
	}

	/*PRIVATE VOID ENUM ENTER VEHICLE
	 * The coroutine of entering a vehicle with
	 * door animations and player animations
	 * ************/
	IEnumerator EnterVehicle(GameObject GO){
		Debug.Log("Enter Vehicle ENUM");
		// When a traffic car is passed in, its drivable replacement is used in its place, so the
		// steps below always work on an object that has PlayerCar.
		if(GO.GetComponent<PlayerCar>() == null){
			GO = GO.GetComponent<AiCarScript>().ReplacedCar;
		}
		GO.GetComponent<PlayerCar>().SwitchToMergedModel(false);
		GameCamera.FollowPlayer = false;
		PM.PlayingEnterExitCarAnimation = true;
		PM.TurnOffAllAnimations();
		TPC.m_Animator.SetBool("EnterCar",true);
		GO.GetComponent<PlayerCar>().CarDoor.GetComponent<OpenCarDoor>().StartAnimation = true;
		// The character is placed 2 units to the car's left, in the car's own space, and lowered
		// by 0.597. It is then turned 90 degrees past the car's heading, so it faces the car for
		// the door animation.
		PlayerCharacter.transform.position = GO.transform.position;
		PlayerCharacter.transform.rotation = Quaternion.Euler(0,GO.transform.eulerAngles.y,0);
		PlayerCharacter.transform.Translate(Vector3.left*2);
		PlayerCharacter.transform.Translate(Vector3.up*-0.597f);
		PlayerCharacter.transform.rotation = Quaternion.Euler(0,GO.transform.eulerAngles.y + 90,0);
		// The character is parented to the car during the animation so it moves with the car, and
		// it is unparented once the wait ends.
		PlayerCharacter.transform.parent = GO.transform;
		GameCamera.playerCar = GO.GetComponent<Transform>();
		GameCamera.playerRigid = GO.GetComponent<Rigidbody>();
		SetCamera(2);
		SM.PlayEnterCar();
		// The control swap below waits until the 5.4 second enter animation has finished, and
		// PlayingEnterExitCarAnimation blocks new button presses until then.
		yield return new WaitForSeconds(5.4f);
		PlayerCharacter.transform.parent = null;
		PM.PlayingEnterExitCarAnimation = false;
		TPC.m_Animator.SetBool("EnterCar",false);
		GO.GetComponent<PlayerCar>().SwitchToMergedModel(true);
		PM.PlayerMovementMode = 2;
		PlayerGameObject = GO;
		WalkingControls.SetActive(false);
		DrivingControls.SetActive(true);
		if(GO.GetComponent<PlayerCar>() != null){
			GO.GetComponent<PlayerCar>().SwitchToDrivingMode(true);
		}
		PlayerCharacter.SetActive(false);
		EnterExitTexture.spriteName = "getOut";
		EnterExitTexture.GetComponent<UIButton>().normalSprite = "getOut";
		if(Tutorial && TUT.AtTutorialStep == 6){
			TUT.EnteredCar();
		}
		// Getting into the wanted car type during a theft mission picks a random delivery spot.
		// Any earlier spot is turned off first, so only one spot is active.
		if(CurrentMissionType == 1 && CarTypeToSteal == PlayerGameObject.GetComponent<PlayerCar>().CarType){
			IsDrivingMissionCar = true;
			POPM.NewPopMenu(2,true,0,"Well done!\nYou got the car i want.\nNow drive it to the delivery area to get paid!",null,false,false);
			if(CarDeliverySpot != null){CarDeliverySpot.SetActive(false);}
			CarDeliverySpot = CarDeliverySpotArray[Random.Range(0,CarDeliverySpotArray.Length)];
			CarDeliverySpot.SetActive(true);
		}
		MiniMap.GetComponent<UIMiniMap>().target = PlayerGameObject.transform;
	}

	/*PUBLIC IENUM EXIT VEHICLE
	 * The coroutine of exiting a vehicle with
	 * door animations and player animations
	 * ************/
	IEnumerator ExitVehicle(){
		Debug.Log("Exit Vehicle ENUM");
		// Walking mode, walking controls and the visible character are restored before the wait,
		// and only the camera and car teardown wait for the animation.
		PM.PlayerMovementMode = 1;
		WalkingControls.SetActive(true);
		DrivingControls.SetActive(false);
		PlayerCharacter.SetActive(true);
		PlayerCharacter.transform.position = PlayerGameObject.transform.position;
		PlayerCharacter.transform.rotation = Quaternion.Euler(0,PlayerGameObject.transform.eulerAngles.y,0);
		PlayerCharacter.transform.Translate(Vector3.left*2);
		PlayerCharacter.transform.Translate(Vector3.up*-0.597f);
		PlayerCharacter.transform.rotation = Quaternion.Euler(0,PlayerGameObject.transform.eulerAngles.y + 90,0);
		PlayerGameObject.GetComponent<PlayerCar>().SwitchToMergedModel(false);
		PM.PlayingEnterExitCarAnimation = true;
		PM.TurnOffAllAnimations();
		TPC.m_Animator.SetBool("ExitCar",true);
		PlayerGameObject.GetComponent<PlayerCar>().CarDoor.GetComponent<OpenCarDoor>().StartAnimation = true;
		// The reward is read from the car while PlayerGameObject still refers to it, because after
		// the wait it is reset to the character.
		MissionCarReward = PlayerGameObject.GetComponent<PlayerCar>().CarReward;
		SM.PlayEnterCar();
		yield return new WaitForSeconds(5.4f);
		PM.PlayingEnterExitCarAnimation = false;
		TPC.m_Animator.SetBool("ExitCar",false);
		PlayerGameObject.GetComponent<PlayerCar>().SwitchToMergedModel(true);
		GameCamera.playerCar = PlayerCharacter.GetComponent<Transform>();
		GameCamera.playerRigid = PlayerCharacter.GetComponent<Rigidbody>();
		SetCamera(1);
		PlayerGameObject.GetComponent<RCCCarControllerV2>().enabled = false;
		PlayerGameObject.GetComponent<RCCCarCameraConfig>().enabled = false;
		PlayerGameObject.GetComponent<PlayerCar>().enabled = false;
		// After the car is fully disabled the character is snapped to the correct height, since it
		// was placed relative to the car.
		PM.SetCorrectYPosition();
		GameCamera.FollowPlayer = true;
		//Check if mission car
		IsDrivingMissionCar = false;
		PlayerGameObject = PlayerCharacter;
		EnterExitTexture.spriteName = "getIn";
		EnterExitTexture.GetComponent<UIButton>().normalSprite = "getIn";
		// A theft mission only finishes when the player gets out with CarParkedInPlace set, so
		// FinishMission pays the MissionCarReward read above.
		if(CurrentMissionType == 1 && CarParkedInPlace){
			FinishMission();
		}
		MiniMap.GetComponent<UIMiniMap>().target = PlayerCharacter.transform;
	}

	/*PUBLIC VOID EXIT VEHICLE
	 * Exits the vehicle but with NO exit vehicle animation
	 * ************/
	public void ExitCarNOW(){
		// Runs the same teardown as ExitVehicle at once, with no animation and no wait. It reads
		// no car reward and finishes no mission.
		PM.PlayerMovementMode = 1;
		WalkingControls.SetActive(true);
		DrivingControls.SetActive(false);
		PlayerCharacter.SetActive(true);
		PM.TurnOffAllAnimations();
		PlayerGameObject.GetComponent<PlayerCar>().SwitchToMergedModel(true);
		GameCamera.playerCar = PlayerCharacter.GetComponent<Transform>();
		GameCamera.playerRigid = PlayerCharacter.GetComponent<Rigidbody>();
		SetCamera(1);
		PlayerGameObject.GetComponent<RCCCarControllerV2>().enabled = false;
		PlayerGameObject.GetComponent<RCCCarCameraConfig>().enabled = false;
		PlayerGameObject.GetComponent<PlayerCar>().enabled = false;
		PM.SetCorrectYPosition();
		GameCamera.FollowPlayer = true;
		IsDrivingMissionCar = false;
		PlayerGameObject = PlayerCharacter;
		EnterExitTexture.spriteName = "getIn";
		EnterExitTexture.GetComponent<UIButton>().normalSprite = "getIn";
		MiniMap.GetComponent<UIMiniMap>().target = PlayerCharacter.transform;
	}

	/*PUBLIC VOID MORE GAMES
	 * Shows our googleplaystore page
	 * ************/
	public void MoreGames(){
		// The store link is tried first, and the web page is opened only if that call throws.
		try{
			Application.OpenURL("market://search?q=pub:WelbeVel");
		}catch{
			Application.OpenURL("https://play.google.com/store/apps/developer?id=WelbeVel");
		}
	}

	/*PUBLIC VOID QUIT GAME
	 * Quits the game
	 * ************/
	public void QuitGame(){
		Application.Quit();
	}

	/*PUBLIC VOID ShowAdvertisement
	 * Shows admob pop up advertisement
	 * ************/
	public void ShowAdvertisement(){
		// Skipped when the DisableAds preference is 1. The mission methods use the LoadMaster
		// coroutine instead of this method.
		if(PlayerPrefs.GetInt("DisableAds") != 1){
			ALS.ShowInterstitialAd(AdmobAdCode);
		}
	}

	/*PUBLIC VOID ASK FOR RATING
	 * Asks the player for a rating if needed
	 * ************/
	public void AskForRating(){
		// The counter that FinishMission raises keeps growing during the tutorial. The prompt
		// shows on the first finished mission after the tutorial once the counter reaches 7, and
		// the counter then goes back to 0.
		if(!Tutorial && PlayerPrefs.GetInt("AskForRating") >= 7){
			PlayerPrefs.SetInt("AskForRating",0);
			POPM.NewPopMenu(3,false,20,"Hello,\nAre you enjoying the game?\nIf that is the case would you like to rate this game?\nIt only takes a moment!",null,false,false);
		}
	}

	/*PUBLIC VOID OPEN FACEBOOK
	 * Opens our facebook page
	 * ************/
	public void OpenFacebook(){
		Application.OpenURL("https://www.facebook.com/WelbeVel");
		
		// The OpenedFacebook flag makes the $50 bonus a one-time payment. Later visits only open
		// the page.
		if(PlayerPrefs.GetInt("OpenedFacebook") == 0){
			PlayerPrefs.SetInt("OpenedFacebook",1);
			Money += 50;
			SM.PlayMissionFinish();
			SAVE.SaveGame(false);
			UpdateMoneyLabel();
		}
	}
}
