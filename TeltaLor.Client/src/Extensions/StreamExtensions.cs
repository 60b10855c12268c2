/*
 * Reads a whole stream from its start into a byte array.
 */
using System;
using System.IO;

namespace TeltaLor.Client.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ToByteArray(this Stream stream)
        {
            // The stream must support seeking and Length. Read may return fewer bytes than asked,
            // so the loop keeps reading until the buffer is full.
            stream.Position = 0;
            var buf = new byte[stream.Length];
            var pos = 0;
            while (pos < stream.Length)
                pos += stream.Read(buf, pos, (Convert.ToInt32(stream.Length) - pos));
            return buf;
        }
    }

}
