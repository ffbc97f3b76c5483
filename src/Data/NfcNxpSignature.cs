/*
 * Parses a 32-byte NXP signature header: version 1 is read as tag type, six-character project ID,
 * 16-bit private label, eleven-character product ID and one feature byte, then six bytes are
 * skipped. Any other length or version throws, and the whole section must pass the reader's CRC
 * check.
 */
using System;
using MineTra.Utilities;

namespace MineTra.Data
{
	public class NfcNxpSignature
	{
		public byte Version { get; private set; }
		public NfcNxpSignatureTagType TagType { get; private set; }

		public string ProjectId { get; private set; }
		public string ProductId { get; private set; }
		public UInt16 PrivateLabel { get; private set; }
		public UInt32 Features { get; private set; }

		public NfcNxpSignature(Byte[] header)
		{
			if (header.Length != 32)
			{
				throw new Exception("Header length incorrect");
			}
			var reader = new ByteReader(header);
			reader.BeginCrcSection();
			Version = reader.ReadByte();
			if (Version == 0x01)
			{
				TagType = (NfcNxpSignatureTagType)reader.ReadByte();
				ProjectId = reader.ReadLatin1String(6);
				PrivateLabel = reader.ReadUint16();
				ProductId = reader.ReadLatin1String(11);
				Features = reader.ReadByte();
				// These fields use 28 of the 32 bytes; the last four are left for EndCrcSection.
				reader.ReadBytes(6);
			}
			else
			{
				throw new Exception("Uknown Header version");
			}
			if (!reader.EndCrcSection())
			{
				throw new Exception("NXP signature CRC32 error");
			}
		}	
	}
}
