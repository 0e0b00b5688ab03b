/*
 * Tracing for one portal is managed through static state that RegisterPortal fills in and that
 * every other method reads, so RegisterPortal has to run first. Switch changes load the external
 * system.diagnostics file as XML, edit a copy, save it under a lock and call Trace.Refresh, and
 * the unedited document is restored if the save fails. Log queries scan the portal trace directory
 * and filter files by UTC timestamps and by a name pattern built from a format string. Compression
 * writes length-prefixed entries into a GZip temp file, and decompression reads those entries back
 * into a destination folder.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;

namespace Nortavex.Diagnostics
{
	/// <summary>
	/// Sealed class that implements support for tracing within the portal.
	///	<list type="ordered">
	///	<item>
	/// This class allows access to the list of configured Trace Switches through the SetTraceSwitch and GetTraceSwitches methods.
	/// Use the PortalEventTraceListener class or the EventLogTraceListener to listen to output
	/// </item>
	/// <item>
	/// This class allows to query and extract trace log files through GetNumberOfLogFiles, GetSizeOfLogFiles and GetCompressedLogs.
	/// For the later decompression of the generated log files is done using System.IO.Compression.GZipStream
	/// </item>
	/// </list>
	/// </summary>
	public sealed class TraceManager
	{
		/// <summary>
		/// Every member is static, so the class is never instantiated.
		/// </summary>
		private TraceManager()
		{ }

		/// <summary>
		/// LoadConfig and SaveAndRefresh each take this lock around their own file access, but a
		/// load followed by a save is two separate locked steps.
		/// </summary>
		static object confLocker = new object(); // This locker protects simultaneous access to app.config file.

		/// <summary>
		/// Registers the portal whose tracing is managed
		/// </summary>
		/// <param name="guid">Portal identifier, used as the name of the trace directory</param>
		/// <param name="startUpDirectory">Startup directory of the portal</param>
		public static void RegisterPortal(string guid, string startUpDirectory)
		{
			RegisterPortal(guid, startUpDirectory, null);
		}

		/// <summary>
		/// Each call overwrites the static fields, so only the last registered portal is used. For
		/// startup "C:\App" and guid "abc" the trace directory becomes "C:\App\Data\Tracer\abc".
		/// </summary>
		public static void RegisterPortal(string guid, string startUpDirectory, string eventSource)
		{
			portalGuid = guid;
			portalStartUpDirectory = startUpDirectory;
            portalEventSource = eventSource;

            // The cast yields null when the section is missing, and diagnosticsConfigName then
            // keeps its earlier value. ConfigSource names the external file that holds the
            // section, relative to the startup directory.
            ConfigurationSection csConfigFile = ConfigurationManager.GetSection("system.diagnostics") as ConfigurationSection;
			if (null != csConfigFile)
			{ 
				diagnosticsConfigName = csConfigFile.SectionInformation.ConfigSource;
			}
			portalTraceDirectory = Path.Combine(portalStartUpDirectory, "Data", "Tracer", portalGuid);
		}

		public static string TraceDirectory
		{
			get
			{
				return portalTraceDirectory;
			}
		}

		public static string EventSource
		{
			get
			{
				return portalEventSource;
			}
		}

		public static string StartupPath
		{
			get
			{
				return portalStartUpDirectory;
			}
		}

		/// <summary>
		/// Only a switch already present in the file is changed, and an unknown name writes
		/// nothing. The clone is kept so SaveAndRefresh can restore the file if saving the edit
		/// throws.
		/// </summary>
		public static void SetSwitch(string switchName, TraceLevel traceLevel)
		{
			XmlDocument confDoc = LoadConfig();
			if (null != confDoc)
			{
				XmlDocument origConfDoc = (XmlDocument)confDoc.Clone();
				if (true == SwitchExists(confDoc, switchName))
				{
					EditSwitch(confDoc, switchName, traceLevel);
					SaveAndRefresh(confDoc, origConfDoc);
				}
			}
		}

		/// <summary>
		/// Switches are read only when the file has exactly one switches element. Children without
		/// a name or value attribute are skipped, and a repeated name makes Dictionary.Add throw.
		/// </summary>
		public static Dictionary<string, string> GetSwitches()
		{
			Dictionary<string, string> switches = new Dictionary<string, string>();
			XmlDocument confDoc = LoadConfig();
			if (confDoc != null)
			{
				XmlNodeList switchesList = confDoc.GetElementsByTagName("switches");
				if (switchesList.Count == 1)
				{
					switchesList = switchesList[0].ChildNodes;
					foreach (XmlNode node in switchesList)
					{
						if (null != node.Attributes?["name"] && null != node.Attributes["value"])
						{
							switches.Add(node.Attributes["name"].Value, node.Attributes["value"].Value);
						}
					}
				}
			}
			return switches;
		}

        /// <summary>
        /// When the current file cannot be loaded, nothing is written and the method still returns
        /// true. False comes back only when reading the new file, or saving, throws.
        /// </summary>
        public static bool ReplaceConfiguration(string newConfigPath)
        {
            XmlDocument confDoc = LoadConfig();
			if (confDoc != null)
			{
				try
				{
					XmlDocument newConfDoc = new XmlDocument();
					newConfDoc.Load(newConfigPath);

					SaveAndRefresh(newConfDoc, confDoc);
				}
				catch { return false; }
			}
            return true;
        }

		/// <summary>
		/// GetLogFilesInfo returns the count as decimal text, and Convert turns it back into a
		/// number. An empty titleFormat selects the default name format.
		/// </summary>
		public static long GetNumberOfLogFiles(DateTime startDt, DateTime endDt)
		{
			return Convert.ToInt64(GetLogFilesInfo(startDt, endDt, "", FileInfoType.Count));
		}

		public static long GetNumberOfLogFiles(DateTime startDt, DateTime endDt, string titleFormat)
		{
			return Convert.ToInt64(GetLogFilesInfo(startDt, endDt, titleFormat, FileInfoType.Count));
		}

		public static long GetSizeOfLogFiles(DateTime startDt, DateTime endDt)
		{
			return Convert.ToInt64(GetLogFilesInfo(startDt, endDt, "", FileInfoType.Size));
		}

		public static long GetSizeOfLogFiles(DateTime startDt, DateTime endDt, string titleFormat)
		{
			return Convert.ToInt64(GetLogFilesInfo(startDt, endDt, titleFormat, FileInfoType.Size));
		}

		public static string GetExtendedLogsInfo(DateTime startDt, DateTime endDt)
		{
			return GetLogFilesInfo(startDt, endDt, "", FileInfoType.Full);
		}

		public static string GetExtendedLogsInfo(DateTime startDt, DateTime endDt, string titleFormat)
		{
			return GetLogFilesInfo(startDt, endDt, titleFormat, FileInfoType.Full);
		}

		/// <summary>
		/// The temp file is deleted when the returned stream closes, so the caller owns the stream
		/// and must dispose it. Files are chosen only by creation time, strictly between the
		/// bounds, and with no name pattern.
		/// </summary>
		public static Stream GetCompressedLogs(DateTime startDt, DateTime endDt)
		{
			FileStream archive = new FileStream(Path.GetTempFileName(), FileMode.Create, 
                                                FileAccess.ReadWrite, FileShare.Read, 
                                                4096, FileOptions.DeleteOnClose);

			// leaveOpen is true, so disposing the GZip stream writes its trailer without closing
			// the file, which is then rewound for the caller.
			using (GZipStream comp = new GZipStream(archive, CompressionMode.Compress, true))
			{
				DirectoryInfo di = new DirectoryInfo(portalTraceDirectory);
				FileInfo[] fileInfoList = di.GetFiles();
				foreach (FileInfo fi in fileInfoList)
				{
					if (fi.CreationTimeUtc > startDt && fi.CreationTimeUtc < endDt)
					{
						AddFileToArchive(fi, comp);
					}
				}
				comp.Flush();
			}
			archive.Seek(0, SeekOrigin.Begin);
			return archive;
		}

		/// <summary>
		/// Entries are read until a header cannot be read in full. Disposing the GZip stream also
		/// closes zipStream.
		/// </summary>
		public static void DecompressLogs(string destFolderName, Stream zipStream)
		{
			using (GZipStream decomp = new GZipStream(zipStream, CompressionMode.Decompress))
			{
				while (RetrieveFileFromArchive(destFolderName, decomp))
				{ };
			}
		}
		#region Private Methods
		/// <summary>
		/// Every child whose name matches is updated, because the loop does not stop at the first
		/// match. A missing value attribute is created.
		/// </summary>
		private static void EditSwitch(XmlDocument config, string switchName, TraceLevel traceLevel)
		{
			XmlNodeList elements = config.GetElementsByTagName("switches");

			if (elements.Count == 1)
			{
				elements = elements[0].ChildNodes;
				foreach (XmlNode node in elements)
				{
					XmlAttribute nameAtt = node.Attributes?["name"];
					if (null != nameAtt && nameAtt.Value.Equals(switchName))
					{
						XmlAttribute valueAtt = node.Attributes["value"];
						if (null != valueAtt)
						{
							valueAtt.Value = MapTraceLevel(traceLevel);
						}
						else
						{
							valueAtt = config.CreateAttribute("value");
							valueAtt.Value = MapTraceLevel(traceLevel);
							node.Attributes.Append(valueAtt);
						}
					}
				}
			}
		}

		private static bool SwitchExists(XmlDocument config, string switchName)
		{
			XmlNodeList elements = config.GetElementsByTagName("switches");

			if (elements.Count == 1)
			{
				elements = elements[0].ChildNodes;
				foreach (XmlNode node in elements)
				{
					XmlAttribute nameAtt = node.Attributes?["name"];
					if (null != nameAtt && nameAtt.Value.Equals(switchName))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when the file is missing or fails to parse.
		/// </summary>
		private static XmlDocument LoadConfig()
		{
			XmlDocument config = new XmlDocument();
			string configPath = Path.Combine(portalStartUpDirectory, diagnosticsConfigName);

			if (File.Exists(configPath))
			{
				try
				{
					lock (confLocker)
					{
						config.Load(configPath);
					}
					return config;
				}
				catch { return null; }
			}
			return null;
		}

		private static void SaveAndRefresh(XmlDocument EditedConfig, XmlDocument OriginalConfig)
		{
			string config = Path.Combine(portalStartUpDirectory, diagnosticsConfigName);
			lock (confLocker)
			{
				try
				{
					EditedConfig.Save(config);
					// Trace.Refresh reloads the trace configuration so the saved switch values
					// take effect.
					Trace.Refresh();
				}
				catch
				{
					//fall back to the config from before we tried to make the changes
					OriginalConfig.Save(config);
					Trace.Refresh();
				}
			}
		}

		/// <summary>
		/// A file is included when it was created at or after startDt and last written at or before
		/// endDt, and its name matches the pattern. The result is a count or total byte size as
		/// text, or one tab-separated line per file for Full.
		/// </summary>
		private static string GetLogFilesInfo(DateTime startDt, DateTime endDt, string titleFormat, FileInfoType type)
		{
			string format;
			if (string.Empty == titleFormat)
			{
				format = "{1:d}_{0:0000}.log";
			}
			else
			{
				format = titleFormat;
			}

			// Each {…} placeholder becomes a lazy wildcard and the pattern is anchored at the end.
			// The default format gives ".*?_.*?.log$", so "x_0001.log" matches. The unescaped dot
			// matches any character.
			string pattern = Regex.Replace(format, @"{[^}]+?}", ".*?") + "$";

			long size = 0;

			StringBuilder verboseInfo = new StringBuilder();
			DirectoryInfo di = new DirectoryInfo(portalTraceDirectory);
			FileInfo[] fileInfoList = di.GetFiles();
			foreach (FileInfo fi in fileInfoList)
			{
				if (fi.CreationTimeUtc >= startDt && fi.LastWriteTimeUtc <= endDt && true == new Regex(pattern).IsMatch(fi.Name))
				{
					switch (type)
					{
						case FileInfoType.Size:
							size += fi.Length;
							break;
						case FileInfoType.Count:
							size += 1;
							break;
						case FileInfoType.Full:
							verboseInfo.AppendLine(SerializeFileInfo(fi));
							break;
						default:
							break;
					}
				}
			}
			if (type == FileInfoType.Full)
				return verboseInfo.ToString();

			return size.ToString();
		}

		/// <summary>
		/// Name, UTC creation time, UTC last-write time and byte length, separated by tabs.
		/// </summary>
		private static string SerializeFileInfo(FileInfo fi)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(fi.Name);
			sb.Append('\t');
			sb.Append(fi.CreationTimeUtc.ToString("HH:mm:ss yyyy/MM/dd"));
			sb.Append('\t');
			sb.Append(fi.LastWriteTimeUtc.ToString("HH:mm:ss yyyy/MM/dd"));
			sb.Append('\t');
			sb.Append(fi.Length.ToString());
			return sb.ToString();
		}

		private static void AddFileToArchive(FileInfo fi, Stream archive)
		{
			// Entry layout: a 4-byte name length, the UTF-8 name, an 8-byte file length, then the
			// file bytes. All integers are written in machine byte order, and
			// RetrieveFileFromArchive reads them back in the same order.
			byte[] bytearray = System.Text.Encoding.UTF8.GetBytes(fi.Name);
			archive.Write(BitConverter.GetBytes(bytearray.Length), 0, 4);
			archive.Write(bytearray, 0, bytearray.Length);
            FileStream fs = null;
            try
			{
                // The length is captured before the file is opened, so bytes appended later are
                // not copied and the header stays accurate.
                long fileLength = fi.Length;

                try
                {
                    fs = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    archive.Write(BitConverter.GetBytes(fileLength), 0, 8);
                }
                catch
                {
                    // A file that cannot be opened is written as an empty entry, so the stream
                    // still parses and the next entry follows.
                    archive.Write(BitConverter.GetBytes(0L), 0, 8);
                    return;
                }

                int copiedLength = 0;
                try
                {
                    byte[] buffer = new byte[4096];
                    int len;
                    // Each write is capped at the bytes still owed. For example, with fileLength
                    // 5000 the first pass copies 4096 bytes and the second copies 904.
                    while ((len = fs.Read(buffer, 0, buffer.Length)) > 0 && copiedLength < fileLength)
                    {
                        int lengthToCopy = (int)Math.Min(len, fileLength - copiedLength);
                        archive.Write(buffer, 0, lengthToCopy);
                        copiedLength += lengthToCopy;
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    fs.Close();
                }

                // The header already promised fileLength bytes, so a short copy is reported
                // instead of leaving the next entry misaligned.
                if (copiedLength < fileLength)
                {
                    throw new InvalidOperationException(string.Format("Failed to compress a log file. Expected length {0}, bytes copied {1}", fileLength, copiedLength));
                }
			}
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
		}

		// Decompression streams may return fewer bytes than asked for, so reading goes on until
		// count bytes are read or the stream ends.
		private static int ReadFully(Stream archive, byte[] buffer, int count)
		{
			int total = 0;
			int len;
			while (total < count && (len = archive.Read(buffer, total, count - total)) > 0)
			{
				total += len;
			}
			return total;
		}

		private static bool RetrieveFileFromArchive(string destFolderName, Stream archive)
		{
			byte[] buffer = new byte[4096];
			int bytesRead = 0;
			int len;
			// A header field that the stream ends before is treated as the end of the archive.
			if ((bytesRead = ReadFully(archive, buffer, 4)) < 4)
			{
				return false;
			}

			// The name length is read in machine byte order, matching how AddFileToArchive wrote
			// it.
			len = BitConverter.ToInt32(buffer, 0);
			if ((bytesRead = ReadFully(archive, buffer, len)) < len)
			{
				return false;
			}

			string fileName = Encoding.UTF8.GetString(buffer, 0, len);

			if ((bytesRead = ReadFully(archive, buffer, 8)) < 8)
			{
				return false;
			}

			long fileLength = BitConverter.ToInt64(buffer, 0);
			long totalLength = 0;
			// An existing file with the same name is overwritten.
			using (FileStream log = File.Open(GetArchiveEntryPath(destFolderName, fileName), FileMode.Create, FileAccess.Write))
			{

				while (totalLength < fileLength)
				{
					// Each read asks for at most the remaining bytes or one buffer. If the stream
					// ends early, the file is left short and the method still returns true.
					if ((bytesRead = archive.Read(buffer, 0, (int)Math.Min((fileLength - totalLength), buffer.Length))) > 0)
					{
						log.Write(buffer, 0, bytesRead);
						totalLength += bytesRead;
					}
					else
						break;
				}
			}
			return true;
		}

		private static string GetArchiveEntryPath(string destFolderName, string fileName)
		{
			// An empty destination means the current directory.
			string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(destFolderName) ? "." : destFolderName);
			// The trailing separator stops a sibling such as "C:\logs2" from passing the prefix
			// check for "C:\logs".
			string basePrefix = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(Path.Combine(baseFolder, fileName));
			// A name such as "..\x.log" resolves outside the folder and is rejected. The
			// comparison ignores case.
			if (!fullPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidDataException(string.Format("The archived file name [{0}] does not resolve to a location inside the destination folder", fileName));
			}
			return fullPath;
		}

		private enum FileInfoType { Count, Size, Full }

		/// <summary>
		/// Produces the switch value text. Info maps to "Information", and any other value maps to
		/// "All".
		/// </summary>
		private static string MapTraceLevel(TraceLevel traceLevel)
		{
			switch (traceLevel)
			{
				case TraceLevel.Off:
					return "Off";
				case TraceLevel.Error:
					return "Error";
				case TraceLevel.Warning:
					return "Warning";
				case TraceLevel.Info:
					return "Information";
				case TraceLevel.Verbose:
					return "Verbose";
				default:
					return "All";
			}
		}
		#endregion
		/// <summary>
		/// These fields are null until RegisterPortal sets them.
		/// </summary>
		private static string portalGuid;
		private static string portalStartUpDirectory;
		private static string portalEventSource;
		private static string diagnosticsConfigName;
		private static string portalTraceDirectory;

	}
}
