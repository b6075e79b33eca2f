// Stand-in for Unity IAP's IAPSecurityException (UnityEngine.Purchasing.Security): a receipt failed validation.
namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : System.Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
