using System;
using System.IO;
using System.Runtime.CompilerServices;
using MobileLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iSalesDroid.Tests
{
	/// <summary>
	/// Gives each test an empty storage folder: ISALES_STORAGE points at one temporary folder for
	/// the whole run (SfaDb takes its path from it once), and each test starts with it emptied.
	/// </summary>
	public abstract class StorageTest : IDisposable
	{
		protected static readonly string Root = Path.Combine(Path.GetTempPath(), "isales-tests-" + Guid.NewGuid().ToString("N"));

		static StorageTest()
		{
			Directory.CreateDirectory(Root);
			Environment.SetEnvironmentVariable("ISALES_STORAGE", Root);
		}

		protected StorageTest()
		{
			Empty();
		}

		// A method of its own, so that Mono meets SfaDb (whose path is fixed when it is first
		// touched) only after the static constructor has set ISALES_STORAGE.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Empty()
		{
			SfaDb.CloseConnection();
			foreach (var dir in Directory.GetDirectories(Root))
				Directory.Delete(dir, true);
			foreach (var file in Directory.GetFiles(Root))
				File.Delete(file);
		}

		protected static object Scalar(string sql)
		{
			using (var cmd = SfaDb.GetSqlStringCommand(sql))
				return SfaDb.ExecuteScalar(cmd);
		}

		protected static void Execute(string sql)
		{
			using (var cmd = SfaDb.GetSqlStringCommand(sql))
				SfaDb.ExecuteNonQuery(cmd);
		}

		public virtual void Dispose()
		{
			SfaDb.CloseConnection();
		}
	}
}
