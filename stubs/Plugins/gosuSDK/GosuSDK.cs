// Stand-in for the sign-in/payment SDK (com.gosu.gosuSDK): its members with the types the scripts use.
// The service is not rebuilt; payment answers unpaid.
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace com.gosu.gosuSDK
{
	[Serializable]
	public class PROFILE
	{
		public string UserName;
		public string UserID;
		public int EnablePayment;
		public int EnablePayment_iOS;
		public int Status;
		public int SmsStatus;
	}

	public class CODE_ERROS
	{
		public int code;
		public string message;
		public int Balance;
	}

	public class SDKConfig
	{
		public string client_id;
		public string service_id;
		public string servicekey;
		public string providerid;
	}

	public static class GosuSdkHellper
	{
		/// <summary>The hex MD5 of the text's UTF-8 bytes.</summary>
		public static string GetMd5Hash(string input)
		{
			using (MD5 md5 = MD5.Create())
			{
				StringBuilder sb = new StringBuilder();
				foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input))) sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}
	}

	public static class GosuSDK
	{
		public static SDKConfig _config = new SDKConfig();
		public static string accecstoken;

		public static void Init(MonoBehaviour host, string settings)
		{
			_config = new SDKConfig();
			foreach (string line in settings.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq <= 0) continue;
				string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
				if (key == "client_id") _config.client_id = value;
				else if (key == "service_id") _config.service_id = value;
				else if (key == "servicekey") _config.servicekey = value;
				else if (key == "providerid") _config.providerid = value;
			}
		}

		public static void login(string username, string password, Action<bool, PROFILE> result) { result(false, null); }
		public static void regAcount(string username, string password, Action<bool, PROFILE> result) { result(false, null); }
		public static void reg_fast_account(Action<bool, PROFILE> result) { result(false, null); }
		public static IEnumerator requestProfile(string token, Action<bool, PROFILE> result) { result(false, null); yield break; }
		public static IEnumerator requestTokenID(string code, Action<bool, PROFILE> result) { result(false, null); yield break; }
		public static string oauFacebook() { return string.Empty; }
		public static string oauGoogle() { return string.Empty; }
		public static string oauthDuo() { return string.Empty; }
		public static void lienkettaikhoan(string username, string newName, string password, Action<bool> result) { result(false); }
		public static void reg_codeactive(string username, string phone, Action<bool> result) { result(false); }
		public static void VerifyOTP(string code, string username, string phone, Action<bool> result) { result(false); }
		public static void send_provide_id() { }
		public static IEnumerator requesGosu(string username, Action<CODE_ERROS> result) { result(new CODE_ERROS { code = -1, Balance = -1 }); yield break; }
		public static IEnumerator getAllCard() { yield break; }
		public static IEnumerator WalletRechargeForMobile(string username, int type, string serial, string number, Action<CODE_ERROS> result) { result(new CODE_ERROS { code = -1 }); yield break; }
		public static string getStringATM(string username, int amount) { return string.Empty; }
		public static IEnumerator QueryOrder(string orderId, Action<CODE_ERROS> result) { result(new CODE_ERROS { code = -1 }); yield break; }
	}
}
