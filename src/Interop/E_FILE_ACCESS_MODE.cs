namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDFドキュメントを開く際のアクセスモード（| で組み合わせて uint で渡す）
    /// </summary>
    public enum E_FILE_ACCESS_MODE : uint
    {
        /// <summary>読み込み</summary>
        READ = 0x1,

        /// <summary>書き込み</summary>
        WRITE = 0x2,

        /// <summary>既存ファイルへの上書きを許可</summary>
        OVER_WRITE = 0x4,
    }
}
