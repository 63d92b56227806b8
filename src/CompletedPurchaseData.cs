/// <summary>
/// What a finished purchase sequence took from the wallet, reported to its success callback.
/// </summary>
public class CompletedPurchaseData
{
    public int BeansCharged { get; set; }
    public int GemsCharged { get; set; }
}
