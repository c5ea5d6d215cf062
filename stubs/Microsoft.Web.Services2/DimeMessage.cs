// Stand-in for Microsoft.Web.Services2 (WSE 2.0), which no package registry serves: the DIME
// message format (one record after another, each a 12-byte header followed by its id, type and
// data, every field padded to four bytes). Shared with the stand-in dispatcher in stubs/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Web.Services2.Dime
{
    /// <summary>
    /// One DIME record; TypeFormat is the record's TNF code (1 media type, 2 absolute URI).
    /// </summary>
    internal sealed class DimeRecord
    {
        public byte TypeFormat;
        public string Type;
        public string Id;
        public byte[] Data;
    }

    internal static class DimeMessage
    {
        public const string ContentType = "application/dime";
        public const string EnvelopeType = "http://schemas.xmlsoap.org/soap/envelope/";
        public const byte UriTypeFormat = 2;

        private const byte Version = 1 << 3;
        private const byte MessageBegin = 4;
        private const byte MessageEnd = 2;

        public static void Write(Stream output, IList<DimeRecord> records)
        {
            for (int i = 0; i < records.Count; i++)
            {
                DimeRecord record = records[i];
                byte[] id = Encoding.UTF8.GetBytes(record.Id ?? string.Empty);
                byte[] type = Encoding.UTF8.GetBytes(record.Type ?? string.Empty);
                byte flags = Version;
                if (i == 0)
                    flags |= MessageBegin;
                if (i == records.Count - 1)
                    flags |= MessageEnd;

                output.WriteByte(flags);
                output.WriteByte((byte)(record.TypeFormat << 4));
                WriteNumber(output, 0, 2);
                WriteNumber(output, id.Length, 2);
                WriteNumber(output, type.Length, 2);
                WriteNumber(output, record.Data.Length, 4);
                WritePadded(output, id);
                WritePadded(output, type);
                WritePadded(output, record.Data);
            }
        }

        public static List<DimeRecord> Read(Stream input)
        {
            var records = new List<DimeRecord>();
            byte flags;
            do
            {
                byte[] header = ReadPadded(input, 12);
                // The chunk flag, the lowest bit of flags, is never read here, so each chunk of a
                // chunked payload comes back as a separate record; DIME readers such as WSE's join
                // the chunks into one record.
                flags = header[0];
                int optionsLength = ReadNumber(header, 2, 2);
                int idLength = ReadNumber(header, 4, 2);
                int typeLength = ReadNumber(header, 6, 2);
                int dataLength = ReadNumber(header, 8, 4);

                ReadPadded(input, optionsLength);
                var record = new DimeRecord();
                record.TypeFormat = (byte)(header[1] >> 4);
                record.Id = Encoding.UTF8.GetString(ReadPadded(input, idLength), 0, idLength);
                record.Type = Encoding.UTF8.GetString(ReadPadded(input, typeLength), 0, typeLength);
                record.Data = new byte[dataLength];
                Array.Copy(ReadPadded(input, dataLength), record.Data, dataLength);
                records.Add(record);
            }
            while ((flags & MessageEnd) == 0);

            return records;
        }

        private static void WriteNumber(Stream output, int value, int length)
        {
            for (int shift = (length - 1) * 8; shift >= 0; shift -= 8)
                output.WriteByte((byte)(value >> shift));
        }

        private static int ReadNumber(byte[] buffer, int offset, int length)
        {
            int value = 0;
            for (int i = 0; i < length; i++)
                value = (value << 8) | buffer[offset + i];
            return value;
        }

        private static void WritePadded(Stream output, byte[] field)
        {
            output.Write(field, 0, field.Length);
            output.Write(new byte[3], 0, (4 - field.Length % 4) % 4);
        }

        private static byte[] ReadPadded(Stream input, int length)
        {
            var field = new byte[(length + 3) / 4 * 4];
            int read = 0;
            while (read < field.Length)
            {
                int count = input.Read(field, read, field.Length - read);
                if (count == 0)
                    throw new EndOfStreamException("The DIME message ends inside a record.");
                read += count;
            }
            return field;
        }
    }
}
