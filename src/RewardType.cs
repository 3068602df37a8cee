/// <summary>
/// Reward kinds. The default zero value is coins.
/// </summary>
public enum RewardType
{
    coins,
    kulumutxu,
    classic,
    superhero,
    celebrity
}
