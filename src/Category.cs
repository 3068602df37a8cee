/// <summary>
/// Game categories. The default zero value is classic.
/// </summary>
public enum Category
{
    classic,
    superhero,
    celebrities
}
