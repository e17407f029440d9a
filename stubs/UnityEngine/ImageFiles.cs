// Stand-in for Unity's image import and encoding (Unity engine not available here); not a Unity API.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	// The size of PNG and JPG images from their headers, and blank PNG files. Art is blank here.
	internal static class ImageFiles
	{
		static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		internal static bool ReadSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null) return false;
			if (data.Length >= 24 && StartsWith(data, PngSignature))
			{
				width = BigEndian(data, 16);
				height = BigEndian(data, 20);
				return width > 0 && height > 0;
			}
			// JPEG: walk the segments to a start-of-frame one (SOF0..SOF15 less DHT, JPG, DAC).
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
			int i = 2;
			while (i + 9 < data.Length)
			{
				if (data[i] != 0xFF) return false;
				byte marker = data[i + 1];
				int length = (data[i + 2] << 8) | data[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = (data[i + 5] << 8) | data[i + 6];
					width = (data[i + 7] << 8) | data[i + 8];
					return width > 0 && height > 0;
				}
				i += 2 + length;
			}
			return false;
		}

		// An 8-bit RGBA PNG of that size, every pixel transparent black.
		internal static byte[] BlankPng(int width, int height)
		{
			width = Math.Max(width, 1);
			height = Math.Max(height, 1);
			var output = new MemoryStream();
			output.Write(PngSignature, 0, PngSignature.Length);
			var header = new byte[13];
			PutBigEndian(header, 0, width);
			PutBigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(output, "IHDR", header);
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + width * 4];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			WriteChunk(output, "IDAT", packed.ToArray());
			WriteChunk(output, "IEND", new byte[0]);
			return output.ToArray();
		}

		static void WriteChunk(Stream output, string type, byte[] data)
		{
			var typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			var length = new byte[4];
			PutBigEndian(length, 0, data.Length);
			output.Write(length, 0, 4);
			output.Write(typeBytes, 0, 4);
			output.Write(data, 0, data.Length);
			uint crc = Crc(Crc(0xFFFFFFFFu, typeBytes), data) ^ 0xFFFFFFFFu;
			var crcBytes = new byte[4];
			PutBigEndian(crcBytes, 0, (int)crc);
			output.Write(crcBytes, 0, 4);
		}

		static uint Crc(uint crc, byte[] data)
		{
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}

		static bool StartsWith(byte[] data, byte[] prefix)
		{
			for (int i = 0; i < prefix.Length; i++)
				if (data[i] != prefix[i]) return false;
			return true;
		}

		static int BigEndian(byte[] data, int at)
		{
			return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
		}

		static void PutBigEndian(byte[] data, int at, int value)
		{
			data[at] = (byte)(value >> 24);
			data[at + 1] = (byte)(value >> 16);
			data[at + 2] = (byte)(value >> 8);
			data[at + 3] = (byte)value;
		}
	}
}
