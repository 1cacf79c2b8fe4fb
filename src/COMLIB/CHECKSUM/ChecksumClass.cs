using System;
using System.Text;
using System.Security.Cryptography;

namespace COMLIB.CHECKSUM
{
    public static class DJChecksum
    {
        public static ChecksumClass Engine = new ChecksumClass();
    }

    public class ChecksumClass
    {
        /// <summary>
        /// One provider is shared by the static Engine; ComputeHash on a shared instance is not
        /// thread safe.
        /// </summary>
        private MD5CryptoServiceProvider CryptoProvider = new MD5CryptoServiceProvider();

        /// <summary>
        /// Returns 32 lowercase hex characters for the MD5 of the text as UTF-8, or an empty string
        /// if anything throws, including null input.
        /// </summary>
        public String GetMD5Hash(String input)
        {
            String Result = "";
            try
            {
                // Convert the input string to a byte array and compute the hash.
                Byte[] data = System.Text.Encoding.UTF8.GetBytes(input);

                // Create a new Stringbuilder to collect the bytes
                // and create a string.
                data = CryptoProvider.ComputeHash(data);
                StringBuilder sBuilder = new StringBuilder();

                // Loop through each byte of the hashed data 
                // and format each one as a hexadecimal string.
                foreach (Byte b in data)
                    sBuilder.Append(b.ToString("x2").ToLower());

                // Return the hexadecimal string.
                Result = sBuilder.ToString();
            }
            catch
            {
            }
            return Result;
        }
        
    }

}
