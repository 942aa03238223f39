using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CloudSave_Utils
{
	// Key and IV shared with the cloud-save server
	private const string aesKey = "WarplanesCloudSaveKey0123456789!";
	private const string aesIV = "CloudSaveInitVec";
	private const string randomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	public static string GenRandomString(int length)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < length; i++)
			sb.Append(randomChars[UnityEngine.Random.Range(0, randomChars.Length)]);
		return sb.ToString();
	}

	public static string AES_encrypt(string text)
	{
		return AES_encrypt(text, false);
	}

	// hashFirst: the server gets only the SHA-256 of the text (passwords)
	public static string AES_encrypt(string text, bool hashFirst)
	{
		if (text == null)
			text = "";
		if (hashFirst)
		{
			using (SHA256 sha = SHA256.Create())
				text = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
		}
		using (Aes aes = Aes.Create())
		{
			aes.Key = Encoding.UTF8.GetBytes(aesKey);
			aes.IV = Encoding.UTF8.GetBytes(aesIV);
			byte[] plain = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	// Platforms that allow only secure connections get https
	public static string GetUrlWithSecureProtocol(string url)
	{
		if ((Platform.iOS || Platform.macOsStandalone || Platform.webGL) && url.StartsWith("http://"))
			return "https://" + url.Substring("http://".Length);
		return url;
	}

	// A WebGL page may only load from its own origin: its requests go through the page's proxy path
	public static string GetWebGLUrlProxy(string url)
	{
		if (Platform.webGL)
			return "proxy?url=" + Uri.EscapeDataString(url);
		return url;
	}

	public static bool GetValueInsideTag(string text, string tag, out string value)
	{
		value = "";
		if (text == null)
			return false;
		int start = text.IndexOf("<" + tag + ">");
		if (start < 0)
			return false;
		start += tag.Length + 2;
		int end = text.IndexOf("</" + tag + ">", start);
		value = end < 0 ? text.Substring(start) : text.Substring(start, end - start);
		return true;
	}
}
