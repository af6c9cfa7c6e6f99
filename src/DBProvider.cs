/*
 * DBProvider gives each of its instances one Encrypter, which turns a password into Base64 text
 * with Rijndael under a fixed key and IV, and back again.
 */
namespace Gardelia.DataAccess
{
	using System;
	using System.Security.Cryptography;
	using System.Text;

	/// <summary>
	/// 数据访问的公共服务
	/// </summary>
	public class DBProvider
	{
		private Encrypter encrypter=new Encrypter();

		public Encrypter Encrypter
		{
			get { return encrypter; }
		}
	}

	/// <summary>
	/// 密码加解密：Rijndael加密后以Base64文本保存
	/// </summary>
	public class Encrypter
	{
		private static readonly byte[] Key=Encoding.ASCII.GetBytes("Gardelia.RightsManage.MenuKey.01");
		/// <summary>
		/// The 16-byte IV matches Rijndael's default 128-bit block and the 32-byte key above
		/// selects a 256-bit key; other lengths make CreateEncryptor throw.
		/// </summary>
		private static readonly byte[] IV=Encoding.ASCII.GetBytes("Gardelia.Pwd.IV.");

		public string EncryptString(string text)
		{
			byte[] data=Encoding.UTF8.GetBytes(text);
			using(Rijndael r=Rijndael.Create())
			using(ICryptoTransform t=r.CreateEncryptor(Key,IV))
			{
				// With the default padding an empty password still gives one 16-byte block, 24
				// Base64 characters.
				return Convert.ToBase64String(t.TransformFinalBlock(data,0,data.Length));
			}
		}

		public string DecryptString(string text)
		{
			// Input that is not valid Base64 throws FormatException before any decryption.
			byte[] data=Convert.FromBase64String(text);
			using(Rijndael r=Rijndael.Create())
			using(ICryptoTransform t=r.CreateDecryptor(Key,IV))
			{
				return Encoding.UTF8.GetString(t.TransformFinalBlock(data,0,data.Length));
			}
		}
	}
}
