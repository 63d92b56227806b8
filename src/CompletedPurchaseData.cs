// What a finished purchase sequence took from the wallet.
public class CompletedPurchaseData
{
    public int BeansCharged { get; set; }
    public int GemsCharged { get; set; }
}
