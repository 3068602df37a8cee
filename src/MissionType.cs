/// <summary>
/// Mission kinds numbered by position, so inserting a member shifts every later value.
/// </summary>
public enum MissionType
{
	Meters,
	MetersOneRace,
	MetersWithoutJumpOneRace,
	MetersWithoutChangingRailOneRace,
	MetersWithoutPickCoins,
	PickCoins,
	PickCoinsOneRace,
	PickRunners,
	PickRunnersOneRace,
	JumpBoxes,
	JumpBoxesOneRace,
	AvoidBoxes,
	AvoidBoxesOneRace,
	UsePowerUp
}
