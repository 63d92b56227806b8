/// <summary>
/// What a PlayerReward grants. Hard currency shows as gems; every other type shows as beans.
/// </summary>
public enum PlayerRewardType
{
    SoftCurrency,
    HardCurrency
}
