/*
 * Stand-in for the seed-key library that computes the security key of the gauge's programming
 * session (the maker's algorithm cannot be had here). Its key is derived from the seed, the
 * security level and the variant bytes, so the security step of the programming session runs;
 * a real gauge will not accept it.
 */
namespace CSharpKeyWrapper
{
    public static class CSharpKeyWrapper
    {
        public enum VKeyGenResultEx
        {
            VKeyGenResultEx_Ok,
            VKeyGenResultEx_KeyBufferTooSmall,
        }

        /// <summary>
        /// Writes a key as long as the seed into the buffer that starts at key; the seed and the
        /// two variant bytes are read from the arrays that start at seed and variant.
        /// </summary>
        public static unsafe VKeyGenResultEx GenerateKeyEx(ref byte seed, uint seedSize, uint securityLevel, ref sbyte variant, ref byte key, ushort maxKeySize, ref uint keySize)
        {
            if (seedSize > maxKeySize)
            {
                return VKeyGenResultEx.VKeyGenResultEx_KeyBufferTooSmall;
            }

            fixed (byte* seedBytes = &seed)
            fixed (sbyte* variantBytes = &variant)
            fixed (byte* keyBytes = &key)
            {
                for (int i = 0; i < seedSize; i++)
                {
                    keyBytes[i] = (byte)~(seedBytes[i] ^ variantBytes[i % 2] ^ (securityLevel + i));
                }
            }

            keySize = seedSize;
            return VKeyGenResultEx.VKeyGenResultEx_Ok;
        }
    }
}
