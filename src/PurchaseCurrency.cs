/// <summary>
/// The two currencies of the wallet: beans are the soft currency, gems the hard currency.
/// </summary>
public enum PurchaseCurrency
{
    SoftCurrency,
    HardCurrency
}
