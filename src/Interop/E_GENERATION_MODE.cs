namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 付与後の処理方式
    /// </summary>
    public enum E_GENERATION_MODE
    {
        /**
         * @~japanese @brief 処理を実行します。従来版と同じ動作を保証します。
         * @~english @brief Execute the process. Guarantee the same behavior as the conventional version.
         */
        NORMAL = 0,

        /**
         * @~japanese @brief (資料対策)時刻を取得します。ファイル処理を行わないので取得時間が減ります。
         * @~english @brief (Material countermeasure) The time is acquired. The acquisition time is reduced because no file processing is performed.
         */
        GET_TIMESTAMP_ONLY,

        /**
         * @~japanese @brief (資料対策)リクエストを作成します。ファイル処理を行わないので取得時間が減ります。
         * @~english @brief (Material countermeasure) The request is created. The acquisition time is reduced because no file processing is performed.
         */
        GET_TIMESTAMP_REQUEST
    }
}
