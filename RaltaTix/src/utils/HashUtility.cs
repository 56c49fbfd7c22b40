using System;
using System.IO;
using System.Security.Cryptography;

namespace RaltaTix.utils
{
    public static class HashUtility
    {
        public enum HashType
        {
            MD5,
            SHA256
        }

        /// <summary>
        /// 文件哈希，小写十六进制
        /// </summary>
        public static string ComputeFileHash(string filePath, HashType hashType)
        {
            using (HashAlgorithm algorithm = hashType == HashType.MD5 ? (HashAlgorithm)MD5.Create() : SHA256.Create())
            using (var stream = File.OpenRead(filePath))
            {
                return BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
