namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 作成ポリシーを定義したもの
    /// </summary>
    public enum E_TIMESTAMP_CREATION_POLICY
    {
        /**
         * @~japanese @brief CRL検証無し
         * @~english @brief No CRL verification
         */
        VERIFY_WITHOUT_CRL = 0,

        /**
         * @~japanese @brief タイムスタンプの信頼証明書のみによる検証を行います。
         * @~english @brief Verification is performed only with the reliability certificate of the time stamp.
         */
        VERIFY_TST_WITH_TSA_CERT_ALONE = 1,

        /**
         * @~japanese @brief プラットフォームポリシーによる真正性検証を行います。
         * @~english @brief Authenticity verification based on platform policy is performed.
         */
        VERIFY_WITH_PLATFORM_POLICY = 2
    }
}
