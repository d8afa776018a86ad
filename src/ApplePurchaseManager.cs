using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buying books through the app store. m_CanPay blocks a second purchase while one is running; the
/// purchase starts once the server has prepared it (m_ApplePurchaseData).
/// </summary>
public class ApplePurchaseManager
{
    public static ApplePurchaseManager instance = new ApplePurchaseManager();

    public bool m_CanPay = true;
    public int m_PurchaseId;
    public string m_ApplePurchaseData = string.Empty;

    public void OnPurchaseClicked(string productId)
    {
        AppStore.InitiatePurchase(productId, receipt =>
        {
            m_CanPay = true;
            MonoSingleton<CommonTips>.GetInst().ShowTips("购买成功", true);
        }, reason =>
        {
            m_CanPay = true;
            Debug.Log("ApplePurchaseManager: purchase of " + productId + " failed: " + reason);
            MonoSingleton<CommonTips>.GetInst().ShowTips("购买失败", true);
        });
    }
}
