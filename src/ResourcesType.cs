/// <summary>
/// Resource kinds, numbered from Coins at zero to CelebritiesBoxes at seven.
/// </summary>
public enum ResourcesType
{
    Coins,
    Kulu,
    Magnet,
    Shield,
    Sprint,
    Whistle,
    SuperheroBoxes,
    CelebritiesBoxes
}
