/*
 * Sits in Unity IAP's UnityEngine.Purchasing.Security namespace and holds a byte array stored as
 * Base64 text, together with an order table and a key. Data builds its result from these three
 * static values through a static helper each time it is called.
 */
namespace UnityEngine.Purchasing.Security
{
    public class AppleTangle
    {
        /// <summary>
        /// Convert turns the Base64 text into bytes once, when the static fields are initialised,
        /// and Data works from these bytes.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("PqSipDq4HGYW04i6Ya8N9ZCxM/kPYYfWZmxeKX8RPicidDwCJTkRNykKJyAkJCYjIDc/SVVVUVIbDg5WHAdGAasSS9Yso+7/yoIO2HJLekURoyWaEaMigoEiIyAjIyAjESwnKHiGJChdNmF3MD9V8paqAhpmgvRO6DhT1Hwv9F5+utMEIpt0rmx8LNAuvBzSCmgJO+nf75SYL/h/PffqHEauKZUB1uqNDQFOUZceIBGtlmLuc0RNSEBPQkQBTk8BVUlIUgFCRFOf1VK6z/NFLupYbhX5gx/YWd5K6aMgIScoC6dpp9ZCRSQgEaDTEQsnJCEioyAuIRGjICsjoyAgIcWwiChVSU5TSFVYEDcRNScidCUiMixgUQFAT0UBQkRTVUhHSEJAVUhOTwFRQ01EAVJVQE9FQFNFAVVEU0xSAUAlJzIjdHIQMhEwJyJ0JSsyK2BRURQTEBUREhd7NiwSFBETERgTEBURtL9bLYVmqnr1NxYS6uUubO81SPA+sPo/ZnHKJMx/WKUMyheDdm10zScidDwvJTclNQrxSGa1Vyjf1UqsUU1EAWJEU1VIR0hCQFVITk8BYFQFw8rwllH+LmTABuvQTFnMxpQ2Nil/EaMgMCcidDwBJaMgKRGjICURVUhHSEJAVUQBQ1gBQE9YAVFAU1VNRAFoT0IPEAcRBScidCUqMjxgUScRLicidDwyICDeJSQRIiAg3hE8ETAnInQlKzIrYFFRTUQBaE9CDxBFFAI0ajR4PJK11te9v+5xm+B5cRe4bQxZlsytuv3SVrrTV/NWEW7gU0BCVUhCRAFSVUBVRExET1VSDxFIR0hCQFVITk8BYFRVSU5TSFVYEGRfPm1KcbdgqOVVQyoxomCmEqugT0UBQk5PRUhVSE5PUgFORwFUUkRo+Ve+EjVEgFa16AwjIiAhIIKjIBIXexFDECoRKCcidCUnMiN0chAyJs1cGKKqcgHyGeWQnrtuK0reCt1RTUQBc05OVQFiYBE/NiwRFxEVE5QbjNUuLyGzKpAANw9V9B0s+kM3WxGjIFcRLycidDwuICDeJSUiIyBeYIm52PDrR70FSjDxgprFOgviPqo4qP/Yak3UJooDESPJOR/ZcSjyDQFCRFNVSEdIQkBVRAFRTk1IQlg3ETUnInQlIjIsYFFRTUQBc05OVYn9XwMU6wT0+C73SvWDBQIw1oCNVlYPQFFRTUQPQk5MDkBRUU1EQkAsJygLp2mn1iwgICQkISKjICAhfa5SoEHnOnooDrOT2WVp0UEZvzTUC6dpp9YsICAkJCERQxAqESgnInSQEXnNeyUTrUmSrjz/RFLeRn9EnQFiYBGjIAMRLCcoC6dpp9YsICAgljqcsmMFMwvmLjyXbL1/QulqoTaKglCzZnJ04I4OYJLZ2sJR7MeCbQ4RoOInKQonICQkJiMjEaCXO6CS4UISVtYbJg13yvsuAC/7m1I4bpT4F17gpnT4hriYE2Pa+fRQv1+AcwcRBScidCUqMjxgUVFNRAFiRFNVWAFAUlJUTERSAUBCQkRRVUBPQkQBTkcBVUlEAVVJRE8BQFFRTUhCQKE1CvFIZrVXKN/VSqwPYYfWZmxecYur9PvF3fEoJhaRVFQA");
        /// <summary>
        /// order and key are passed unchanged to the helper together with data. Nothing else in the
        /// class reads them.
        /// </summary>
        private static int[] order = new int[] { 49, 31, 35, 56, 49, 52, 19, 22, 21, 38, 50, 34, 14, 52, 45, 42, 35, 22, 18, 42, 30, 49, 53, 33, 39, 56, 29, 38, 30, 48, 46, 34, 56, 43, 38, 49, 51, 42, 43, 46, 53, 49, 44, 45, 54, 51, 47, 55, 51, 51, 52, 59, 55, 54, 57, 58, 58, 57, 59, 59, 60 };
        private static int key = 33;

        /// <summary>
        /// IsPopulated is true, so Data always passes its null branch and calls the helper.
        /// </summary>
        public static readonly bool IsPopulated = true;

        /// <summary>
        /// Each call runs the helper again on the same static inputs.
        /// </summary>
        public static byte[] Data()
        {
            if (!IsPopulated)
            {
                return null;
            }
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
