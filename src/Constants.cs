/// <summary>
/// Shared compile-time values: controller button indices, the strings input names are built from,
/// asset paths for prefabs, materials and sounds, and tuning numbers for timing, health and speed.
/// </summary>
public class Constants
{
	/// <summary>
	/// Button indices run from 0 to 7, and ControllerInputSize is their count, so an array of that
	/// size has one slot per button.
	/// </summary>
	public const int ControllerInputA = 0;

	public const int ControllerInputB = 1;

	public const int ControllerInputX = 2;

	public const int ControllerInputY = 3;

	public const int ControllerInputLeftBumper = 4;

	public const int ControllerInputRightBumper = 5;

	public const int ControllerInputStart = 6;

	public const int ControllerInputBack = 7;

	public const int ControllerInputSize = 8;

	/// <summary>
	/// One suffix for each of the four players.
	/// </summary>
	public const string Player1Suffix = "_P1";

	public const string Player2Suffix = "_P2";

	public const string Player3Suffix = "_P3";

	public const string Player4Suffix = "_P4";

	public const string ButtonA = "A";

	public const string ButtonB = "B";

	public const string ButtonX = "X";

	public const string ButtonY = "Y";

	public const string RightBumper = "RB";

	public const string LeftBumper = "LB";

	public const string Start = "Start";

	public const string Back = "Back";

	public const string LeftJoystick = "LeftJoystick";

	public const string RightJoystick = "RightJoystick";

	/// <summary>
	/// XAxis and YAxis hold the same strings as ButtonX and ButtonY, so only the constant's name
	/// tells an axis from a button.
	/// </summary>
	public const string XAxis = "X";

	public const string YAxis = "Y";

	public const string DPad = "D";

	public const string LeftTrigger = "LeftTrigger";

	public const string RightTrigger = "RightTrigger";

	/// <summary>
	/// Folder-style asset paths with no file extensions.
	/// </summary>
	public const string DynamicWallPath = "Prefabs/DynamicWalls/DynamicWall";

	public const string PlayerMatPath = "Materials/Players";

	public const string TopTrainProjMatPath = "Materials/UpperBulletMat";

	public const string BotTrainProjMatPath = "Materials/LowerBulletMat";

	public const string WeaponsPath = "Prefabs/TrainUpgrades/Weapons";

	public const string DefensePath = "Prefabs/TrainUpgrades/Defense";

	public const string RepairsPath = "Prefabs/TrainUpgrades/Repairs";

	public const string ConductorPath = "Prefabs/TrainUpgrades/Conductor";

	public const float BuildSoundInterval = 0.4f;

	public const string AudioRepairsPath = "Sounds/_Repair";

	public const string AudioWoodHitPath = "Sounds/_WoodHit";

	public const string AudioShieldHitPath = "Sounds/_ShieldHit";

	public const string AudioBounceHitPath = "Sounds/_ShieldBounce";

	public const string AudioVitalHitPath = "Sounds/_VitalHit";

	public const string terminalPath = "Prefabs/Terminals/Terminal";

	public const string playerPath = "Prefabs/Players/Person";

	public const string trainCarPath = "Prefabs/Train/TrainCar";

	public const string particlePath = "Prefabs/ParticleSystems";

	/// <summary>
	/// A preview is drawn at half alpha and a built upgrade fully opaque.
	/// </summary>
	public const float TrainUpgradePreviewAlpha = 0.5f;

	public const float TrainUpgradeBuiltAlpha = 1f;

	public const float TerminalUpgradeCycleDuration = 0.3f;

	public const float ControllableWeaponInputThreshold = 0.9f;

	public const float ControllableWeaponDamageFlashDuration = 0.1f;

	public const float ControllableWeaponDefaultHealth = 50f;

	public const float WallUpgradeDamageFlashDuration = 0.1f;

	public const float WallUpgradeDefaultHealth = 100f;

	/// <summary>
	/// The only negative health value here, below every positive health.
	/// </summary>
	public const float WallUpgradeInactiveHealth = -20f;

	/// <summary>
	/// The amount of health restored in each repair step.
	/// </summary>
	public const float WallUpgradeRepairDelta = 1.5f;

	public const float trainCarHealth = 100f;

	public const float TrainVitalMachineryDamageFlashDuration = 0.1f;

	public const float trainSeparation = 7f;

	public const float trainConductorSpeed = 0.075f;

	public const float BackgroundScrollSpeed = 0.8f;

	public const float DynamicWallOnDuration = 1.5f;

	/// <summary>
	/// With 1.5 on and 15 off, the wall is on for 1.5 of each 16.5 cycle.
	/// </summary>
	public const float DynamicWallOffDuration = 15f;

	public const float BulletFlashDuration = 0.1f;
}
