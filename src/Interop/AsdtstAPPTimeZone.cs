/*
 * Sign sets only timezone_id, from TimeZoneId, so timezone_difference stays 0 in every Create
 * call.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// タイムゾーン情報の格納
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTAPPTimeZone
    {
        public uint timezone_id; /**< 都市のタイムゾーンID */
        public int timezone_difference; /**< 協定世界時（UTC）との差分時間 */
    }
}
