// Stand-in for Unity IAP's Obfuscator (UnityEngine.Purchasing.Security): decodes nothing and hands back the stored bytes as they are.
namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            return data == null ? null : (byte[])data.Clone();
        }
    }
}
