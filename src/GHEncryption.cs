using UnityEngine;
using System;
using System.Text;

/// <summary>
/// The reversible string encoding of the save file: the UTF-8 bytes are XORed with a fixed key
/// and written as Base64, so SimpleDecrypt(SimpleEncrypt(x)) gives x back for any string.
/// </summary>
public class GHEncryption
{
	private static readonly byte[] KEY = Encoding.UTF8.GetBytes("GH:BeatTheBoss;Joe&Jr");

	/// <summary>
	/// A null string is encoded as the empty one.
	/// </summary>
	public static string SimpleEncrypt(string iText)
	{
		if (string.IsNullOrEmpty(iText))
		{
			return string.Empty;
		}

		byte[] bytes = Encoding.UTF8.GetBytes(iText);
		XorWithKey(bytes);
		return Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Text that SimpleEncrypt did not write (not Base64) decodes to the empty string.
	/// </summary>
	public static string SimpleDecrypt(string iText)
	{
		if (string.IsNullOrEmpty(iText))
		{
			return string.Empty;
		}

		byte[] bytes;
		try
		{
			bytes = Convert.FromBase64String(iText);
		}
		catch (FormatException)
		{
			Debug.LogWarning("GHEncryption: the text is not an encrypted string");
			return string.Empty;
		}

		XorWithKey(bytes);
		return Encoding.UTF8.GetString(bytes);
	}

	private static void XorWithKey(byte[] ioBytes)
	{
		for (int i = 0; i < ioBytes.Length; i++)
		{
			ioBytes[i] = (byte)(ioBytes[i] ^ KEY[i % KEY.Length]);
		}
	}
}
