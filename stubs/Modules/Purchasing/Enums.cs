// Stand-in for the Unity IAP enums (UnityEngine.Purchasing).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Lacks Unity's Consumable and Subscription members.
    /// </summary>
    public enum ProductType
    {
        NonConsumable = 1
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0
    }

    public enum PurchaseFailureReason
    {
        ExistingPurchasePending = 1,
        PaymentDeclined = 5
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable = 1
    }
}
