using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quabetro.Infrastructure
{
	/// <summary>
	/// Класс реализует шифрование DES
	/// </summary>
	public sealed class TripleDes : IDisposable
	{
		private readonly byte[] _key;

		private readonly byte[] _iv;

		private readonly UTF8Encoding _utf8 = new UTF8Encoding();

		private TripleDESCryptoServiceProvider _des = new TripleDESCryptoServiceProvider();

		/// <summary>
		/// Initializes a new instance of the <see cref="TripleDes"/> class.
		/// </summary>
		/// <param name="key">
		/// Ключ
		/// </param>
		/// <param name="iv">
		/// The iv.
		/// </param>
		public TripleDes(byte[] key, byte[] iv)
		{
			_key = key;
			_iv = iv;
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (_des == null) return;

			_des.Dispose();
			_des = null;
		}

		#endregion

		/// <summary>
		/// Расшифровка данных
		/// </summary>
		/// <param name="bytes">Массив данных</param>        
		public byte[] Decrypt(byte[] bytes)
		{
			return Transform(bytes, _des.CreateDecryptor(_key, _iv));
		}

		/// <summary>
		/// Шифрование данных
		/// </summary>
		/// <param name="bytes">Массив данных</param>        
		public byte[] Encrypt(byte[] bytes)
		{
			return Transform(bytes, _des.CreateEncryptor(_key, _iv));
		}

		/// <summary>
		/// Расшифровка данных
		/// </summary>        
		/// <param name="text">Текст</param>
		public string Decrypt(string text)
		{
			var data = Transform(Convert.FromBase64String(text), _des.CreateDecryptor(_key, _iv));
			return _utf8.GetString(data);
		}

		/// <summary>
		/// Шифрование данных
		/// </summary>
		/// <param name="text">Текст</param>
		public string Encrypt(string text)
		{
			return Convert.ToBase64String(Transform(_utf8.GetBytes(text), _des.CreateEncryptor(_key, _iv)));
		}

		#region вспомогательные методы

		/// <summary>
		/// Трансформация массива входных байт
		/// </summary>
		/// <param name="input">Массив байт</param>
		/// <param name="cryptoTransform">Алгоритм преобразования</param>
		private static byte[] Transform(byte[] input, ICryptoTransform cryptoTransform)
		{
			using (var memoryStream = new MemoryStream())
			{
				using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
				{
					cryptoStream.Write(input, 0, input.Length);
					cryptoStream.FlushFinalBlock();
					memoryStream.Position = 0;
					var result = new byte[memoryStream.Length];
					memoryStream.Read(result, 0, result.Length);
					return result;
				}
			}
		}

		#endregion
	}
}
