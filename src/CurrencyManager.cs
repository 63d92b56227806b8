// The wallet of beans (soft) and gems (hard), kept in SaveData's progress model; callers save.
public class CurrencyManager : Singleton<CurrencyManager>
{
    public event System.Action<PurchaseCurrency, int> OnCurrencyChanged;

    public int GetCurrencyOwned(PurchaseCurrency currency)
    {
        return SaveData.Instance.ProgressModel.GetCurrency(currency);
    }

    public void AwardCurrency(PurchaseCurrency currency, int amount)
    {
        SetCurrencyOwned(currency, GetCurrencyOwned(currency) + amount);
    }

    public bool CanAfford(PurchaseCurrency currency, int amount)
    {
        return GetCurrencyOwned(currency) >= amount;
    }

    // A short wallet is left as it was.
    public bool SpendCurrency(PurchaseCurrency currency, int amount)
    {
        if (!CanAfford(currency, amount))
        {
            return false;
        }

        SetCurrencyOwned(currency, GetCurrencyOwned(currency) - amount);
        return true;
    }

    private void SetCurrencyOwned(PurchaseCurrency currency, int amount)
    {
        SaveData.Instance.ProgressModel.SetCurrency(currency, amount);

        if (OnCurrencyChanged != null)
        {
            OnCurrencyChanged(currency, amount);
        }
    }
}
