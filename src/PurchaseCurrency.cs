// Beans are the soft currency, gems the hard currency.
public enum PurchaseCurrency
{
    SoftCurrency,
    HardCurrency
}
