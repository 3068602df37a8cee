/// <summary>
/// Two screens. A default Screens value is Shop.
/// </summary>
public enum Screens
{
	Shop,
	Character
}
