// Stand-in for the sign-in/payment SDK (com.gosu.gosuSDK): its members with the types the scripts use.
// The service is not rebuilt: a plain in-memory one answers from its own accounts, tokens and orders.
using System;
using System.Collections;
using System.Collections.Generic;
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

	/// <summary>
	/// The SDK's calls, answered by a plain in-memory service: accounts, tokens, one-time codes, balances, cards and
	/// orders. Payment answers unpaid unless a test's own call (Credit, AcceptCard, PayOrder) says otherwise.
	/// </summary>
	public static class GosuSDK
	{
		const string Service = "https://id.payportal.example/";
		public static SDKConfig _config = new SDKConfig();
		public static string accecstoken;

		/// <summary>The service's accounts by user name (stand-in only).</summary>
		public static readonly Dictionary<string, PROFILE> Accounts = new Dictionary<string, PROFILE>();
		/// <summary>The last one-time code sent to a phone, as the user reads it (stand-in only).</summary>
		public static string LastCodeSent;

		static readonly Dictionary<string, string> s_passwords = new Dictionary<string, string>();
		static readonly Dictionary<string, string> s_tokens = new Dictionary<string, string>();
		static readonly Dictionary<string, string> s_codes = new Dictionary<string, string>();
		static readonly Dictionary<string, string> s_otp = new Dictionary<string, string>();
		static readonly Dictionary<string, int> s_balances = new Dictionary<string, int>();
		static readonly Dictionary<string, int> s_cards = new Dictionary<string, int>();
		static readonly Dictionary<string, bool> s_orders = new Dictionary<string, bool>();
		static readonly System.Random s_random = new System.Random();
		static int s_nextId = 100000;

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
			EngineHost.WebHandlers[Service] = Answer;
		}

		/// <summary>Credits a user's balance (stand-in only).</summary>
		public static void Credit(string username, int amount) { s_balances[username] = Balance(username) + amount; }
		/// <summary>Makes a card valid for its value (stand-in only).</summary>
		public static void AcceptCard(string serial, string number, int value) { s_cards[serial + "/" + number] = value; }
		/// <summary>Marks an order paid (stand-in only).</summary>
		public static void PayOrder(string orderId) { s_orders[orderId] = true; }

		static int Balance(string username) { int b; return s_balances.TryGetValue(username, out b) ? b : 0; }

		static PROFILE Create(string username, string password, int status)
		{
			var profile = new PROFILE { UserName = username, UserID = (++s_nextId).ToString(), EnablePayment = 1, Status = status };
			Accounts[username] = profile;
			s_passwords[username] = password;
			return profile;
		}

		static string NewToken(string username)
		{
			string token = Guid.NewGuid().ToString("N");
			s_tokens[token] = username;
			return token;
		}

		/// <summary>The account's profile as the service answers it.</summary>
		static PROFILE Profile(string username)
		{
			PROFILE p = Accounts[username];
			return new PROFILE { UserName = p.UserName, UserID = p.UserID, EnablePayment = p.EnablePayment, EnablePayment_iOS = p.EnablePayment_iOS, Status = p.Status, SmsStatus = p.SmsStatus };
		}

		static PROFILE SignIn(string username)
		{
			accecstoken = NewToken(username);
			return Profile(username);
		}

		public static void login(string username, string password, Action<bool, PROFILE> result)
		{
			string known;
			if (s_passwords.TryGetValue(username, out known) && known == password) result(true, SignIn(username));
			else result(false, null);
		}

		public static void regAcount(string username, string password, Action<bool, PROFILE> result)
		{
			if (Accounts.ContainsKey(username)) { result(false, null); return; }
			Create(username, password, 0);
			result(true, SignIn(username));
		}

		public static void reg_fast_account(Action<bool, PROFILE> result)
		{
			PROFILE guest = Create("guest" + (s_nextId + 1), Guid.NewGuid().ToString("N"), -9);
			result(true, SignIn(guest.UserName));
		}

		public static IEnumerator requestProfile(string token, Action<bool, PROFILE> result)
		{
			string username;
			if (token != null && s_tokens.TryGetValue(token, out username)) result(true, Profile(username));
			else result(false, null);
			yield break;
		}

		public static IEnumerator requestTokenID(string code, Action<bool, PROFILE> result)
		{
			string provider;
			if (code != null && s_codes.TryGetValue(code, out provider))
			{
				s_codes.Remove(code);
				string username = provider + ".user";
				if (!Accounts.ContainsKey(username)) Create(username, Guid.NewGuid().ToString("N"), 0);
				result(true, SignIn(username));
			}
			else result(false, null);
			yield break;
		}

		/// <summary>The provider approves at once: the address is its redirect carrying a code for that provider.</summary>
		static string OAuth(string provider)
		{
			string code = Guid.NewGuid().ToString("N");
			s_codes[code] = provider;
			return "http://gosusdk.app/?code=" + code;
		}

		public static string oauFacebook() { return OAuth("facebook"); }
		public static string oauGoogle() { return OAuth("google"); }
		public static string oauthDuo() { return OAuth("duo"); }

		/// <summary>Renames a guest account to a name and password of the user's.</summary>
		public static void lienkettaikhoan(string username, string newName, string password, Action<bool> result)
		{
			PROFILE p;
			if (string.IsNullOrEmpty(newName) || Accounts.ContainsKey(newName) || !Accounts.TryGetValue(username, out p)) { result(false); return; }
			Accounts.Remove(username);
			s_passwords.Remove(username);
			p.UserName = newName;
			p.Status = 0;
			Accounts[newName] = p;
			s_passwords[newName] = password;
			foreach (string token in new List<string>(s_tokens.Keys))
				if (s_tokens[token] == username) s_tokens[token] = newName;
			result(true);
		}

		/// <summary>Sends a one-time code to the phone.</summary>
		public static void reg_codeactive(string username, string phone, Action<bool> result)
		{
			if (string.IsNullOrEmpty(phone) || username == null || !Accounts.ContainsKey(username)) { result(false); return; }
			LastCodeSent = s_random.Next(100000, 1000000).ToString();
			s_otp[username + "/" + phone] = LastCodeSent;
			result(true);
		}

		/// <summary>Binds the phone when the code is the one sent to it.</summary>
		public static void VerifyOTP(string code, string username, string phone, Action<bool> result)
		{
			string sent;
			if (!s_otp.TryGetValue(username + "/" + phone, out sent) || sent != code) { result(false); return; }
			s_otp.Remove(username + "/" + phone);
			Accounts[username].SmsStatus = 1;
			Accounts[username].Status = 0;
			result(true);
		}

		public static void send_provide_id()
		{
			Debug.Log("provider id sent: " + _config.providerid);
		}

		public static IEnumerator requesGosu(string username, Action<CODE_ERROS> result)
		{
			bool known = username != null && Accounts.ContainsKey(username);
			result(new CODE_ERROS { code = known ? 0 : -1, Balance = known ? Balance(username) : -1 });
			yield break;
		}

		public static IEnumerator getAllCard()
		{
			yield break;
		}

		public static IEnumerator WalletRechargeForMobile(string username, int type, string serial, string number, Action<CODE_ERROS> result)
		{
			int value;
			if (s_cards.TryGetValue(serial + "/" + number, out value))
			{
				s_cards.Remove(serial + "/" + number);
				Credit(username, value);
				result(new CODE_ERROS { code = 0, message = "OK", Balance = Balance(username) });
			}
			else result(new CODE_ERROS { code = -1, message = "Thẻ không hợp lệ hoặc đã được sử dụng" });
			yield break;
		}

		public static string getStringATM(string username, int amount)
		{
			return Service + "Paygate/ATM?username=" + Uri.EscapeDataString(username) + "&amount=" + amount;
		}

		public static IEnumerator QueryOrder(string orderId, Action<CODE_ERROS> result)
		{
			bool paid;
			if (orderId != null && s_orders.TryGetValue(orderId, out paid) && paid) result(new CODE_ERROS { code = 1, message = "Thanh toán thành công" });
			else result(new CODE_ERROS { code = -1, message = "Đơn hàng chưa được thanh toán" });
			yield break;
		}

		/// <summary>The service's addresses that the scripts post to, answered through the WWW stand-in.</summary>
		static string Answer(string url, Dictionary<string, string> form)
		{
			string path = url.Substring(Service.Length).ToLowerInvariant();
			string value;
			if (path == "auth/freshtoken")
			{
				string username;
				if (!form.TryGetValue("access_token", out value) || !s_tokens.TryGetValue(value, out username)) return null;
				return "{\"access_token\": \"" + NewToken(username) + "\"}";
			}
			if (path == "paygate/init")
			{
				string Field(string key) { string v; return form.TryGetValue(key, out v) ? v : string.Empty; }
				string signature = GosuSdkHellper.GetMd5Hash(Field("client_id") + Field("service_id") + Field("order_id") + Field("amount") + Field("payment_method") + Field("redirect_url") + _config.servicekey);
				if (Field("client_id") != _config.client_id || signature != Field("signature")) return "{\"Code\": -1, \"Data\": \"\"}";
				string token = Guid.NewGuid().ToString("N");
				if (!s_orders.ContainsKey(Field("order_id"))) s_orders[Field("order_id")] = false;
				return "{\"Code\": 1, \"Data\": \"" + Service + "Paygate/CheckoutMobile?token=" + token + "\"}";
			}
			return null;
		}
	}
}
