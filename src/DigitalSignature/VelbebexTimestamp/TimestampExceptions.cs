/*
 * Gives each setup failure in the timestamp flow its own exception type with a fixed numeric
 * ErrorCode from AsdtstErrorCode, the same extended codes that ErrorMessage maps to Japanese
 * texts. Callers can catch TimestampException once and read ErrorCode, or catch a subtype for
 * finer handling. BESClient.Sign throws several of these before any token request is sent, while
 * failed requests themselves come back as return codes rather than exceptions. Each subtype
 * repeats the three standard constructors, passing message and inner exception unchanged to
 * Exception.
 */
using System;
using System.Runtime.Serialization;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <inheritdoc />
    /// <summary>
    /// タイムスタンプクライアント共通のエラーメッセージ
    /// エラーコード表記毎のメッセージはアマノタイムスタンプサービス仕様書を参考に記載
    /// </summary>
    public abstract class TimestampException : Exception
    {
        /// <summary>
        /// Being abstract, this forces every subclass to supply a code. Each override is an
        /// expression-bodied getter returning a constant, so the code depends only on the type,
        /// never on the constructor or message used.
        /// </summary>
        public abstract int ErrorCode { get; }

        /// <inheritdoc />
        public TimestampException() { }

        /// <inheritdoc />
        public TimestampException(string message) : base(message) { }

        /// <inheritdoc />
        public TimestampException(string message, Exception inner) : base(message, inner) { }
    }
    
    /// <inheritdoc />
    /// <summary>
    /// タイムスタンプ秒制限の同期掘り失敗
    /// </summary>
    public class SyncTSException : TimestampException
    {
        /// <summary>
        /// Sign throws this when the per-process interval context cannot be created, keeping the
        /// original error as the inner exception.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.SYNC_TS_ERROR;

        /// <inheritdoc />
        public SyncTSException() { }

        /// <inheritdoc />
        public SyncTSException(string message) : base(message) { }

        /// <inheritdoc />
        public SyncTSException(string message, Exception inner) : base(message, inner) { }
        protected SyncTSException(SerializationInfo info, StreamingContext context) { }
    }

    /// <inheritdoc />
    /// <summary>
    /// WindowsアプリケーションでのAPIの引数に指定するハッシュハンドルの生成に失敗
    /// </summary>
    public class HashCreateException : TimestampException
    {
        /// <summary>
        /// Sign throws this with an empty message, so the useful detail is only in the inner
        /// exception from the hash creation.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.HASH_CREATE_ERROR;

        /// <inheritdoc />
        public HashCreateException() { }

        /// <inheritdoc />
        public HashCreateException(string message) : base(message) { }

        /// <inheritdoc />
        public HashCreateException(string message, Exception inner) : base(message, inner) { }
        protected HashCreateException(SerializationInfo info, StreamingContext context) { }
    }

    /// <inheritdoc />
    /// <summary>
    /// タイムスタンプトークン取得APIの出力の受取場であるレスポンスの作成失敗
    /// </summary>
    public class TimeStampResponseCreateException : TimestampException
    {
        /// <summary>
        /// Sign uses this when creating the response buffer fails, with a message naming
        /// TSResponse.Create.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.CREATE_RESPONSE_API_ERROR;

        /// <inheritdoc />
        public TimeStampResponseCreateException() { }

        /// <inheritdoc />
        public TimeStampResponseCreateException(string message) : base(message) { }

        /// <inheritdoc />
        public TimeStampResponseCreateException(string message, Exception inner) : base(message, inner) { }
        protected TimeStampResponseCreateException(SerializationInfo info, StreamingContext context) { }
    }

    /// <inheritdoc />
    /// <summary>
    /// 入力ファイルオープン失敗
    /// </summary>
    public class InputFileOpenException : TimestampException
    {
        /// <summary>
        /// Sign wraps every failure of the input existence check in this type, again with an empty
        /// message and the cause as inner exception.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.INPUT_FILE_OPEN_ERROR;

        /// <inheritdoc />
        public InputFileOpenException() { }

        /// <inheritdoc />
        public InputFileOpenException(string message) : base(message) { }

        /// <inheritdoc />
        public InputFileOpenException(string message, Exception inner) : base(message, inner) { }
        protected InputFileOpenException(SerializationInfo info, StreamingContext context) { }
    }

    /// <inheritdoc />
    /// <summary>
    /// 出力ファイルオープン失敗
    /// </summary>
    public class OutputFileOpenException : TimestampException
    {
        /// <summary>
        /// Sign reports a null or malformed output path with ArgumentNullException or
        /// ArgumentException, and uses this type when the token can't be written to the path.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.OUTPUT_FILE_OPEN_ERROR;
        
        /// <inheritdoc />
        public OutputFileOpenException() { }

        /// <inheritdoc />
        public OutputFileOpenException(string message) : base(message) { }

        /// <inheritdoc />
        public OutputFileOpenException(string message, Exception inner) : base(message, inner) { }
        protected OutputFileOpenException(SerializationInfo info, StreamingContext context) { }
    }
    
    /// <inheritdoc />
    /// <summary>
    /// ライセンスファイル読み込み準備失敗
    /// </summary>
    public class LicenseFileLoadException : TimestampException
    {
        /// <summary>
        /// Sign throws this when the license file load returns anything but success, putting the
        /// call name and its result text in the message.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.SET_LICENSEFILE_ERROR;

        /// <inheritdoc />
        public LicenseFileLoadException() { }

        /// <inheritdoc />
        public LicenseFileLoadException(string message) : base(message) { }

        /// <inheritdoc />
        public LicenseFileLoadException(string message, Exception inner) : base(message, inner) { }
        protected LicenseFileLoadException(SerializationInfo info, StreamingContext context) { }
    }

    /// <inheritdoc />
    /// <summary>
    /// Basic認証用のユーザ情報設定失敗
    /// </summary>
    public class AuthUserBasicSetException : TimestampException
    {
        /// <summary>
        /// This is the basic-auth counterpart of LicenseFileLoadException, thrown when
        /// SetBasicAuthUser does not return success.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.SET_BASIC_AUTH_USER_ERROR;

        /// <inheritdoc />
        public AuthUserBasicSetException() { }

        /// <inheritdoc />
        public AuthUserBasicSetException(string message) : base(message) { }

        /// <inheritdoc />
        public AuthUserBasicSetException(string message, Exception inner) : base(message, inner) { }
        protected AuthUserBasicSetException(SerializationInfo info, StreamingContext context) { }
    }
    
    /// <inheritdoc />
    /// <summary>
    /// プロキシ情報反映用のハンドル作成失敗
    /// </summary>
    public class ProxyHandleCreateException : TimestampException
    {
        /// <summary>
        /// This shares SET_PROXY_ERROR with ProxySetException, so the two are told apart only by
        /// type, not by ErrorCode.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.SET_PROXY_ERROR;

        /// <inheritdoc />
        public ProxyHandleCreateException() { }

        /// <inheritdoc />
        public ProxyHandleCreateException(string message) : base(message) { }

        /// <inheritdoc />
        public ProxyHandleCreateException(string message, Exception inner) : base(message, inner) { }
        protected ProxyHandleCreateException(SerializationInfo info, StreamingContext context) { }
    }
    
    /// <inheritdoc />
    /// <summary>
    /// プロキシ情報設定失敗
    /// </summary>
    public class ProxySetException : TimestampException
    {
        /// <summary>
        /// Sign throws this when ASDTSTSetProxy fails; the message holds the call name and the raw
        /// return value.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.SET_PROXY_ERROR;

        /// <inheritdoc />
        public ProxySetException() { }

        /// <inheritdoc />
        public ProxySetException(string message) : base(message) { }

        /// <inheritdoc />
        public ProxySetException(string message, Exception inner) : base(message, inner) { }
        protected ProxySetException(SerializationInfo info, StreamingContext context) { }
    }
    
    /// <inheritdoc />
    /// <summary>
    /// パスワード管理EXE呼び出し失敗
    /// </summary>
    public class PasswordManagerException : TimestampException
    {
        /// <summary>
        /// This shares PASSWORD_SET_ERROR with PasswordHandleCreateException, so both map to the
        /// same text in ErrorMessage.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.PASSWORD_SET_ERROR;

        /// <inheritdoc />
        public PasswordManagerException() { }

        /// <inheritdoc />
        public PasswordManagerException(string message) : base(message) { }

        /// <inheritdoc />
        public PasswordManagerException(string message, Exception inner) : base(message, inner) { }
        protected PasswordManagerException(SerializationInfo info, StreamingContext context) { }
    }
    
    /// <inheritdoc />
    /// <summary>
    /// パスワード設定用のハンドル取得失敗
    /// </summary>
    public class PasswordHandleCreateException : TimestampException
    {
        /// <summary>
        /// This has the same code as PasswordManagerException, so only the type tells a handle
        /// failure from a manager failure.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.PASSWORD_SET_ERROR;

        /// <inheritdoc />
        public PasswordHandleCreateException() { }

        /// <inheritdoc />
        public PasswordHandleCreateException(string message) : base(message) { }

        /// <inheritdoc />
        public PasswordHandleCreateException(string message, Exception inner) : base(message, inner) { }
        protected PasswordHandleCreateException(SerializationInfo info, StreamingContext context) { }
    }
    
    /// <inheritdoc />
    /// <summary>
    /// タイムスタンプトークン一覧取得用のハンドル作成失敗
    /// </summary>
    public class TimestampListCreateException : TimestampException
    {
        /// <summary>
        /// This maps to GET_TS_LIST_ERROR, whose table text reports that retrieving the timestamp
        /// list failed.
        /// </summary>
        public override int ErrorCode => AsdtstErrorCode.GET_TS_LIST_ERROR;

        /// <inheritdoc />
        public TimestampListCreateException() { }

        /// <inheritdoc />
        public TimestampListCreateException(string message) : base(message) { }

        /// <inheritdoc />
        public TimestampListCreateException(string message, Exception inner) : base(message, inner) { }
        protected TimestampListCreateException(SerializationInfo info, StreamingContext context) { }
    }
}
