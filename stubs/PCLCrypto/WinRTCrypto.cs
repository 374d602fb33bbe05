// Stand-in for the PCLCrypto package, which no registry here serves: only the members that
// MemoryCache calls, hashing through System.Security.Cryptography.
namespace PCLCrypto
{
    public enum HashAlgorithm
    {
        Md5
    }

    public interface IHashAlgorithmProvider
    {
        byte[] HashData(byte[] data);
    }

    public interface IHashAlgorithmProviderFactory
    {
        IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm);
    }

    public static class WinRTCrypto
    {
        public static IHashAlgorithmProviderFactory HashAlgorithmProvider { get; } = new HashAlgorithmProviderFactory();

        private class HashAlgorithmProviderFactory : IHashAlgorithmProviderFactory
        {
            public IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm)
            {
                // The argument is ignored and MD5 always used; PCLCrypto opens the algorithm asked
                // for.
                return new Md5Provider();
            }
        }

        private class Md5Provider : IHashAlgorithmProvider
        {
            public byte[] HashData(byte[] data)
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    return md5.ComputeHash(data);
                }
            }
        }
    }
}
