/// <summary>
/// Names the two kinds of player reward, soft currency and hard currency.
/// </summary>
public enum PlayerRewardType
{
    SoftCurrency,
    HardCurrency
}
