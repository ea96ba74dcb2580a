// Stand-in for Unity's UnityEngine.Purchasing: the game only names the namespace, so it holds one of its enums.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete = 0,
        Pending = 1
    }
}
