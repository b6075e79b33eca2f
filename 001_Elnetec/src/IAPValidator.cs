/*
 * Records a purchase in PlayerPrefs as Base64 text derived from the key, the purchase name and
 * SystemInfo.deviceUniqueIdentifier, together with the random 16-byte IV used to produce it.
 * CheckPurchase computes the text again with the saved IV and accepts the purchase only on an
 * exact string match. A record copied to a device with a different identifier starts from a
 * different clear text.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Elnetec
{
	public class IAPValidator
	{
		static string ClearText(string purchase)
		{
			// For example, purchase "FullVersion" gives the key, then "-FullVersion-", then the
			// device identifier.
			return String.Format("{0}-{1}-{2}", key, purchase, SystemInfo.deviceUniqueIdentifier);
		}

		static string TextKeyForPurchase(string purchase)
		{
			return "Purchase-" + purchase + "-text";
		}

		static string IVKeyForPurchase(string purchase)
		{
			return "Purchase-" + purchase + "-iv";
		}

		public static void ForgetPurchase(string purchase)
		{ 
			string textKey = TextKeyForPurchase(purchase);
			string ivKey = IVKeyForPurchase(purchase);

			PlayerPrefs.DeleteKey(textKey);
			PlayerPrefs.DeleteKey(ivKey);
		}

		public static void StorePurchase(string purchase)
		{
			string textKey = TextKeyForPurchase(purchase);
			string ivKey = IVKeyForPurchase(purchase);
			RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider();
			byte[] iv = new byte[16];
			// A new random IV is drawn on every store, so storing the same purchase again changes
			// both saved strings.
			rnd.GetBytes(iv);

			string clearText = ClearText(purchase);

			byte[] cipherText = Extensions.Encrypt(Extensions.EncodeUTF8(clearText), Extensions.EncodeUTF8(key), iv);
			
			PlayerPrefs.SetString(textKey, cipherText.EncodeBase64());
			PlayerPrefs.SetString(ivKey, iv.EncodeBase64());

		}

		public static bool CheckPurchase(string purchase)
		{
			string textKey = TextKeyForPurchase(purchase);
			string ivKey = IVKeyForPurchase(purchase);

			// If either key is missing, the check returns false without trying to decode anything.
			if (!PlayerPrefs.HasKey(textKey) || !PlayerPrefs.HasKey(ivKey))
			{
				return false;
			}

			try
			{
				byte[] iv = Convert.FromBase64String(PlayerPrefs.GetString(ivKey));

				string clearText = ClearText(purchase);

				byte[] cipherText = Extensions.Encrypt(Extensions.EncodeUTF8(clearText), Extensions.EncodeUTF8(key), iv);

				return cipherText.EncodeBase64() == PlayerPrefs.GetString(textKey);
			}
			catch (Exception)
			{
				// Malformed Base64 or any other exception makes the purchase count as not made.
				return false;
			}
		}

		/// <summary>
		/// Read by ClearText and, after UTF-8 encoding, passed to Extensions.Encrypt by both
		/// StorePurchase and CheckPurchase, so both must see the same value.
		/// </summary>
		const string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
	}
}
