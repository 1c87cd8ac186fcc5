// The scene that Unity would load: its objects, built in code, with every field set as the scene's
// inspector would set it. The example and the tests both build it.
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public static class Scene {

	// The root of the user interface: what the screen shows is the active objects under it.
	public static GameObject UI;

	/// <summary>
	/// Creates every object and wires each reference by hand, then returns the manager. No script
	/// code runs during the build, because Awake, Start and Update wait for the first
	/// PlayerLoop.Step.
	/// </summary>
	public static GameManager Build(){
		UI = new GameObject("UI");
		GameObject Manager = new GameObject("GameManager");
		GameManager GM = Manager.AddComponent<GameManager>();
		GM.UICamera = UI.AddComponent<Camera>();
		GM.AdmobAdCode = "interstitial-test";
		GM.BundleIndentifier = "com.example.game";
		GM.SAVE = Manager.AddComponent<SaveManager>();
		GM.SAVE.GM = GM;
		GM.SM = Manager.AddComponent<SoundManager>();
		// Each Play method of SoundManager looks up an AudioSource on its own object, so the
		// source goes on that same object.
		Manager.AddComponent<AudioSource>();
		// Fills each clip field with a placeholder named after it, such as Click from
		// Resources.Load("Sounds/Click"). DeclaredOnly leaves out inherited public fields such as
		// enabled, which could not hold a clip.
		foreach(FieldInfo F in typeof(SoundManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)){
			F.SetValue(GM.SM, Resources.Load("Sounds/" + F.Name, typeof(AudioClip)));
		}

		// The character
		GM.PlayerCharacter = GM.PlayerGameObject = new GameObject("PlayerCharacter");
		GM.PlayerCharacter.AddComponent<ThirdPersonCharacter>();
		GM.PlayerCharacter.AddComponent<ThirdPersonUserControl>();
		GM.PlayerCharacter.AddComponent<PlayerManager>().GM = GM;
		// ThirdPersonCharacter looks up the Animator in its Awake, which waits for the first step,
		// so adding the Animator after it still works.
		GM.PlayerCharacter.AddComponent<Animator>();
		GM.PlayerCharacter.AddComponent<Rigidbody>();

		// The cars: the player's, at their spawn, and the traffic with its drivable copies
		GM.PlayerCarSpawn = Child(null, "PlayerCarSpawn", 6, 0.6f, 0);
		// Car i gets CarType i and a price of (i - 1) * 500, so car 1 costs 0 and car 8 costs
		// 3500.
		for(int i = 1; i <= 8; i++){
			typeof(GameManager).GetField("PlayerCarGO_" + i).SetValue(GM, Car("PlayerCarGO_" + i, i, 0, 0));
			typeof(GameManager).GetField("CarBuyPrice_" + i).SetValue(GM, (i - 1) * 500);
		}
		GM.PlayerCar = GM.PlayerCarGO_1;
		GM.TC = new GameObject("TrafficController").AddComponent<TrafficController>();
		GM.TC.AiCars = new GameObject[]{ TrafficCar(1, 9, -20, 0), TrafficCar(2, 5, 0, 30) };

		// The camera
		GameObject CameraObject = new GameObject("GameCamera");
		CameraObject.AddComponent<Camera>();
		GM.GameCamera = CameraObject.AddComponent<RCCCarCamera>();
		GM.GameCamera.playerCar = CameraObject.AddComponent<GameCameraScript>().Target = GM.PlayerCharacter.transform;
		GM.GameCamera.playerRigid = GM.PlayerCharacter.GetComponent<Rigidbody>();

		// Mission spots and buildings
		Tagged("PackageSpawnPoint", 10, 10);
		Tagged("PackageSpawnPoint", -10, 10);
		Tagged("PackageSpawnPoint", 10, -10);
		Tagged("CarDeliverySpot", 40, -10);
		Tagged("CarDeliverySpot", -40, -10);
		Building(GM, 1, 30, 0);
		Building(GM, 3, 30, 30);
		Building(GM, 4, -30, 30);

		// The ad layer and the arrow
		GM.ALS = new GameObject("AdmobLoadingScreen").AddComponent<AdmobLoadingScreen>();
		GM.LoadingScreenLoader = new GameObject("LoadingScreenLoader");
		LoadMaster Loader = GM.LoadingScreenLoader.AddComponent<LoadMaster>();
		Loader.ALS = GM.ALS;
		Loader.AdCode = GM.AdmobAdCode;
		// LoadMaster sets its static instance in Awake, and this object starts inactive, so
		// instance stays null until something activates it.
		GM.LoadingScreenLoader.SetActive(false);
		GM.AI = new GameObject("ArrowIndicator").AddComponent<ArrowIndicator>();
		GM.AI.GM = GM;
		// Because it is inactive, its own Update, which would show or hide it, does not run until
		// something else activates it.
		GM.AI.gameObject.SetActive(false);
		for(int i = 1; i <= 9; i++){
			GameObject[] Impacts = new GameObject[10];
			for(int j = 0; j < 10; j++){
				Impacts[j] = new GameObject("Impact_" + i + "_" + j);
				Impacts[j].AddComponent<ParticleSystem>();
			}
			typeof(GameManager).GetField("ImpactArray_" + i).SetValue(GM, Impacts);
		}

		// The user interface
		GM.MiniMap = Child(UI, "MiniMap");
		GM.MiniMap.AddComponent<UIMiniMap>();
		GM.EnterExitTexture = Child(UI, "EnterExitTexture").AddComponent<UISprite>();
		// The sprite and the button's normal sprite are both "getIn", so the screen shows
		// EnterExitTexture [getIn].
		GM.EnterExitTexture.spriteName = GM.EnterExitTexture.gameObject.AddComponent<UIButton>().normalSprite = "getIn";
		GM.ShopMenu = Child(UI, "ShopMenu", false);
		ShopScript Shop = GM.ShopMenu.AddComponent<ShopScript>();
		Shop.Tab1 = Child(GM.ShopMenu, "ShopTab_1");
		Shop.Tab2 = Child(GM.ShopMenu, "ShopTab_2");
		GM.RealEstateMenu = Child(UI, "RealEstateMenu", false);
		RealEstateMenu Estate = GM.RealEstateMenu.AddComponent<RealEstateMenu>();
		Estate.Tab1 = Child(GM.RealEstateMenu, "RealEstateTab_1");
		Estate.Tab2 = Child(GM.RealEstateMenu, "RealEstateTab_2");
		// Makes an object, named after the field, for each public GameObject field of the manager
		// that is still null and not marked HideInInspector. Fields set above are skipped, so this
		// loop must follow them. PauseMenuButton fields go under PauseMenu and the rest go under
		// UI.
		foreach(FieldInfo F in typeof(GameManager).GetFields()){
			if(F.FieldType == typeof(GameObject) && F.GetValue(GM) == null && F.GetCustomAttribute<HideInInspector>() == null){
				bool Shown = F.Name == "PauseMenu" || F.Name == "PauseMenuButton_Missions";
				F.SetValue(GM, Child(F.Name.StartsWith("PauseMenuButton") ? GM.PauseMenu : UI, F.Name, Shown));
			}
		}
		// GM.SkillsMenu is read here, so this loop runs after the one that fills the GameObject
		// fields.
		foreach(FieldInfo F in typeof(GameManager).GetFields()){
			if(F.FieldType == typeof(UILabel)){
				F.SetValue(GM, Label(F.Name.StartsWith("SkillMenu") ? GM.SkillsMenu : UI, F.Name));
			}
		}
		GM.POPM = Child(UI, "PopMenu", false).AddComponent<PopMenu>();
		GM.POPM.GM = GM;
		GM.POPM.PopText = Label(GM.POPM.gameObject, "PopText");
		GM.POPM.PopImage = Child(GM.POPM.gameObject, "PopImage").AddComponent<UITexture>();
		GM.POPM.OkButton = Child(GM.POPM.gameObject, "OkButton");
		GM.POPM.YesButton = Child(GM.POPM.gameObject, "YesButton");
		GM.POPM.NoButton = Child(GM.POPM.gameObject, "NoButton");
		GM.TUT = Child(UI, "Tutorial", false).AddComponent<TutorialScript>();
		GM.TUT.GM = GM;
		GM.TUT.TutorialText = Label(GM.TUT.gameObject, "TutorialText");
		GM.TUT.NextButton = Child(GM.TUT.gameObject, "NextButton");
		GM.WI = Child(UI, "WeaponInformation").AddComponent<WeaponInformation>();
		GM.WI.WeaponIcon = Child(GM.WI.gameObject, "WeaponIcon").AddComponent<UISprite>();
		// Four reusable labels, each inactive, with its script disabled and its dollar icon
		// hidden. PooledLabelScript turns all three off again after 1.5 seconds, so each reuse has
		// to turn them back on.
		GM.PooledLabelArray = new GameObject[4];
		for(int i = 0; i < 4; i++){
			UILabel Pooled = Label(UI, "PooledLabel_" + i);
			Pooled.gameObject.SetActive(false);
			PooledLabelScript Script = Pooled.gameObject.AddComponent<PooledLabelScript>();
			Script.enabled = false;
			Script.GameCamera = CameraObject.GetComponent<Camera>();
			Script.DollarsIcon = Child(Pooled.gameObject, "DollarsIcon", false);
			Script.DollarsIcon.AddComponent<UISprite>().spriteName = "dollars";
			GM.PooledLabelArray[i] = Pooled.gameObject;
		}
		return GM;
	}

	/// <summary>
	/// The parent is set before localPosition, so X, Y and Z are relative to the parent. With a
	/// null parent the object is a root outside UI and never appears on the screen.
	/// </summary>
	static GameObject Child(GameObject Parent, string Name, float X = 0, float Y = 0, float Z = 0){
		GameObject G = new GameObject(Name);
		if(Parent != null){ G.transform.parent = Parent.transform; }
		G.transform.localPosition = new Vector3(X, Y, Z);
		return G;
	}
	static GameObject Child(GameObject Parent, string Name, bool Active){
		GameObject G = Child(Parent, Name);
		G.SetActive(Active);
		return G;
	}
	static UILabel Label(GameObject Parent, string Name){
		return Child(Parent, Name).AddComponent<UILabel>();
	}
	static void Tagged(string Tag, float X, float Z){
		Child(null, Tag, X, 0, Z).tag = Tag;
	}

	// A car with its door, door waypoints round it (CWP_1 at the door, on the left), the merged model
	// and the model of parts, and the car controller's parts. It waits inactive until it is placed.
	static GameObject Car(string Name, int Type, float X, float Z){
		// A root at (X, 0.6, Z) with a reward of 10 per type, so car 3 gives 30. Of the scripts on
		// the car itself, only PlayerCar starts enabled; the controller and camera config wait for
		// driving.
		GameObject G = Child(null, Name, X, 0.6f, Z);
		PlayerCar P = G.AddComponent<PlayerCar>();
		P.CarType = Type;
		P.CarReward = 10 * Type;
		G.AddComponent<RCCCarControllerV2>().enabled = false;
		G.AddComponent<RCCCarCameraConfig>().enabled = false;
		G.AddComponent<Rigidbody>();
		P.MergedModel = Child(G, "MergedModel");
		P.PartsModel = Child(G, "PartsModel", false);
		P.CarDoor = Child(P.PartsModel, "Door", -1, 0, 0.5f);
		P.CarDoor.AddComponent<OpenCarDoor>();
		P.Waypoints = Child(G, "Waypoints");
		// The waypoints sit 0.6 below the car's centre, so with the car at y = 0.6, as built, they
		// lie on the ground at y = 0.
		P.CWP = new GameObject[]{
			Child(P.Waypoints, "CWP_1", -1.5f, -0.6f, 0.3f),
			Child(P.Waypoints, "CWP_2A", -1.5f, -0.6f, 2.5f),
			Child(P.Waypoints, "CWP_2B", -1.5f, -0.6f, -2.5f),
			Child(P.Waypoints, "CWP_3A", 1.5f, -0.6f, 2.5f),
			Child(P.Waypoints, "CWP_3B", 1.5f, -0.6f, -2.5f),
			Child(P.Waypoints, "CWP_4", 1.5f, -0.6f, 0)
		};
		// Deactivated last, so the children keep their own flags, MergedModel on and PartsModel
		// off, and show once the car is activated.
		G.SetActive(false);
		return G;
	}
	static GameObject TrafficCar(int Number, int Type, float X, float Z){
		GameObject G = Child(null, "TrafficCar_" + Number, X, 0.6f, Z);
		// The drivable copy is a separate inactive car at the origin, which ReplaceWithDrivableCar
		// copies to the traffic car's place.
		G.AddComponent<AiCarScript>().DrivableCar = Car("DrivableCar_" + Number, Type, 0, 0);
		return G;
	}
	static void Building(GameManager GM, int Type, float X, float Z){
		GameObject G = Child(null, "Building_" + Type, X, 0, Z);
		G.tag = "Building";
		BuildingScript B = G.AddComponent<BuildingScript>();
		B.GM = GM;
		B.BuildingType = Type;
		// These offsets are from the building: building 1 at (30, 0, 0) has its entrance at (30,
		// 0, -8).
		B.BuildingCarSpawnPosition = Child(G, "CarSpawn", 6, 0.6f, -8);
		B.Entrance = Child(G, "Entrance", 0, 0, -8);
		B.Interior = Child(G, "Interior", 0, 0, 5);
		B.Gangsters = Child(G, "Gangsters", false);
		// Three gangsters at x = 1 to 3 and z = 8, so EnterBuilding sets GangstersToKill to 3.
		for(int i = 1; i <= 3; i++){ Child(B.Gangsters, "Gangster_" + i, i, 0, 8); }
	}
}
