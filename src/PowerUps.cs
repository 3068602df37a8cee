/// <summary>
/// Internal power-up kinds. None comes last, so the default zero value is Shield, not None.
/// </summary>
internal enum PowerUps
{
	Shield,
	Sprint,
	Magnet,
	Whistle,
	None
}
