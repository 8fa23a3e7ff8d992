/*
 * Reads UI strings and font settings through DtermDictionary.dll. ReadMessageFile registers a main
 * and a fallback message file, and GetMessageString then looks keys up, returning the key itself
 * when a lookup is unavailable or throws. GetMessageFont builds a Font from a key plus the .size,
 * .bold and .italic keys. It treats a lookup that returns its own key as missing and falls back to
 * built-in defaults when anything throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    public static class MessageUtil
    {
        /// <summary>
        /// Both must be set before ReadMessageFile.
        /// </summary>
        public static string MainMessageFileName = string.Empty;
        public static string SubMessageFileName = string.Empty;

        #region DLLのインポート

        /// <summary>
        /// 複数のメッセージファイルを指定します。
        /// </summary>
        /// <param name="file">メインメッセージファイル</param>
        /// <param name="fallback">サブメッセージファイル</param>
        /// <returns>0=失敗、0以外=成功</returns>
        [DllImport("DtermDictionary.dll",
             EntryPoint = "CDtermSetDefaultDictionaryFlieA",
             CharSet = CharSet.Ansi)]
        private static extern int DtermSetDefaultDictionaryFile(
            [MarshalAs(UnmanagedType.LPStr)] string file,
            [MarshalAs(UnmanagedType.LPStr)] string fallback);

        /// <summary>
        /// <para>メッセージファイルのメッセージを取得します。</para>
        /// <para>複数のメッセージファイルを指定した場合、メインメッセージファイル が優先されます。</para>
        /// </summary>
        /// <param name="key">メッセージファイルと比較するキー情報</param>
        /// <returns>ポインタのメッセージの内容、取得に失敗した場合は""</returns>
        [DllImport("DtermDictionary.dll",
             EntryPoint = "CDtermDictLookupA",
             CharSet = CharSet.Ansi)]
        private static extern IntPtr DtermDictLookup(
            [MarshalAs(UnmanagedType.LPStr)] string key);

        /// <summary>
        /// <para>メッセージファイルのメッセージが存在するか調べます。</para>
        /// </summary>
        /// <param name="key">メッセージファイルと比較するキー情報</param>
        /// <returns>0=実行する前に失敗、1=成功</returns>
        [DllImport("DtermDictionary.dll",
             EntryPoint = "CDtermDictIsAvailA",
             CharSet = CharSet.Ansi)]
        private static extern int DtermDictIsAvail(
            [MarshalAs(UnmanagedType.LPStr)] string key);

        #endregion

        /// <summary>
        /// Fallback font values; defaultFontBold and defaultFontItalic are only read in the catch
        /// block of GetMessageFont.
        /// </summary>
        private static string defaultFont = "Arial";
        private static float defaultFontSize = 9;
        private static bool defaultFontBold = false;
        private static bool defaultFontItalic = false;

        /// <summary>
        /// Appended to a font key; for key "X" the lookups are "X.size", "X.bold" and "X.italic".
        /// </summary>
        private const string fontSizeExtension = ".size";
        private const string fontBoldExtension = ".bold";
        private const string fontItalicExtension = ".italic";

        /// <summary>
        /// メッセージファイルをセットします
        /// </summary>
        public static void ReadMessageFile()
        {
            // Unless both files exist, nothing is registered, and the method returns without
            // error.
            if (System.IO.File.Exists(SubMessageFileName) == false)
            {
                return;
            }

            if (System.IO.File.Exists(MainMessageFileName) == false)
            {
                return;
            }

            DtermSetDefaultDictionaryFile(MainMessageFileName, SubMessageFileName);
        }

        /// <summary>
        /// メッセージファイルから文言を取得します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>メッセージ文字列</returns>
        public static string GetMessageString(string key)
        {
            // The key doubles as the not-found result, which GetMessageFont relies on.
            string result = key;
            try
            {
                // Only a result of exactly 1 leads to a lookup. A missing DLL or entry point
                // throws and is swallowed below.
                int isAvail = DtermDictIsAvail(key);
                if (isAvail == 1)
                {
                    IntPtr ret = DtermDictLookup(key);
                    // A zero pointer from the lookup makes the result null rather than the key.
                    result = Marshal.PtrToStringAnsi(ret);
                }
            }
            catch (Exception)
            {
                // メッセージファイルが読めないとき等
            }
            return result;
        }

        /// <summary>
        /// メッセージファイルからフォント情報を取得し、Fontインスタンスを返します。
        /// </summary>
        /// <param name="fontKey">フォントキー</param>
        /// <returns>フォントインスタンス</returns>
        public static Font GetMessageFont(string fontKey)
        {
            Font result;
            try
            {
                string fontName = MessageUtil.GetMessageString(fontKey);
                // A result equal to the key means the entry was not found.
                if (fontName == fontKey)
                {
                    fontName = defaultFont;
                }

                string fontSize = MessageUtil.GetMessageString(fontKey + fontSizeExtension);
                float size = defaultFontSize;
                if (fontSize != fontKey + fontSizeExtension)
                {
                    // Parsed with the current culture. Text such as "large" throws
                    // FormatException, and the catch then returns the default font.
                    size = Convert.ToSingle(fontSize);
                }

                FontStyle style = FontStyle.Regular;
                string fontBold = MessageUtil.GetMessageString(fontKey + fontBoldExtension);
                // Only the text "true", in any case, sets the style; any other value leaves it
                // off.
                if (fontBold != fontKey + fontBoldExtension
                    && fontBold.ToLower() == "true")
                {
                    style |= FontStyle.Bold;
                }
                string fontItalic = MessageUtil.GetMessageString(fontKey + fontItalicExtension);
                if (fontItalic != fontKey + fontItalicExtension
                    && fontItalic.ToLower() == "true")
                {
                    style |= FontStyle.Italic;
                }

                // The size is in pixels, not points; for example, "12" gives a 12-pixel font.
                result = new Font(fontName, size, style, GraphicsUnit.Pixel);
            }
            catch (Exception)
            {
                // With both default flags false, this fallback is a 9-pixel regular Arial.
                FontStyle style = FontStyle.Regular;
                if (defaultFontBold)
                {
                    style |= FontStyle.Bold;
                }
                if(defaultFontItalic)
                {
                    style |= FontStyle.Italic;
                }
                result = new Font(defaultFont, defaultFontSize, style, GraphicsUnit.Pixel);
            }
            return result;
        }
    }
}
