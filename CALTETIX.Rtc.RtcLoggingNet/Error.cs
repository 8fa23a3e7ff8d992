namespace CALTETIX.Rtc.RtcLoggingNet
{
    public class Error
    {
        /// <summary>
        /// エラーコード定義
        /// 成功
        /// </summary>
        public const int NO_ERROR                           =  0;

        /// <summary>
        /// エラーコード定義
        /// 共通モジュール共通エラー領域
        /// </summary>
        public const int COMMON                             =  0x0E000000;

        /// <summary>
        /// エラーコード定義
        /// アプリケーション固有エラー領域（sphone)
        /// </summary>
        public const int SPHONE                             =  0x10000000;


        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（共通エラー）
        /// </summary>
        public const int FILE_COMMON                        =  0x00101000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（open(2)）
        /// </summary>
        public const int FILE_OPEN                          =  0x00102000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（read(2)）
        /// </summary>
        public const int FILE_READ                          =  0x00103000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（write(2)）
        /// </summary>
        public const int FILE_WRITE                         =  0x00104000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（close(2)）
        /// </summary>
        public const int FILE_CLOSE                         =  0x00105000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（mkdir(2)、zip作成含む）
        /// </summary>
        public const int FILE_MAKE                          =  0x00106000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（rename(2)）
        /// </summary>
        public const int FILE_RENAME                        =  0x00107000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（remove(2)、rmdir(2)、zip削除含む）
        /// </summary>
        public const int FILE_DELETE                        =  0x00108000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（存在しないファイルアクセス）
        /// </summary>
        public const int FILE_NOTEXIST                      =  0x00109000;

        /// <summary>
        /// エラーコード定義
        /// ファイル入出力エラー領域（ファイル未アクセス）
        /// </summary>
        public const int FILE_ACCESS                        =  0x0010A000;

        /// <summary>
        /// エラーコード定義
        /// メモリ管理エラー領域（共通エラー）
        /// </summary>
        public const int MEMORY_COMMON                      =  0x00201000;

        /// <summary>
        /// エラーコード定義
        /// メモリ管理エラー領域（malloc(3ｊ)）
        /// </summary>
        public const int MEMORY_ALLOC                       =  0x00202000;

        /// <summary>
        /// エラーコード定義
        /// メモリ管理エラー領域（realloc(3ｊ)）
        /// </summary>
        public const int MEMORY_EXPAND                      =  0x00203000;

        /// <summary>
        /// エラーコード定義
        /// メモリ管理エラー領域（new）
        /// </summary>
        public const int MEMORY_NEW                         =  0x00204000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（共通エラー）
        /// </summary>
        public const int COMMUNICATION_COMMON               =  0x00301000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（通信初期化）
        /// </summary>
        public const int COMMUNICATION_INIT                 =  0x00302000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（通信先URL）
        /// </summary>
        public const int COMMUNICATION_URL                  =  0x00303000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（要求/応答データ）
        /// </summary>
        public const int COMMUNICATION_DATA                 =  0x00304000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（コネクション確立）
        /// </summary>
        public const int COMMUNICATION_CONNECT              =  0x00305000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（APサーバ/MCP API要求）
        /// </summary>
        public const int COMMUNICATION_REQUEST              =  0x00306000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（APサーバ/MCP API応答）
        /// </summary>
        public const int COMMUNICATION_RESPONSE             =  0x00307000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（HTTPエラー）
        /// </summary>
        public const int COMMUNICATION_HTTP                 =  0x00308000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（コネクション手断）
        /// </summary>
        public const int COMMUNICATION_DISCONNECT           =  0x00309000;

        /// <summary>
        /// エラーコード定義
        /// 通信処理エラー領域（コネクション解放）
        /// </summary>
        public const int COMMUNICATION_FINISH               =  0x0030A000;

        /// <summary>
        /// エラーコード定義
        /// 認可処理エラー領域（CA/CP認証共通エラー）
        /// </summary>
        public const int AUTHORIZE_COMMON                   =  0x00401000;

        /// <summary>
        /// エラーコード定義
        /// 認可処理エラー領域（CA/CPアクセス制御）
        /// </summary>
        public const int AUTHORIZE_ACCESS                   =  0x00402000;

        /// <summary>
        /// エラーコード定義
        /// 認可処理エラー領域（CA/CPにて認可続行、DB書込み不可）
        /// </summary>
        public const int AUTHORIZE_OK_DBINSERT_NG           =  0x00403000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（共通エラー）
        /// </summary>
        public const int DB_COMMON                          =  0x00501000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（DBオープン処理）
        /// </summary>
        public const int DB_DBOPEN                          =  0x00502000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（テーブルオープン処理）
        /// </summary>
        public const int DB_TABLEOPEN                       =  0x00503000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（DB登録操作処理）
        /// </summary>
        public const int DB_INSERT                          =  0x00504000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（DB変更操作処理）
        /// </summary>
        public const int DB_UPDATE                          =  0x00505000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（DB参照操作処理）
        /// </summary>
        public const int DB_SEARCH                          =  0x00506000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（DB削除操作処理）
        /// </summary>
        public const int DB_DELETE                          =  0x00507000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（テーブルクローズ処理）
        /// </summary>
        public const int DB_TABLECLOSE                      =  0x00508000;

        /// <summary>
        /// エラーコード定義
        /// DB操作処理エラー領域（DBクローズ処理）
        /// </summary>
        public const int DB_DBCLOSE                         =  0x00509000;

        /// <summary>
        /// エラーコード定義
        /// 画面表示処理エラー領域（共通エラー）
        /// </summary>
        public const int UI_COMMON                          =  0x00601000;

        /// <summary>
        /// エラーコード定義
        /// 画面表示処理エラー領域（画面表示）
        /// </summary>
        public const int UI_DISPLAY                         =  0x00602000;

        /// <summary>
        /// エラーコード定義
        /// 画面表示処理エラー領域（画面操作）
        /// </summary>
        public const int UI_OPERATION                       =  0x00603000;

        /// <summary>
        /// エラーコード定義
        /// データ整合性エラー領域（共通エラー）
        /// </summary>
        public const int DATA_COMMON                        =  0x00701000;

        /// <summary>
        /// エラーコード定義
        /// データ整合性エラー領域（データ書式不正）
        /// </summary>
        public const int DATA_FORMAT                        =  0x00702000;

        /// <summary>
        /// エラーコード定義
        /// データ整合性エラー領域（データ未取得）
        /// </summary>
        public const int DATA_NOVALUE                       =  0x00703000;

        /// <summary>
        /// エラーコード定義
        /// データ整合性エラー領域（データ値範囲外）
        /// </summary>
        public const int DATA_OUTOFRANGE                    =  0x00704000;

        /// <summary>
        /// エラーコード定義
        /// データ整合性エラー領域（データ型不正）
        /// </summary>
        public const int DATA_TYPE                          =  0x00705000;

        /// <summary>
        /// エラーコード定義
        /// データ整合性エラー領域（データ不正）
        /// </summary>
        public const int DATA_INVALID                       =  0x00706000;

        /// <summary>
        /// エラーコード定義
        /// アプリ共通エラー領域（共通エラー）
        /// </summary>
        public const int GENERAL_COMMON                     =  0x00F01000;

        /// <summary>
        /// エラーコード定義
        /// アプリ共通エラー領域（設定エラー）
        /// </summary>
        public const int GENERAL_SETTING                    =  0x00F02000;

        /// <summary>
        /// エラーコード定義
        /// アプリ共通エラー領域（データ異常エラー）
        /// </summary>
        public const int GENERAL_DATA                       =  0x00F03000;

        /// <summary>
        /// エラーコード定義
        /// アプリ共通エラー領域（呼制御エラー）
        /// </summary>
        public const int GENERAL_CALL                       =  0x00F04000;

        /// <summary>
        /// エラーコード定義
        /// アプリ共通エラー領域（関数引数エラー）
        /// </summary>
        public const int GENERAL_PARAMETER                  =  0x00F05000;

        /// <summary>
        /// [0x0E000000+FILE_READ+0x01]
        /// ログ出力設定成功 返却値(R_PRM_LOG)
        /// </summary>
        public const int COMMON_FILE_READ_LOG               =  0x0E103001;

        /// <summary>
        /// [0x0E000000+GENERAL_SETTING+0x13]
        /// （アプリログ）setLogPropertyで、呼出し前に、
        /// 親APにて、loginexecが実行されていない場合に発生。
        /// なお、初期状態であるためPropertyが取得できずWarn。
        /// </summary>
        public const int COMMON_GENERAL_SETTING_NOLOGINFO   = 0x0EF02013;

        /// <summary>
        /// [0x0E000000+GENERAL_SETTING+0x14]
        /// （アプリログ）loginexecで親APが実行され、
        /// ログイン状態だが呼出し前にlogoutexecが実行され
        /// ログイン状態が終了しているにも関わらず実行した場合に発生。
        /// なお、初期状態であるため、Warn。
        /// </summary>
        public const int COMMON_GENERAL_SETTING_EXISTLOGOUT = 0x0EF02014;

        /// <summary>
        /// [0x0E000000+GENERAL_PARAMETER+0x19]
        /// （アプリログ）
        /// setLogPropertyで、Propertyに設定されているパラメータの
        /// サイズが不正なためWarn。
        /// </summary>
        public const int COMMON_GENERAL_PARAMETER_LOGFILE  =  0x0EF05019;

    }
}
