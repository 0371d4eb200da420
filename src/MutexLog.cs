/*
 * Appends text to a file while holding a named mutex derived from the file's full path, so
 * separate processes writing the same file take turns. The name is a hash of the normalised path,
 * optionally in the Global namespace. The mutex is opened if it exists, or created with access for
 * authenticated users. Write waits for the lock up to three times, then appends and releases.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;

/// <summary>
/// Mutexを用いた、ファイルへのログ出力。
/// </summary>
namespace PDFTimestampTypeA
{
	/// <summary>
	/// 指定されたファイルに書き込むことを保証する、ヘルパークラス。
	/// </summary>
	public class MutexLog
	{
		/// <summary>
		/// 最大ミューテックス取得待機時間。[ミリ秒]
		/// </summary>
		public const int MaxWaitTimeMSec = 3000;

		/// <summary>
		/// グローバルミューテックスを使用するかどうか。
		/// true: Global\名前空間を使用（管理者権限が必要な場合がある）
		/// false: ローカルプロセス間のミューテックス
		/// </summary>
		private bool _global;

		/// <summary>
		/// MutexLog クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="global">グローバルミューテックスを使用するかどうか</param>
		public MutexLog(bool global)
		{
			// Fixed per instance, so every Write call on this instance uses the same namespace.
			_global = global;
        }

		/// <summary>
		/// ファイル固有のミューテックス名を生成します。
		/// ファイルパスをSHA1ハッシュ化して、安全な文字列に変換します。
		/// </summary>
		/// <param name="path">対象ファイルのパス</param>
		/// <returns>生成されたミューテックス名</returns>
		private string GetFileSpecificMutexName(string path)
		{
			// ファイルパスを正規化（大文字に統一）
			string normalizedPath = Path.GetFullPath(path).ToUpperInvariant();
			
			// Hashing gives a fixed-length name with no path separators. Only the first 16 of
			// SHA-1's 20 bytes are kept, giving 32 hex characters.
			using (var sha1 = SHA1.Create())
			{
				byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(normalizedPath));
				
				// ハッシュを16進数文字列に変換
				string hashString = BitConverter.ToString(hash, 0, 16).Replace("-", "");
				
				// Because of the normalisation above, paths that differ only in case or in
				// relative form map to the same name.
				string mutexName = "NorleRix.MutexFile." + hashString;
				
				// Global\プレフィックスを追加（オプション）
				return _global ? "Global\\" + mutexName : mutexName;
			}
		}

		/// <summary>
		/// ミューテックスを作成または既存のものを開きます。
		/// AuthenticatedUsersグループにアクセス権を付与。
		/// </summary>
		/// <param name="mutexName">ミューテックス名</param>
		/// <returns>作成または開かれたミューテックス</returns>
		private Mutex CreateMutex(string mutexName)
		{
			// Any failure to open, whether the mutex is absent or access is denied, falls through
			// to creating one with the same name.
			try
			{
				// 既存のミューテックスを開く試行
				return Mutex.OpenExisting(mutexName, MutexRights.Synchronize | MutexRights.Modify);
			}
			catch
			{
				// 新しいミューテックスを作成
				bool createdNew;
				var mutex = new Mutex(false, mutexName, out createdNew);
				
				// Only the process that creates the mutex sets the access rule; an existing mutex
				// keeps its own security.
				if (createdNew)
				{
					// AuthenticatedUsersグループにアクセス権を付与
					var rule = new MutexAccessRule(
						new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), 
						MutexRights.Synchronize | MutexRights.Modify,
						AccessControlType.Allow);
					var security = new MutexSecurity();
					security.AddAccessRule(rule);
					// Windows以外（Mono）ではアクセス制御を設定できないため、既定のまま使う。
					try { mutex.SetAccessControl(security); } catch (PlatformNotSupportedException) { }
				}
				
				return mutex;
			}
		}
		
		/// <summary>
		/// 指定されたファイルに安全に書き込みます。
		/// ファイル固有のMutexを使用して排他制御を行います。
		/// UTF-8エンコーディングを使用します。
		/// </summary>
		/// <param name="path">書き込み先ファイルのパス</param>
		/// <param name="content">書き込む内容</param>
		public void Write(string path, string content)
		{
			Write(path, content, Encoding.UTF8);
		}

		/// <summary>
		/// 指定されたファイルに安全に書き込みます。
		/// ファイル固有のMutexを使用して排他制御を行います。
		/// 指定したエンコーディングで書き込みます。
		/// </summary>
		/// <param name="path">書き込み先ファイルのパス</param>
		/// <param name="content">書き込む内容</param>
		/// <param name="encoding">使用するエンコーディング</param>
		public void Write(string path, string content, Encoding encoding)
		{
			// 出力フォルダを作成(なければ).
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);

			// ファイル固有のミューテックスを使用
			string mutexName = GetFileSpecificMutexName(path);
			
			using (var mutex = CreateMutex(mutexName))
			{
				int countRetry = 0;
				// Each timed-out wait counts once and the third throws, so a write waits at most
				// about 3 × 3000 ms plus two 100 ms pauses.
				while (true)
				{
					bool lockTaken = false;
					try
					{
						// ミューテックス取得待機
						if (!mutex.WaitOne(MaxWaitTimeMSec))
						{
							if (++countRetry >= 3) throw new Exception("MutexFile failed, " + path);
							Thread.Sleep(100);
							continue; // リトライ
						}
						lockTaken = true;
						
						// ファイルへの書き込み（指定されたエンコーディングを使用）
						File.AppendAllText(path, content, encoding);
						// The finally block releases the mutex before the method returns.
						return; // 正常終了
					}
					catch (AbandonedMutexException)
					{
						// 前の所有者プロセスが異常終了した（mutexは取得状態になった）
						// 取得状態になったので、そのまま書き込める
						lockTaken = true;
						// When WaitOne throws AbandonedMutexException it still grants ownership,
						// so the append goes ahead and the finally block releases the mutex.
						File.AppendAllText(path, content, encoding);
						return; // 正常終了
					}
					finally
					{
						try 
						{ 
							// The mutex is released only when ownership was taken. An exception
							// from AppendAllText is still followed by the release here and then
							// propagates.
							if (lockTaken) mutex.ReleaseMutex(); 
						} 
						catch 
						{ 
							/* 無視 */ 
						}
					}
				}
			}
		}
	}
}
