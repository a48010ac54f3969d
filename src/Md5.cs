using System;
using System.Security.Cryptography;
using System.Text;

public class Md5 {
	/// <summary>
	/// The lowercase hex MD5 of the string's UTF-8 bytes, as the high-score server checks it.
	/// </summary>
	public static string Md5Sum (string text) {
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}
}
