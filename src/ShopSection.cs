/// <summary>
/// Shop sections numbered from Coins at zero to Shirts at four.
/// </summary>
public enum ShopSection
{
	Coins,
	Kulu,
	Booster,
	Boxes,
	Shirts
}
