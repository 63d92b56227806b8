// The wallet of beans (soft) and gems (hard), kept in SaveData's progress model; callers save.
public class CurrencyManager : Singleton<CurrencyManager>
{
    public int GetCurrencyOwned(PurchaseCurrency currency)
    {
        return SaveData.Instance.ProgressModel.GetCurrency(currency);
    }

    public void AwardCurrency(PurchaseCurrency currency, int amount)
    {
        SaveData.Instance.ProgressModel.SetCurrency(currency, GetCurrencyOwned(currency) + amount);
    }

    public bool SpendCurrency(PurchaseCurrency currency, int amount)
    {
        int owned = GetCurrencyOwned(currency);
        if (owned < amount)
        {
            return false;
        }

        SaveData.Instance.ProgressModel.SetCurrency(currency, owned - amount);
        return true;
    }
}
