// One test a job of shared/JOBS.md, through GameManager in the scene that example/ builds, stepping
// the player loop; then the rules that the jobs rest on, and faults that GameManager had.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests touch static state (the PlayerPrefs file, PlayerLoop, Input, Console.Out), so the assembly
/// attribute above turns off parallel runs. Each test builds its own scene through Launch.
/// </summary>
public class GameTests {
	/// <summary>
	/// Null until Launch runs, so every test calls Launch before it uses GM, PM or TPU.
	/// </summary>
	GameManager GM;
	/// <summary>
	/// PM and TPU are read through GM on each use, so after a second Launch they point into the new
	/// scene.
	/// </summary>
	PlayerManager PM { get { return GM.PM; } }
	ThirdPersonUserControl TPU { get { return GM.PlayerCharacter.GetComponent<ThirdPersonUserControl>(); } }

	// Each test begins from an empty save.
	public GameTests(){
		// Every test writes to this one temp file, which is one more reason runs cannot overlap.
		// DeleteAll then leaves no keys, and that counts as a first launch.
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "GameTests-PlayerPrefs.txt");
		PlayerPrefs.DeleteAll();
	}

	// A new scene; a save with Money means a later launch, none a first launch.
	void Launch(int Money = -1){
		// The default -1 writes nothing, so the launch is a first launch. Any value of 0 or more
		// saves Money first; for example, Launch(1500) starts a later launch with 1500.
		if(Money >= 0){ PlayerPrefs.SetInt("Money", Money); }
		PlayerLoop.NewScene();
		GM = Scene.Build();
		// One Step lets the new scene run its first frame, so its setup has happened before the
		// test checks anything.
		PlayerLoop.Step();
	}
	/// <summary>
	/// Puts the player on the ground plane. The car tests choose X values that fall just inside or
	/// just outside the reach of a car.
	/// </summary>
	void At(float X, float Z){ GM.PlayerCharacter.transform.position = new Vector3(X, 0, Z); }
	void Escape(){
		Input.PressKey(KeyCode.Escape);
		// The key press is only seen by code that runs in a frame, so a Step follows it.
		PlayerLoop.Step();
	}
	void Yes(int Action){
		// Opens a two-button pop-up that carries Action and presses Yes at once. This runs an
		// action number without the menu that would normally open the pop-up. Its text and image
		// play no part in the checks.
		GM.POPM.NewPopMenu(2, false, Action, "?", null, false, false);
		GM.POPM.Yes();
	}
	static string Output(Action Run){
		TextWriter Old = Console.Out;
		StringWriter Captured = new StringWriter();
		Console.SetOut(Captured);
		// finally puts the old writer back even when Run throws, so a failed assertion does not
		// leave later tests printing into the captured writer.
		try{ Run(); }finally{ Console.SetOut(Old); }
		return Captured.ToString();
	}

	[Fact]
	public void Start_FirstLaunchRunsTheTutorial_ALaterOneLoadsTheSave(){
		// With no saved Money this is a first launch. The tutorial runs, only the walking controls
		// show, and car 1 stands at the car spawn.
		Launch();
		Assert.True(GM.Tutorial);
		Assert.True(GM.TUT.gameObject.activeSelf);
		Assert.True(GM.WalkingControls.activeSelf);
		Assert.False(GM.DrivingControls.activeSelf || GM.CombatControls.activeSelf || GM.MissionInfoButton.activeSelf);
		Assert.True(GM.GameCamera.GetComponent<GameCameraScript>().enabled && !GM.GameCamera.enabled);
		Assert.All(GM.PackageSpawnArray.Concat(GM.CarDeliverySpotArray), S => Assert.False(S.activeSelf));
		Assert.Same(GM.PlayerCharacter.transform, GM.MiniMap.GetComponent<UIMiniMap>().target);
		Assert.Equal(GM.PlayerCarSpawn.transform.position, GM.PlayerCarGO_1.transform.position);

		GM.Money = 1234;
		GM.GoldBars = 2;
		PM.OwnedCar = 3;
		PM.Player_Health = 4;
		PM.Player_Level = 5;
		// The save includes Money, so the next Launch counts as a later launch and reads these
		// values back.
		GM.SAVE.SaveGame(false);
		Launch();
		Assert.False(GM.Tutorial);
		Assert.False(GM.TUT.gameObject.activeSelf);
		Assert.Equal("1.234", GM.MoneyLabel.text);
		Assert.Equal("2", GM.GoldBarLabel.text);
		Assert.Equal(5, PM.Player_Level);
		// A saved Player_Health of 4 comes back as 115 hit points, so the skill level and the
		// health value are different numbers.
		Assert.Equal(115, PM.PlayerHealth);
		// OwnedCar 3 makes car 3 the active car, at car 1's spawn spot, and car 1 is hidden.
		Assert.Same(GM.PlayerCarGO_3, GM.PlayerCar);
		Assert.True(GM.PlayerCarGO_3.activeSelf && !GM.PlayerCarGO_1.activeSelf);
		Assert.Equal(GM.PlayerCarSpawn.transform.position, GM.PlayerCarGO_3.transform.position);
	}

	[Fact]
	public void MoneyLabel_PutsADotEveryThreeDigits(){
		Launch(0);
		int[] Amounts = { 123, 1234, 12345, 123456, 1234567, 12345678, 123456789, -1234 };
		string[] Shown = { "123", "1.234", "12.345", "123.456", "1.234.567", "12.345.678", "123.456.789", "-1.234" };
		// Each Amounts[i] must show as Shown[i]. The minus sign stays in front of the groups, so
		// -1234 shows as "-1.234".
		for(int i = 0; i < Amounts.Length; i++){
			GM.Money = Amounts[i];
			GM.UpdateMoneyLabel();
			Assert.Equal(Shown[i], GM.MoneyLabel.text);
		}
	}

	[Fact]
	public void Pause_TogglesTheMenu_EscapeLandsOnIt_QuitEnds(){
		Launch(0);
		// The first call after launch leaves the game unpaused with no menu. The second call opens
		// the menu.
		GM.PauseGame();
		Assert.False(GM.Paused || GM.PauseMenu.activeSelf);
		GM.HasMission = true;
		GM.PauseGame();
		// While a mission is running, the pause menu offers mission info in place of the missions
		// list.
		Assert.True(GM.PauseMenuButton_MissionInfo.activeSelf && !GM.PauseMenuButton_Missions.activeSelf);
		GM.HasMission = false;
		GM.ShowSkillsMenu();
		// Escape from the skills menu closes it and lands on the pause menu, whose buttons now
		// follow HasMission being false.
		Escape();
		Assert.False(GM.SkillsMenu.activeSelf);
		Assert.True(GM.Paused && GM.PauseMenu.activeSelf && GM.PauseMenuButton_Missions.activeSelf);
		GM.POPM.NewPopMenu(2, true, 0, "Notice", null, false, false);
		// Escape closes an open pop-up completely, both its flag and its object.
		Escape();
		Assert.False(GM.POPM.PopOpen || GM.POPM.gameObject.activeSelf);
		GM.QuitGame();
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void Menus_OpenAndClose(){
		Launch(0);
		GM.ShowMissionsMenu();
		Assert.True(GM.MissionsMenu.activeSelf && !GM.MiniMap.activeSelf);
		// Each Show call toggles its menu, and an open menu hides the minimap.
		GM.ShowMissionsMenu();
		Assert.True(!GM.MissionsMenu.activeSelf && GM.MiniMap.activeSelf);
		ShopScript Shop = GM.ShopMenu.GetComponent<ShopScript>();
		GM.ShowShopMenuTab_2();
		Assert.True(GM.ShopMenu.activeSelf && Shop.Tab2.activeSelf && !Shop.Tab1.activeSelf);
		GM.CloseShop();
		GM.ShowShopMenuTab_1();
		Assert.True(GM.ShopMenu.activeSelf && Shop.Tab1.activeSelf && !Shop.Tab2.activeSelf);
		// Asking again for the tab that is already open closes the shop.
		GM.ShowShopMenuTab_1();
		Assert.False(GM.ShopMenu.activeSelf);
		RealEstateMenu Estate = GM.RealEstateMenu.GetComponent<RealEstateMenu>();
		GM.ShowRealEstateMenu();
		Assert.True(GM.RealEstateMenu.activeSelf && Estate.Tab1.activeSelf && !Estate.Tab2.activeSelf);
		GM.ShowRealEstateMenu();
		GM.ShowWeaponMenu();
		Assert.True(GM.WeaponsMenu.activeSelf);
		// Closing the weapons menu keeps weapon 1 selected and raises a Yes/No pop-up that asks to
		// enter the building.
		GM.ShowWeaponMenu();
		Assert.False(GM.WeaponsMenu.activeSelf);
		Assert.Equal("Weapon_1", GM.WI.WeaponIcon.spriteName);
		Assert.True(GM.POPM.PopOpen && GM.POPM.YesButton.activeSelf);
		Assert.StartsWith("Do you want to enter the building", GM.POPM.PopText.text);
		GM.HasMission = true;
		GM.CurrentMissionType = 2;
		// Mission type 2 opens its info as an OK pop-up and does not show the pause menu.
		GM.ShowMissionInfo();
		Assert.StartsWith("Hello", GM.POPM.PopText.text);
		Assert.True(GM.POPM.OkButton.activeSelf && !GM.PauseMenu.activeSelf);
	}

	[Fact]
	public void Cars_WalkRoundToTheDoor_Drive_GetOutOnlyWhenStill_GetInAtOnce(){
		Launch(0);
		GameObject Car = GM.PlayerCar;
		At(3, 0);
		// At X 3 the car is out of reach, so nothing starts. At 8.9 it is in reach but the player
		// has to walk round to the door first.
		GM.EnterExitVehicle();
		Assert.False(TPU.WalkingWaypoints || PM.PlayingEnterExitCarAnimation);
		At(8.9f, 0);
		GM.EnterExitVehicle();
		Assert.True(TPU.WalkingWaypoints);
		PlayerLoop.Run(11);
		// Mode 2 goes with the driving controls and mode 1 with the walking controls.
		Assert.Equal(2, PM.PlayerMovementMode);
		Assert.Same(Car, GM.PlayerGameObject);
		Assert.True(GM.DrivingControls.activeSelf && !GM.WalkingControls.activeSelf && !GM.PlayerCharacter.activeSelf);
		Assert.True(GM.GameCamera.enabled && Car.GetComponent<RCCCarControllerV2>().enabled);
		Assert.Equal("getOut", GM.EnterExitTexture.spriteName);

		Car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 1);
		// A Step is needed so the car's new speed is seen. While it moves, the exit request is
		// ignored even after 6 steps.
		PlayerLoop.Step();
		GM.EnterExitVehicle();
		PlayerLoop.Run(6);
		Assert.Equal(2, PM.PlayerMovementMode);
		Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
		PlayerLoop.Step();
		GM.EnterExitVehicle();
		PlayerLoop.Run(6);
		Assert.Equal(1, PM.PlayerMovementMode);
		Assert.True(GM.WalkingControls.activeSelf && GM.PlayerCharacter.activeSelf && !GM.GameCamera.enabled);
		// After getting out, the player stands on the ground, at y 0 to three decimal places.
		Assert.Equal(0, GM.PlayerCharacter.transform.position.y, 3);

		// Standing where the exit left the player, getting in needs no walk. The animation starts
		// at once, and after 2 steps the door angle is off zero, rounded to one decimal place.
		GM.EnterExitVehicle();
		Assert.False(TPU.WalkingWaypoints);
		Assert.True(PM.PlayingEnterExitCarAnimation);
		PlayerLoop.Run(2);
		Assert.NotEqual(0, Car.GetComponent<PlayerCar>().CarDoor.transform.localRotation.eulerAngles.y, 1);
		PlayerLoop.Run(4);
		Assert.Equal(2, PM.PlayerMovementMode);
		// ExitCarNOW skips both the stillness check and the animation.
		GM.ExitCarNOW();
		Assert.True(PM.PlayerMovementMode == 1 && GM.PlayerCharacter.activeSelf && !Car.GetComponent<RCCCarControllerV2>().enabled);
		Assert.Same(GM.PlayerCharacter, GM.PlayerGameObject);
	}

	[Fact]
	public void Cars_TrafficCarInReach_IsSwappedForADrivableCopy_ThatCanBeEnteredAgain(){
		Launch(0);
		GameObject Traffic = GM.TC.AiCars[0];
		// At X -16.95 the traffic car is out of reach and no copy is made. At -17.2 it is in
		// reach.
		At(-16.95f, 0);
		GM.EnterExitVehicle();
		Assert.Empty(PM.PlayerCars);
		At(-17.2f, 0);
		GM.EnterExitVehicle();
		PlayerLoop.Step();
		// Unity destroys objects at the end of a frame, so this check waits a Step. It uses ==,
		// which Unity overloads to report a destroyed object as null.
		Assert.True(Traffic == null);
		GameObject Copy = Assert.Single(PM.PlayerCars);
		Assert.Equal(9, Copy.GetComponent<PlayerCar>().CarType);
		PlayerLoop.Run(12);
		Assert.Same(Copy, GM.PlayerGameObject);
		GM.EnterExitVehicle();
		PlayerLoop.Run(6);
		// After getting out of the copy, -22.05 is out of reach and -21.5 is in reach. Getting
		// back in reuses the same copy and makes no second one.
		At(-22.05f, 0);
		GM.EnterExitVehicle();
		Assert.False(PM.PlayingEnterExitCarAnimation);
		At(-21.5f, 0);
		GM.EnterExitVehicle();
		PlayerLoop.Run(6);
		Assert.Same(Copy, GM.PlayerGameObject);
		Assert.Single(PM.PlayerCars);
	}

	[Fact]
	public void Cars_WaypointRouteRunsFromTheClosestWaypointRoundToTheDoor(){
		Launch(0);
		float[][] Spots = { new[]{ 4f, 2.8f }, new[]{ 4f, -2.8f }, new[]{ 8f, 2.8f }, new[]{ 8f, -2.8f }, new[]{ 8f, -0.5f }, new[]{ 8f, 0.5f } };
		// Routes[i] is the waypoint route from Spots[i], with a four-character name prefix cut
		// off. The side of Z picks the A or B waypoints; for example, (8, -0.5) runs "1 2B 3B 4".
		string[] Routes = { "1 2A", "1 2B", "1 2A 3A", "1 2B 3B", "1 2B 3B 4", "1 2A 3A 4" };
		for(int i = 0; i < Spots.Length; i++){
			At(Spots[i][0], Spots[i][1]);
			GM.SetPlayerWaypoints(GM.PlayerCar);
			Assert.Equal(Routes[i], string.Join(" ", TPU.PlayerWaypoints.Select(W => W.name.Substring(4))));
			// The list is cleared so that each spot's route is checked on its own.
			TPU.PlayerWaypoints.Clear();
		}
	}

	[Fact]
	public void StealCar_AcceptEnterTheCarParkAndGetOut_PaysTheCarsReward(){
		Launch(0);
		GM.StartMission_StealCar();
		Assert.True(GM.POPM.PopImage.gameObject.activeSelf);
		// The pop-up shows the render of the car type to steal.
		Assert.Equal("Car_" + GM.CarTypeToSteal + "_Render(Clone)", GM.POPM.PopImage.mainTexture.name);
		// Type 1 makes the player's own car the wanted car, so it can be reached at X 3.5.
		GM.CarTypeToSteal = 1;
		GM.POPM.Yes();
		Assert.True(GM.HasMission && GM.MissionInfoButton.activeSelf && GM.AI.gameObject.activeSelf);
		At(3.5f, 0);
		GM.EnterExitVehicle();
		PlayerLoop.Run(6);
		Assert.True(GM.IsDrivingMissionCar && GM.CarDeliverySpot.activeSelf);
		// Set by hand, in place of driving to the delivery spot.
		GM.CarParkedInPlace = true;
		GM.EnterExitVehicle();
		PlayerLoop.Run(6);
		Assert.Equal(10, GM.Money);
		Assert.Equal(10, PM.Player_Experience);
		Assert.EndsWith("Reward: $10", GM.POPM.PopText.text);
		Assert.False(GM.HasMission || GM.CarDeliverySpot.activeSelf);
	}

	[Fact]
	public void Package_PickUpAndDeliver_PaysFifteen_QuitDestroysThePackage(){
		Launch(0);
		GM.StartMission_Package();
		GM.POPM.Yes();
		Assert.Contains(GM.PackageDeliverySpot, GM.PackageSpawnArray);
		Assert.True(GM.PackageDeliverySpot.activeSelf);
		// The package sits 1 unit above a delivery spot chosen from the package spawns.
		Assert.Equal(GM.PackageDeliverySpot.transform.position + Vector3.up, GM.TargetPackage.transform.position);
		PlayerLoop.Step();
		Transform Arrow = GM.AI.transform;
		// After a Step, the arrow's forward direction matches the unit direction to the package,
		// within 0.001.
		Assert.True(Vector3.Distance((GM.TargetPackage.transform.position - Arrow.position).normalized, Arrow.forward) < 0.001f);
		GM.HasPackage = true;
		GM.FinishMission();
		Assert.Equal(15, GM.Money);
		Assert.Equal(15, PM.Player_Experience);
		// Along with 15 money and 15 experience, the mission may or may not give one gold bar.
		Assert.InRange(GM.GoldBars, 0, 1);
		Assert.False(GM.PackageDeliverySpot.activeSelf || GM.AI.gameObject.activeSelf);

		GM.StartMission_Package();
		GM.POPM.Yes();
		GameObject Package = GM.TargetPackage;
		GM.QuitMission();
		// The quit package is destroyed at the end of the frame, hence the Step before the null
		// check.
		PlayerLoop.Step();
		Assert.True(Package == null);
		Assert.False(GM.HasMission || GM.MissionInfoButton.activeSelf);
	}

	[Fact]
	public void Shootout_WeaponsMenuThenInside_PaysThirty_OrFifteenForATakeover(){
		Launch(0);
		GM.StartMission_Shootout();
		GM.POPM.Yes();
		Assert.True(GM.WeaponsMenu.activeSelf);
		GM.ShowWeaponMenu();
		// Closing the weapons menu asks to enter the building, and Yes goes inside with 3
		// gangsters and 100 health.
		GM.POPM.Yes();
		BuildingScript Building = PM.CurrentBuilding;
		Assert.True(GM.IsInsideBuilding && Building.Gangsters.activeSelf && !GM.MiniMap.activeSelf);
		Assert.Equal(3, GM.GangstersToKill);
		Assert.Equal(100, PM.PlayerHealth);
		Assert.True(GM.CombatMode && GM.CombatControls.activeSelf && !GM.WalkingControls.activeSelf);
		Assert.Equal(Building.Interior.transform.position, GM.PlayerCharacter.transform.position);
		GM.FinishMission();
		Assert.Equal(30, GM.Money);
		Assert.False(GM.CombatMode);

		// A takeover reuses the same building and pays 15, which raises 30 to 45.
		GM.BuildingTakeOver = true;
		GM.StartMission_Shootout();
		Assert.Contains("take over", GM.POPM.PopText.text);
		GM.AcceptMission_Shootout();
		Assert.Same(Building, PM.CurrentBuilding);
		GM.FinishMission();
		Assert.Equal(45, GM.Money);
	}

	[Fact]
	public void BuyCar_PaysSavesAndPlacesTheCar_BesideTheOldOneOrAtTheBuilding(){
		Launch(1500);
		GameObject Old = GM.PlayerCar;
		Vector3 Spot = Old.transform.position;
		GM.BuyCar(2);
		// 1500 - 1000 shows that car 2 costs 500. OwnedCar is saved at once.
		Assert.Equal(1000, GM.Money);
		Assert.Equal(2, PlayerPrefs.GetInt("OwnedCar"));
		Assert.Same(GM.PlayerCarGO_2, GM.PlayerCar);
		Assert.True(GM.PlayerCarGO_2.activeSelf && !Old.activeSelf);
		Assert.Equal(Spot, GM.PlayerCarGO_2.transform.position);
		// The old car is moved out of play to X -10000, and the new car takes its spot.
		Assert.Equal(-10000, Old.transform.position.x);

		PM.CurrentBuilding = GM.BuildingArray[0].GetComponent<BuildingScript>();
		GM.BuyCar(3);
		Assert.Equal(0, GM.Money);
		// With a current building, the new car is placed 1.5 units above the building's car spawn.
		// Car 3 costs the last 1000.
		Vector3 Parked = PM.CurrentBuilding.BuildingCarSpawnPosition.transform.position + Vector3.up * 1.5f;
		Assert.True(Vector3.Distance(Parked, GM.PlayerCarGO_3.transform.position) < 0.001f);

		// With no money left, the car stays car 3 and a Yes pop-up explains why.
		GM.BuyCar(4);
		Assert.Same(GM.PlayerCarGO_3, GM.PlayerCar);
		Assert.True(GM.POPM.YesButton.activeSelf);
		Assert.StartsWith("You do not have enough money", GM.POPM.PopText.text);
	}

	[Fact]
	public void Level_UpAboveTwentyFiveTimesTheLevel_SkillsSpendAPointEach(){
		Launch(0);
		// At level 2 the bar is 2 × 25 = 50. A start of 20 stays at level 2 and a start of 21
		// levels up, after the same mission's reward.
		PM.Player_Level = 2;
		PM.Player_Experience = 20;
		GM.CurrentMissionType = 3;
		GM.FinishMission();
		Assert.Equal(2, PM.Player_Level);
		PM.Player_Experience = 21;
		GM.CurrentMissionType = 3;
		GM.FinishMission();
		Assert.Equal(3, PM.Player_Level);
		// On a level up, experience resets to 0, 2 skill points are given, and a notice shows
		// until the skills menu opens.
		Assert.Equal(0, PM.Player_Experience);
		Assert.Equal(2, PM.Player_SkillPoints);
		Assert.True(GM.LeveledUp.activeSelf);

		GM.ShowSkillsMenu();
		Assert.Equal("2", GM.SkillMenuSkillPointsLabel.text);
		Assert.False(GM.LeveledUp.activeSelf);
		GM.UpgradeHealth();
		GM.UpgradeStamina();
		GM.UpgradeAiming();
		// Each upgrade spends one point. Health is saved to PlayerPrefs straight away.
		Assert.Equal(new[]{ 2, 2, 1, 0 }, new[]{ PM.Player_Health, PM.Player_Stamina, PM.Player_Aiming, PM.Player_SkillPoints });
		Assert.Equal("2", GM.SkillMenuStaminaLabel.text);
		// Stamina 2 gives a move speed multiplier of 1.05.
		Assert.Equal(1.05f, GM.PlayerCharacter.GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier, 3);
		Assert.Equal(2, PlayerPrefs.GetInt("Player_Health"));
	}

	[Fact]
	public void Tutorial_CarsFromStepSix_EndsOnceTheHideoutIsCleared(){
		Launch();
		At(3.5f, 0);
		// Early in the tutorial, getting into the car does nothing.
		GM.EnterExitVehicle();
		Assert.False(PM.PlayingEnterExitCarAnimation);
		for(int i = 0; i < 7; i++){ GM.TUT.NextStep(); }
		// Seven NextStep calls reach step 6, where the Next button hides. Getting into the car
		// then moves the tutorial to step 7.
		Assert.Equal(6, GM.TUT.AtTutorialStep);
		Assert.False(GM.TUT.NextButton.activeSelf);
		GM.EnterExitVehicle();
		PlayerLoop.Run(6);
		Assert.Equal(7, GM.TUT.AtTutorialStep);
		// During the tutorial the shootout opens no pop-up. The weapons menu is opened and closed,
		// and Yes enters the building.
		GM.StartMission_Shootout();
		Assert.False(GM.POPM.PopOpen);
		GM.ShowWeaponMenu();
		GM.ShowWeaponMenu();
		GM.POPM.Yes();
		GM.FinishMission();
		PlayerLoop.Step();
		Assert.False(GM.Tutorial || GM.TUT.gameObject.activeSelf);
		// Clearing the hideout ends the tutorial after a Step and saves the money it paid.
		Assert.Equal(30, PlayerPrefs.GetInt("Money"));
	}

	[Fact]
	public void Reminder_AfterFiveMinutesWithoutAMission_RatingAfterSevenMissions(){
		Launch(0);
		// 299 steps stay short of five minutes without a mission, and two more steps pass it.
		PlayerLoop.Run(299);
		Assert.False(GM.POPM.PopOpen);
		PlayerLoop.Run(2);
		Assert.StartsWith("Try doing missions", GM.POPM.PopText.text);
		// With the count at 5, the next mission only says "Well done". The one after that is the
		// seventh, asks for a rating and resets the count to 0.
		PlayerPrefs.SetInt("AskForRating", 5);
		GM.CurrentMissionType = 3;
		GM.FinishMission();
		Assert.StartsWith("Well done", GM.POPM.PopText.text);
		GM.CurrentMissionType = 3;
		GM.FinishMission();
		Assert.Contains("rate this game", GM.POPM.PopText.text);
		Assert.Equal(0, PlayerPrefs.GetInt("AskForRating"));
	}

	[Fact]
	public void Hud_PooledLabelsAndImpactsAreUsedInTurn(){
		Launch(0);
		// Five labels go into a four-slot pool, so "+4" takes slot 0 again. Only it shows the
		// dollar icon, because the third argument is true only for i 4.
		for(int i = 0; i < 5; i++){ GM.SpawnPooledTextLabel(Vector3.zero, "+" + i, i == 4, false); }
		Assert.Equal(new[]{ "+4", "+1", "+2", "+3" }, GM.PooledLabelArray.Select(L => L.GetComponent<UILabel>().text));
		Assert.True(GM.PooledLabelArray[0].GetComponent<PooledLabelScript>().DollarsIcon.activeSelf);
		// Two steps later every label is hidden and its script is turned off.
		PlayerLoop.Run(2);
		Assert.All(GM.PooledLabelArray, L => Assert.False(L.activeSelf || L.GetComponent<PooledLabelScript>().enabled));

		for(int i = 0; i < 11; i++){ GM.SpawnPooledImpactEffect(new Vector3(i, 0, 0), Vector3.zero, 9); }
		Assert.All(GM.ImpactArray_9, P => Assert.True(P.GetComponent<ParticleSystem>().isPlaying));
		// Slot 0 holds X 10 and slot 1 holds X 1, which only a ten-slot pool gives: the eleventh
		// impact wraps back to slot 0.
		Assert.Equal(new float[]{ 10, 1 }, new[]{ GM.ImpactArray_9[0].transform.position.x, GM.ImpactArray_9[1].transform.position.x });
		for(int Type = 1; Type <= 8; Type++){
			GM.SpawnPooledImpactEffect(Vector3.zero, Vector3.up, Type);
			// The other pools are fetched by field name. A single spawn plays only slot 0.
			GameObject[] Impacts = (GameObject[])typeof(GameManager).GetField("ImpactArray_" + Type).GetValue(GM);
			Assert.True(Impacts[0].GetComponent<ParticleSystem>().isPlaying && !Impacts[1].GetComponent<ParticleSystem>().isPlaying);
		}
	}

	[Fact]
	public void Links_Ads_Analytics(){
		Launch(0);
		// Prints and money are gathered over the whole run and checked together below.
		string Printed = Output(() => {
			GM.StartMission_Package();
			GM.POPM.Yes();
			GM.MoreGames();
			GM.OpenFacebook();
			GM.OpenFacebook();
			GM.ShowAdvertisement();
		});
		Assert.Equal(2, Regex.Matches(Printed, "Ad: an interstitial").Count);
		Assert.Contains("Analytics: Missions / PackageDelivery / Start / 0", Printed);
		Assert.Contains("Open URL: market://search?q=pub:", Printed);
		Assert.Contains("Open URL: https://www.facebook.com/", Printed);
		Assert.Equal(50, GM.Money);
		PlayerPrefs.SetInt("DisableAds", 1);
		// DisableAds set to 1 stops any ad from printing.
		Assert.DoesNotContain("Ad:", Output(GM.ShowAdvertisement));
	}

	[Fact]
	public void PopUp_YesDoesItsAction(){
		Launch(0);
		// Each action number is run straight through Yes. 1 and 2 set the mission type, 3 opens
		// the weapons menu, 5 opens shop tab 2 and 20 opens a store page.
		Yes(1);
		Assert.Equal(1, GM.CurrentMissionType);
		Assert.False(GM.POPM.PopOpen);
		GM.QuitMission();
		Yes(2);
		Assert.Equal(2, GM.CurrentMissionType);
		GM.QuitMission();
		Yes(3);
		Assert.True(GM.WeaponsMenu.activeSelf);
		GM.ShowWeaponMenu();
		Yes(5);
		Assert.True(GM.ShopMenu.GetComponent<ShopScript>().Tab2.activeInHierarchy);
		GM.CloseShop();
		Assert.Contains("Open URL: market://details?id=com.example.game", Output(() => Yes(20)));

		// 7 enters a building with a mission, and 21 leaves it and ends the mission.
		Yes(7);
		Assert.True(GM.IsInsideBuilding && GM.HasMission);
		Yes(21);
		Assert.False(GM.IsInsideBuilding || GM.HasMission || PM.CurrentBuilding != null);
		Yes(7);
		BuildingScript Building = PM.CurrentBuilding;
		GM.FinishMission();
		// Leaving after a finished mission also hides the gangsters, brings back the minimap and
		// puts the player at the entrance.
		Yes(21);
		Assert.False(GM.IsInsideBuilding || Building.Gangsters.activeSelf || PM.CurrentBuilding != null);
		Assert.True(GM.MiniMap.activeSelf && GM.EnterExitTexture.gameObject.activeSelf);
		Assert.Equal(Building.Entrance.transform.position, GM.PlayerCharacter.transform.position);
	}

	// A car-steal mission quit before the car was entered.
	[Fact]
	public void QuitMission_BeforeTheWantedCarWasEntered_EndsTheMission(){
		Launch(0);
		GM.StartMission_StealCar();
		GM.POPM.Yes();
		// Quitting ends the mission and leaves the game unpaused.
		GM.QuitMission();
		Assert.False(GM.HasMission || GM.MissionInfoButton.activeSelf);
		Assert.False(GM.Paused || GM.PauseMenu.activeSelf);
	}

	// Escape once the shop has been opened and closed.
	[Fact]
	public void Escape_AfterTheShopWasClosed_ShowsThePauseMenu(){
		Launch(0);
		GM.PauseGame();
		GM.ShowShopMenuTab_1();
		GM.CloseShop();
		Escape();
		Assert.False(GM.ShopMenu.activeSelf);
		Assert.True(GM.Paused && GM.PauseMenu.activeSelf);
	}

	// The shootout's building is of the drawn class (1 high: type 1, 2 low: 3, 3 middle: 4).
	[Fact]
	public void Shootout_TakesABuildingOfTheDrawnClass(){
		Launch(0);
		// A fixed seed makes the twelve draws repeat on every run.
		UnityEngine.Random.InitState(7);
		for(int i = 0; i < 12; i++){
			string Printed = Output(GM.AcceptMission_Shootout);
			int Drawn = int.Parse(Regex.Match(Printed, @"Building Type: (\d)").Groups[1].Value);
			// The printed class indexes the table of building types; slot 0 is never drawn.
			Assert.Equal(new[]{ 0, 1, 3, 4 }[Drawn], PM.CurrentBuilding.BuildingType);
			// Ends each round before the next draw.
			GM.ShootOutFailed();
		}
	}
}
