/*
 * Prepares Windows Forms save dialogs for meeting documents and checks save targets.
 * SetSaveFileFilter builds a suggested name through GetSaveFileName, then picks the default
 * extension and filter from the document's attribute and type, and keeps the document in the
 * dialog's Tag. CheckSaveFiles rejects a batch if any target path matches its source.
 */
using System;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
    public static class SaveFileUtil
    {
        /// <summary>
        /// Forced extension for whiteboard documents, and the suffix added to names without a dot.
        /// </summary>
        public const string SAVEEXTENSION_POWERPOINT = ".ppt";
        /// <summary>
        /// A label, then the pattern twice: label "X" with ".ppt" gives "X(*.ppt)|*.ppt||".
        /// </summary>
        private const string SAVEFILE_FILTER_FORMAT = "{0}(*{1})|*{1}||";
        /// <summary>
        /// Windows path limit; combined paths this long or longer are shortened.
        /// </summary>
        private const int MAX_PATH = 260;
        /// <summary>
        /// 保存対象ドキュメントのチェック処理
        /// </summary>
        /// <param name="saveInfos"></param>
        /// <returns></returns>
        public static bool CheckSaveFiles(SaveDocumentInfo[] saveInfos)
        {
            foreach (SaveDocumentInfo saveInfo in saveInfos)
            {
                // Returns false as soon as any target equals its source document, ignoring case
                // as Windows paths do.
                if (saveInfo.FileName.Equals(saveInfo.SaveDocInfo.BaseDocument, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        public static void SetSaveFileFilter(DocumentInfo docInfo, ref System.Windows.Forms.SaveFileDialog saveFileDialog)
        {
            // The suggested name is the display name plus the base document's extension, shortened
            // if the full path would be too long.
            string fileName = GetSaveFileName(saveFileDialog.InitialDirectory, docInfo.DocName + System.IO.Path.GetExtension(docInfo.BaseDocument));
            saveFileDialog.FileName = fileName;
            saveFileDialog.Tag = docInfo;

            string savePath = System.IO.Path.Combine(saveFileDialog.InitialDirectory, fileName);
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(savePath);
            // Extension taken from the chosen name with its dot, e.g. ".doc" for "a.doc", then
            // used as default extension and filter pattern.
            string fileExtension = fileInfo.Extension;

            // Whiteboard documents are checked first, so they always get the .ppt filter whatever
            // their type. Other documents reuse the suggested name's own extension, and any type
            // besides PowerPoint or Word throws.
            if (DocumentAttribute.WHITEBOARD.Equals(docInfo.Attribute))
            {
                saveFileDialog.DefaultExt = SAVEEXTENSION_POWERPOINT;
                saveFileDialog.Filter = string.Format(SAVEFILE_FILTER_FORMAT,
                    MessageUtil.GetMessageString(WhiteboardMessageKey.REGISTER_PPT_FILE),
                    SAVEEXTENSION_POWERPOINT);
            }
            else if (DocumentType.PowerPoint.Equals(docInfo.Type))
            {
                saveFileDialog.DefaultExt = fileExtension;
                saveFileDialog.Filter = string.Format(SAVEFILE_FILTER_FORMAT,
                    MessageUtil.GetMessageString(WhiteboardMessageKey.REGISTER_PPT_FILE),
                    fileExtension);
            }
            else if (DocumentType.Word.Equals(docInfo.Type))
            {
                saveFileDialog.DefaultExt = fileExtension;
                saveFileDialog.Filter = string.Format(SAVEFILE_FILTER_FORMAT,
                    MessageUtil.GetMessageString(WhiteboardMessageKey.REGISTER_WORD_FILE),
                    fileExtension);
            }
            else
            {
                throw new InvalidOperationException("Invalid document to save selected.");
            }
        }

        /// <summary>
        /// 保存可能なファイル名を取得する。
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public static string GetSaveFileName(string directory, string file)
        {
            string fileName = file;
            // A name with no dot gets .ppt appended, so "notes" becomes "notes.ppt".
            int sepIdx = fileName.LastIndexOf('.');
            if (sepIdx < 0)
            {
                fileName = (file + SAVEEXTENSION_POWERPOINT);
            }
            string savePath = System.IO.Path.Combine(directory, fileName);
            if (savePath.Length >= MAX_PATH)
            {
                int dirIdx = savePath.LastIndexOf('\\');
                string extension = savePath.Substring(savePath.LastIndexOf('.'));
                // Trace: directory "C:\d" gives dirIdx 4. With ".doc", fileLen = 260 - 5 - 4 - 1 =
                // 250, so the shortened path is 5 + 250 + 4 = 259 characters, one under MAX_PATH.
                int fileLen = MAX_PATH - (dirIdx + 1) - extension.Length - 1; //extensionの長さ分,ファイルパスから文字列数を減らす
                // Truncates the caller's original name, not the one with .ppt added, then
                // reattaches the extension taken from the combined path.
                fileName = file.Substring(0, fileLen) + extension;
            }
            return fileName;
        }
    }
 }
