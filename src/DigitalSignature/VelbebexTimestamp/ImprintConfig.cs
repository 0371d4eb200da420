/*
 * Holds the settings for the visible timestamp mark on a PDF page and converts them into the
 * native ASDTSTPDFImprint struct. Visible is fixed at construction, while the other values stay
 * settable and are read only by CreateNativeImprint.
 */
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// タイムスタンプの印影情報を保持するクラス
    /// </summary>
    public class ImprintConfig
    {
        /// <summary>
        /// 印影を表示するか否かを返却します。
        /// </summary>
        public bool Visible { get; }
        /// <summary>
        /// 印影の種類を取得または設定します
        /// </summary>
        public int Type { get; set; } = 2;
        /// <summary>
        /// 透過度を取得または設定します
        /// </summary>
        public int Transparency { get; set; }
        /// <summary>
        /// ページ番号を取得または設定します
        /// </summary>
        public int PageNumber { get; set; } 
        /// <summary>
        /// X座標を取得または設定します
        /// </summary>
        public uint PointPositionX { get; set; } 
        /// <summary>
        /// Y座標を取得または設定します。
        /// </summary>
        public uint PointPositionY { get; set; } 
        /// <summary>
        /// 単位を取得または設定します。
        /// </summary>
        public uint PointUnit { get; set; } = 1u;
        /// <summary>
        /// 原点形式を取得または設定します。
        /// </summary>
        public int PointOriginType = 1;
        /// <summary>
        /// 印影内の日付フォーマットを取得または設定します。
        /// </summary>
        public int DateFormat { get; set; } = 1;
        /// <summary>
        /// 印影内の時刻フォーマットを取得または設定します。
        /// </summary>
        public int TimeFormat { get; set; } = 1;
        /// <summary>
        /// リンカブル条件を指定するか否かを取得または設定します。
        /// </summary>
        public bool DisplayLinkable { get; set; }

        /// <summary>
        /// ImprintConfigのインスタンスを作成します
        /// </summary>
        /// <param name="visible">印影を表示するか否か</param>
        public ImprintConfig(bool visible)
        {
            // Visible has no setter, so switching the mark on or off needs a new instance; the
            // other properties keep their defaults until changed.
            Visible = visible;
        }

        /// <summary>
        /// ImprintConfig → ASDTSTPDFImprintに変換
        /// </summary>
        internal static ASDTSTPDFImprint CreateNativeImprint(ImprintConfig config)
        {
            //印影非表示
            if (config == null || !config.Visible) 
            {
                // A null config is treated like an invisible one: only imprint_type is set, to 1,
                // and every other field keeps its zero default, so the settings of a hidden config
                // are never read.
                return new ASDTSTPDFImprint()
                {
                    imprint_type = 1
                };
            }
            //印影表示
            else 
            {
                //データ準備
                int type = config.Type;
                // Every visible-case value is copied as is, with no range check here. ErrorMessage
                // holds texts for an invalid imprint type, transparency, origin, unit and date or
                // time format (3104 to 3109).
                int tranceparency = config.Transparency;
                int page = config.PageNumber;
                // Unit, origin type and both coordinates go together into one nested point struct;
                // PointOriginType is a public field rather than a property but is read the same
                // way.
                ASDTSTPDFDocPoint point = new ASDTSTPDFDocPoint()
                {
                    unit = config.PointUnit,
                    origin_type = config.PointOriginType,
                    x = config.PointPositionX,
                    y = config.PointPositionY
                };
                int dateFormat = config.DateFormat;
                int timeFormat = config.TimeFormat;
                // The native struct takes an int flag, so the bool becomes 1 for true and 0 for
                // false.
                int linkable = config.DisplayLinkable ? 1 : 0;
                
                //印影設定返却
                return new ASDTSTPDFImprint()
                {
                    imprint_type = type,
                    tranceparency = tranceparency,
                    page = page,
                    point = point,
                    date_format_no = dateFormat,
                    time_format_no = timeFormat,
                    need_linkable = linkable
                };
            }
        }
    }
}
