// Stand-in for the UnityEngine.Purchasing namespace (Unity IAP). src/ only imports it, so it holds
// one empty class; the app-store stand-in comes with the cart issue.
namespace UnityEngine.Purchasing
{
    public static class StandardPurchasingModule
    {
    }
}
