/*
 * Appends UTC-timestamped lines to one text file, opening it on each call and creating its folder
 * when needed. It can also hold the file's text in memory while its folder is deleted.
 */
using System;
using System.IO;

namespace Quavarel.Resilver.Installer
{
	public class Logger
	{
		private readonly string _filePath;
		private string _logBackup;

		public Logger(string filePath)
		{
			_filePath = filePath;
		}

		private string EnsureFilePath()
		{
			var directory = Path.GetDirectoryName(_filePath);
			if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
			return _filePath;
		}

		internal void Backup()
		{
			_logBackup = null;
			if (File.Exists(_filePath))
			{
				try
				{
					_logBackup = File.ReadAllText(_filePath);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Overwrites the file with the saved text, so lines written between Backup and Restore are
		/// lost. The saved copy is cleared only when the write succeeds.
		/// </summary>
		internal void Restore()
		{
			if (_logBackup != null)
			{
				try
				{
					File.WriteAllText(EnsureFilePath(), _logBackup);
					_logBackup = null;
				}
				catch
				{ }
			}
		}

		internal void Information(string message)
		{
			File.AppendAllLines(EnsureFilePath(), new[] { $"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss:fff} [INF] {message}" });
		}

		internal void Error(string message)
		{
			File.AppendAllLines(EnsureFilePath(), new[] { $"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss:fff} [ERR] {message}" });
		}
	}
}
