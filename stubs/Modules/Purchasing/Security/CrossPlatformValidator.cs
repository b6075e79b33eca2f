// Stand-in for Unity IAP's CrossPlatformValidator (UnityEngine.Purchasing.Security): a validator that never accepts a receipt.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        // Every receipt is refused: the stand-in holds no store keys, so it can confirm nothing.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("The stand-in receipt validator accepts no receipt.");
        }
    }
}
