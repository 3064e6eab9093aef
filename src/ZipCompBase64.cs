using System;
using System.IO;
using System.Text;
using Ionic.Zlib;

/// <summary>
/// The encoding of the protocol payloads and the save records: zlib-compressed, then Base64. The
/// flag asks for the strongest zlib level (the save records are long); the reverse reads either.
/// </summary>
public static class ZipCompBase64
{
	public static string GetBase64FromString(string text, bool bestCompression)
	{
		return GetBase64FromBytes(Encoding.UTF8.GetBytes(text), bestCompression);
	}

	public static string GetBase64FromBytes(byte[] bytes, bool bestCompression)
	{
		MemoryStream ms = new MemoryStream();
		using (ZlibStream zs = new ZlibStream(ms, CompressionMode.Compress, bestCompression ? CompressionLevel.BestCompression : CompressionLevel.Default, true))
		{
			zs.Write(bytes, 0, bytes.Length);
		}
		return Convert.ToBase64String(ms.ToArray());
	}

	public static byte[] GetStringFromBase64ToBytes(string base64)
	{
		return ZlibStream.UncompressBuffer(Convert.FromBase64String(base64));
	}
}
