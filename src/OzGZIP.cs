using Ozeki;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Ozeki {

	public static class OzGZIP {

		public static bool IsGZIP(byte[] a) {
			if(a.Length <= 10) {
				return false;
			} else {
				// Only the first eight bytes are compared, so both header arrays give the same
				// test and their ninth bytes never take part. Arrays of ten bytes or fewer return
				// false.
				return a.Take(8).SequenceEqual(GZipHeaderBytes.Take(8)) || a.Take(8).SequenceEqual(GZipLevel10HeaderBytes.Take(8));
			}
		}

		private static readonly byte[] GZipHeaderBytes = new byte[] { 0x1f, 0x8b, 0x08, 0, 0, 0, 0, 0, 0x4, 0 };
		private static readonly byte[] GZipLevel10HeaderBytes = new byte[] { 0x1f, 0x8b, 0x08, 0, 0, 0, 0, 0, 0x2, 0 };

		/// <summary>
		/// Compresses the specified text to Base64.
		/// </summary>
		/// <param name="text">The string we want to compress to base64.</param>
		/// <returns>Returns the compress string as a Base64 string</returns>
		public static string CompressToBase64(string text) {
			byte[] buffer = Encoding.UTF8.GetBytes(text);
			byte[] compressed = null;
			using(MemoryStream memoryStream = new MemoryStream()) {
				// leaveOpen keeps memoryStream usable after the gzip stream is disposed. Disposing
				// it first is what flushes the trailing compressed data before the read below.
				using(GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true)) {
					gZipStream.Write(buffer, 0, buffer.Length);
				}
				memoryStream.Position = 0;
				compressed = new byte[(int)memoryStream.Length];
				memoryStream.Read(compressed, 0, compressed.Length);
			}
			byte[] result = new byte[compressed.Length + 4];
			Buffer.BlockCopy(compressed, 0, result, 4, compressed.Length);
			// Layout is a 4-byte original length (machine byte order), then the gzip data. For
			// example, "abc" is prefixed with 3. DecompressToBase64 depends on this prefix.
			Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, result, 0, 4);
			return Convert.ToBase64String(result);
		}

		/// <summary>
		/// Decompresses the specified compressedText.
		/// </summary>
		/// <param name="compressedText">The compressed string we want to uncompress.</param>
		/// <returns>Returns the unCompress string to Base64</returns>
		public static string DecompressToBase64(string compressedText) {
			byte[] compressed = Convert.FromBase64String(compressedText);
			using(MemoryStream memoryStream = new MemoryStream()) {
				// The prefix sizes the output buffer. Input shorter than 4 bytes throws.
				int count = BitConverter.ToInt32(compressed, 0);
				memoryStream.Write(compressed, 4, compressed.Length - 4);
				byte[] buffer = new byte[count];
				// Rewound so decompression reads the bytes just written.
				memoryStream.Position = 0;
				using(GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress)) {
					int offset = 0;
					int read;
					while(offset < buffer.Length && (read = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0) offset += read;
				}
				return Encoding.UTF8.GetString(buffer);
			}
		}

		/// <summary>
		/// Compresses the specified string.
		/// </summary>
		/// <param name="str">The string.</param>
		/// <returns>The compressed bytes as a Base64 string.</returns>
		public static string CompressToString(string str, Encoding encoding = null) {
			if(encoding == null) encoding = Encoding.UTF8;
			byte[] zip = CompressToBytes(str, encoding);
			return Convert.ToBase64String(zip);
		}

		/// <summary>
		/// Compresses the specified string.
		/// </summary>
		/// <param name="str">The string.</param>
		/// <returns></returns>
		public static byte[] CompressToBytes(string str, Encoding encoding = null) {
			if(encoding == null) encoding = Encoding.UTF8;
			byte[] raw = encoding.GetBytes(str);
			return CompressToBytes(raw);
		}

		/// <summary>
		/// Compresses to stream.
		/// </summary>
		/// <param name="memory">The memory.</param>
		/// <param name="raw">The raw.</param>
		/// <returns></returns>
		public static bool CompressToStream(Stream memory, byte[] raw, bool leaveOpen) {
			try {
				using(GZipStream gzip = new GZipStream(memory, CompressionMode.Compress, leaveOpen)) {
					gzip.Write(raw, 0, raw.Length);
				}
				return true;
			} catch {
				// Any exception during compression becomes false.
				return false;
			}
		}

		/// <summary>
		/// Compresses the specified raw.
		/// </summary>
		/// <param name="raw">The raw.</param>
		/// <returns></returns>
		public static byte[] CompressToBytes(byte[] raw) {
			byte[] zip = null;
			try {
				using(MemoryStream memory = new MemoryStream()) {
					// With leaveOpen false, disposing the gzip stream closes memory. ToArray still
					// returns the contents after Close.
					CompressToStream(memory, raw, false);
					memory.Flush();
					memory.Close();
					zip = memory.ToArray();
				}
			} catch(Exception) {
			}
			// Null only when an exception escaped above.
			return zip;
		}

		/// <summary>
		/// Decompresses the specified compressed string.
		/// </summary>
		/// <param name="gzip">The gzip.</param>
		/// <returns></returns>
		public static string DecompressToString(byte[] gzip) {
			byte[] raw = DecompressToBytes(gzip);
			return Encoding.UTF8.GetString(raw);
		}

		/// <summary>
		/// Decompresses the specified gzip.
		/// </summary>
		/// <param name="gzip">The gzip.</param>
		/// <returns></returns>
		public static byte[] DecompressToBytes(byte[] gzip) {
			byte[] raw = null;

			// Unlike the compress side, corrupt input throws here rather than returning null.
			using(MemoryStream memory = new MemoryStream(gzip))
			using(GZipStream gzip_stream = new GZipStream(memory, CompressionMode.Decompress, false))
			using(MemoryStream raw_stream = new MemoryStream()) {
				gzip_stream.CopyTo(raw_stream);
				gzip_stream.Flush();
				gzip_stream.Close();

				raw = raw_stream.ToArray();
			}

			return raw;
		}

		/// <summary>
		/// Decompresses to stream.
		/// </summary>
		/// <param name="compressedStream">The compressed stream.</param>
		/// <returns></returns>
		public static MemoryStream DecompressToStream(Stream compressedStream) {
			MemoryStream raw_stream = new MemoryStream();

			// Closes compressedStream when done. The caller owns the returned stream.
			using(GZipStream gzip_stream = new GZipStream(compressedStream, CompressionMode.Decompress, false)) {
				gzip_stream.CopyTo(raw_stream);
				gzip_stream.Flush();
				gzip_stream.Close();
			}
			// Rewound so the caller reads from the start.
			raw_stream.Position = 0;
			return raw_stream;
		}

		/// <summary>
		/// Decompresses to file.
		/// </summary>
		/// <param name="stream">The compressed stream.</param>
		/// <param name="pathToDecompress">The file path.</param>
		/// <returns></returns>
		public static bool DecompressToFile(Stream stream, string pathToDecompress, bool leaveOpen = false) {
			try {
				string path = Path.GetDirectoryName(pathToDecompress);
				string message;
				// The result is ignored; a missing directory surfaces as a failure of File.Create.
				// File.Create overwrites an existing file.
				OzGZIP.CreateDirIfNe(path, out message);

				using(FileStream raw_stream = File.Create(pathToDecompress)) {
					using(GZipStream gzip_stream = new GZipStream(stream, CompressionMode.Decompress, leaveOpen)) {
						gzip_stream.CopyTo(raw_stream);
					}
				}
				return true;
			} catch(Exception) {
				return false;
			}
		}

		/// <summary>
		/// Creates the directory is necessary.
		/// </summary>
		/// <param name="dirname">The directory.</param>
		/// <param name="errormessage">The errormessage.</param>
		/// <returns></returns>
		public static bool CreateDirIfNe(string dirname, out string errormessage) {
			errormessage = "";
			// An existing directory counts as success, with an empty message.
			if(Directory.Exists(dirname)) return true;

			return CreateDir(dirname, out errormessage);
		}


		/// <summary>
		/// Creates the specified directory.
		/// </summary>
		/// <param name="dirname">The directory name.</param>
		/// <param name="errormessage">The errormessage.</param>
		/// <returns></returns>
		public static bool CreateDir(string dirname, out string errormessage) {
			errormessage = "";
			// Null or empty names are rejected and logged, never passed to
			// Directory.CreateDirectory.
			if(string.IsNullOrEmpty(dirname)) {
				errormessage = "Cannot create directory, directory name cannot NULL";
				OzLogger.Log(OzLogger.DefaultLogSource, LogLevel.Information, errormessage);
				return false;
			}

			try {
				if(Directory.Exists(dirname)) return true;
				Directory.CreateDirectory(dirname);
				return true;
			} catch(Exception ex) {
				errormessage = "Cannot create directory '" + dirname + "'." + ex.Message;
				OzLogger.Log(OzLogger.DefaultLogSource, LogLevel.Information, errormessage);
				return false;
			}
		}
	}
}
