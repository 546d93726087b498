/*
 * Streams a file through MD5 in 4096-byte blocks and returns the digest as lowercase hex.
 */
using System;
using System.Security.Cryptography;
using System.IO;

public class LanvetixOut
{
    public LanvetixOut() { }

    public string FileMD5(string path)
    {
        // A missing or unreadable path surfaces as the exception from File.OpenRead, since nothing
        // here catches it.
        return HashFile(path);
    }

    private string HashFile(string path)
    {
        long totalBytes = 0;
        using (var stream = File.OpenRead(path))
        {
            long totalBytesOfFile = stream.Length;
            using (HashAlgorithm algo = MD5.Create())
            {
                byte[] buffer;
                // The loop ends on the read that returns 0; an empty file just hashes one
                // zero-length block.
                int bytesRead;

                // read file until its end
                do
                {
                    buffer = new byte[4096];

                    // read next block, usually 4096
                    bytesRead = stream.Read(buffer, 0, buffer.Length);
                    totalBytes += bytesRead;

                    // calculate hash
                    algo.TransformBlock(buffer, 0, bytesRead, null, 0);
                } while (bytesRead != 0);

                // finalize the calculation
                algo.TransformFinalBlock(buffer, 0, 0);

                // Hash is only filled after TransformFinalBlock, so this read must come after it.
                return ToHex(algo.Hash);
            }
        }
    }

    private string ToHex(byte[] hashBytes)
    {
        // MD5 gives 16 bytes at two hex digits each, so 32 is the exact final length.
        var sb = new System.Text.StringBuilder(32);
        foreach (var byteHash in hashBytes)
        {
            // turn each hash byte into two lowercase hex digits
            sb.Append(byteHash.ToString("X2").ToLower());
        }
        return sb.ToString();
    }
}
