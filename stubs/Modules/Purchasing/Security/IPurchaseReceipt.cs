// Stand-in for Unity IAP's IPurchaseReceipt (UnityEngine.Purchasing.Security): one validated purchase.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }
}
