/*
 * Holds a byte array decoded from Base64, an index array and an integer. Data hands all three to a
 * helper in one call and returns that helper's result.
 */
using System;
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        private static byte[] data = System.Convert.FromBase64String("hjS3lIa7sL+cMP4wQbu3t7eztrW2++lTiGxy63JUJDbp5d5CqnqnbWDPYHDNqYBJwHzb79lI0/RZTpuPiBuHOCeV/ADF+KaBO9unw1ZYu8HlQMrHUdPHXJ6zRNanqmtEz3k9ImJyed55v9eahtFElDQYc/FqewwQ8kvoF0GwsSZthTbTd4PleH+GwRWgRzu82TzWyDKzT+BKvMaCkxwx5TS3ubaGNLe8tDS3t7YrlI2Gah49DIMJ4jqnplMpV4FJOt/x7/jvMEinz8WY1/2ED5jVP9S5AfjsEzRcsbN1vcT+iEFjtylBcsqrR9COQnuw0fXwAfvGPfsAuBjT9kDxENr4xzQBc9Hpaf0nXfSG1/U0zkGun44jImU9sPpwQlGQG7S1t7a3");
        private static int[] order = new int[] { 0,10,5,6,8,8,11,11,10,9,10,11,12,13,14 };
        private static int key = 182;

        /// <summary>
        /// A readonly field set to true, checked first by Data.
        /// </summary>
        public static readonly bool IsPopulated = true;

        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
