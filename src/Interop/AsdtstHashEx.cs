/*
 * Native hash record with fixed inline buffers: an OID string of up to 128 characters and a
 * 128-byte digest array. hashedMessageLen says how many bytes are used, for example 32 for
 * SHA-256.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// ハッシュの情報を格納
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTHashEx
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string hashAlgorithmOid; /**< ハッシュアルゴリズムのOID */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] hashedMessage; /**< ハッシュ済みのデータ */
        public uint hashedMessageLen; /**< ハッシュ済みのデータ長 */
    }
}
