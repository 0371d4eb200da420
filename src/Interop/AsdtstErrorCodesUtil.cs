/*
 * Turns a native error code into its AsdtstErrorCodes member name and returns true. An unknown
 * code falls back to its decimal text and returns false.
 */
using System;

namespace PDFTimestampTypeA.Interop
{
    public static class AsdtstErrorCodesUtil
    {
        /// <summary>
        /// TSAやUseTime呼び出しのエラーコードcodeを、enumでの文字列型に変換
        /// </summary>
        public static bool TryToStringParse(int number, out string value)
        {
            if (Enum.IsDefined(typeof(AsdtstErrorCodes), number))
            {
                value = ((AsdtstErrorCodes)number).ToString();
                return true;
            }
            value = number.ToString();
            return false;
        }
    }
}
