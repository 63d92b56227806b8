/*
 * Popup data carrying the shop pack and analytics source label.
 */
using ZalviZo;

public class ShopPopupData : UIPopupData
{
    public ShopItemPack m_shopItem;
    public string m_analyticsSource;
}
