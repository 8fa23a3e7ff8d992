/*
 * Reads a file chunk by chunk to divide it, or rebuilds a file by appending chunks to a temporary
 * file named after it plus TempFileExt, then renaming that file once FileSize bytes are in. A
 * caller opens it with OpenDivideFile or OpenRestoreFile and may call SetRestart before the first
 * divide read. It then calls WorkNext until IsCompleted is true, and finally CloseFile or Dispose,
 * which renames a finished restore and deletes an unfinished one. Interrupt instead closes the
 * stream and keeps the partial temporary file, so a later OpenRestoreFile appends after the bytes
 * already there. Methods touching the stream or state lock on the instance.
 */
using System;
using System.IO;

namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    /// <summary>
    /// 分割/復元を行うクラス
    /// </summary>
    public class FileBuilder : IDisposable
    {
        // 今現在行っている作業
        private FileBuilderWork workType;
        // 対象ファイルのパス
        private string filePath;
        // 対象ファイルのストリーム
        private FileStream fileStrm;
        // ファイルのサイズ
        private long fileSize;
        // 現在の読み取り・書込みの位置
        private long position;
        // このクラスに行わせた作業が完了しているか
        private bool completed;
        // 元に戻すファイルの拡張子 (Restore時に有効)
        private string tempFileExt;
        // 復元途中ファイルを非表示にするかどうか (Restore時に有効)
        private bool tempFileHide;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath"></param>
        public FileBuilder(string filePath)
        {
            // Only the path is stored; no file is opened until one of the Open methods runs.
            workType = FileBuilderWork.None;
            this.filePath = filePath;
            fileStrm = null;
            fileSize = 0;
            position = 0;
            completed = false;
            // GetOriginalPath and GetTemplatePath, and through them Complete and CancelWork,
            // derive paths from this extension. Changing it while a restore is open makes them
            // look for a different file than the one being written.
            tempFileExt = ".fttemp";
            tempFileHide = true;
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            CloseFile();
        }

        /// <summary>
        /// 作業内容
        /// </summary>
        public FileBuilderWork WorkType
        {
            get
            {
                return workType;
            }
        }

        /// <summary>
        /// ファイルのパス
        /// </summary>
        public string FilePath
        {
            get
            {
                return this.filePath;
            }
        }

        /// <summary>
        /// ファイルのサイズ
        /// </summary>
        public long FileSize
        {
            get
            {
                return fileSize;
            }
        }

        /// <summary>
        /// 現在の読み取り・書込み位置
        /// </summary>
        public long Position
        {
            get
            {
                return position;
            }
        }

        /// <summary>
        /// 作業が完了しているかどうか
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return completed;
            }
        }

        /// <summary>
        /// 元に戻す(復元)ファイルの拡張子
        /// (Restore時に有効)
        /// </summary>
        public string TempFileExt
        {
            get
            {
                return tempFileExt;
            }
            set
            {
                tempFileExt = value;
            }
        }
        
        /// <summary>
        /// 復元途中ファイルを非表示にするかどうか
        /// (Restore時に有効)
        /// </summary>
        public bool TempFileHide
        {
            get
            {
                return tempFileHide;
            }
            set
            {
                tempFileHide = value;
            }
        }

        /// <summary>
        /// ファイルが開かれているかどうか
        /// </summary>
        public bool IsOpend
        {
            get
            {
                if (fileStrm != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 復元元ファイルのパスを取得
        /// 復元中のファイルであってもそうでなくても、あり得るファイルのパスを返します。(取得できなければnull)
        /// </summary>
        /// <returns></returns>
        public string GetOriginalPath()
        {
            lock (this)
            {
                try
                {
                    FileInfo fi = new FileInfo(filePath);

                    // For example, dir\a.txt is returned as it is and dir\a.txt.fttemp becomes
                    // dir\a.txt; a path FileInfo rejects throws, and null is returned.
                    if (!fi.Name.EndsWith(tempFileExt))
                    {
                        return filePath;
                    }
                    else
                    {
                        string name = fi.Name;
                        // Only the trailing extension is removed.
                        name = name.Substring(0, name.Length - tempFileExt.Length);
                        return Path.Combine(fi.DirectoryName, name);
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 復元元ファイルのテンプレートファイルのパスを取得
        /// 現在はtempFileExtで指定された拡張子をつけるのみ。
        /// 復元対象ファイルがテンプレートファイルであるかどうかに関わらず、あり得る
        /// 復元元ファイルのテンプレートファイルのパスを返す。
        /// </summary>
        /// <returns></returns>
        public string GetTemplatePath()
        {
            lock (this)
            {
                try
                {
                    FileInfo fi = new FileInfo(filePath);
                    // A path already ending in the extension is returned unchanged, so the
                    // extension is never doubled; otherwise dir\a.txt becomes dir\a.txt.fttemp.
                    if (fi.Name.EndsWith(tempFileExt))
                    {
                        return filePath;
                    }

                    else
                    {
                        return Path.Combine(fi.DirectoryName, fi.Name + tempFileExt);
                    }
                }
                catch
                {
                    return null;
                }
            }

        }
        
        /// <summary>
        /// 分割を行うことを明示します。
        /// 対象のファイルが使用可能状態であることを確認して
        /// ファイルを開きます。
        /// </summary>
        /// <returns>開始できた場合はtrue、できなければfalse</returns>
        public bool OpenDivideFile()
        {
            // 対象のファイルが存在することを確認
            if (!File.Exists(filePath))
            {
                // Dividing needs an existing file and refuses one carrying the temporary
                // extension, so a file still being restored cannot be opened for dividing.
                return false;
            }
            // 復元ファイル名でないことの確認
            if (filePath.EndsWith(tempFileExt))
            {
                return false;
            }

            lock (this)
            {   // ファイルストリームを開く
                try
                {
                    // The mode is set before the open; if the FileStream constructor throws, the
                    // catch puts every field back to its initial value and false is returned.
                    this.workType = FileBuilderWork.Divide;
                    // FileShare.Read lets other readers open the file at the same time but keeps
                    // writers out while it is divided.
                    fileStrm = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    fileSize = fileStrm.Length;
                    position = 0;
                    completed = false;
                }
                catch
                {
                    this.workType = FileBuilderWork.None;
                    fileStrm = null;
                    fileSize = 0;
                    position = 0;
                    completed = false;
                    return false;
                }
                // An empty file is complete at once, so no WorkNext call is needed before closing.
                if (fileSize == 0)
                {
                    completed = true;
                }
            }

            // 状態のセット
            return true;
        }

        /// <summary>
        /// 復元を行うことを明示します。
        /// 復元元のファイルのテンプレートファイルを追記モードでオープンします。
        /// 存在しなければ生成します。
        /// また指定したファイルサイズを復元後のファイルサイズとします。
        /// </summary>
        /// <param name="fileSize"></param>
        public bool OpenRestoreFile(long fileSize)
        {
            string tempPath = GetTemplatePath();

            lock (this)
            {
                try
                {
                    this.workType = FileBuilderWork.Restore;
                    // Append creates the temporary file if it is missing and otherwise starts at
                    // its end, so position picks up the bytes already restored. A temporary file
                    // left with 4096 bytes by Interrupt resumes at 4096.
                    fileStrm = new FileStream(tempPath, FileMode.Append, FileAccess.Write);
                    // The expected final size comes from the caller, not from the file on disk.
                    this.fileSize = fileSize;
                    position = fileStrm.Position;
                    completed = false;
                }
                catch
                {
                    this.workType = FileBuilderWork.None;
                    fileStrm = null;
                    this.fileSize = 0;
                    position = 0;
                    completed = false;
                    return false;
                }
                // With a size of zero the restore is complete at once, so CloseFile renames the
                // empty temporary file to the original name.
                if (this.fileSize == 0)
                {
                    completed = true;
                }
            }

            return true;
        }

        /// <summary>
        /// オープンされているファイルの読み取り・書込み位置を再指定します。
        /// (分割)指定した位置からの読み取りの開始となります。
        /// このメソッドが呼ばれた時点で、すでに作業が開始されていた場合は
        /// 無効です。
        /// </summary>
        /// <param name="position"></param>
        public bool SetRestart(long position)
        {
            // Only an open divide can be restarted; a restore takes its position from the
            // temporary file's length instead.
            if (workType != FileBuilderWork.Divide || fileStrm == null)
            {
                return false;
            }

            lock (this)
            {
                // A restart is accepted only before anything has been read. For example,
                // SetRestart(8192) on a freshly opened file makes the next WorkNext read from byte
                // 8192, but the same call after one read returns false.
                if (this.position != 0 || fileStrm.Position != 0)
                {
                    return false;
                }
                try
                {
                    fileStrm.Position = position;
                    this.position = position;
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 次のデータ作業を行います。
        /// 分割の場合は次のデータ、復元の場合は、指定されたデータを復元している
        /// テンプレートファイルに書き込みます。
        /// 成功した場合はtrue、失敗した場合はfalseが返ります。
        /// </summary>
        public bool WorkNext(byte[] buffer)
        {
            lock (this)
            {
                // With no job, because the file was never opened or is already closed, neither
                // branch runs and false is returned.
                if (workType == FileBuilderWork.Divide)
                {
                    return WorkNextDivide(buffer);
                }
                else if (workType == FileBuilderWork.Restore)
                {
                    return WorkNextRestore(buffer);
                }
            }

            return false;
        }

        /// <summary>
        /// 続きの分割作業を行います。
        /// </summary>
        /// <returns></returns>
        private bool WorkNextDivide(byte[] buffer)
        {
            if (buffer == null)
            {
                return false;
            }

            try
            {
                // The bytes read land at the start of buffer, and position follows the stream.
                // completed turns true only on a read that returns 0. So a 10-byte file read with
                // a 4-byte buffer takes reads of 4, 4 and 2 bytes, and a fourth call sets
                // IsCompleted.
                int retSize = fileStrm.Read(buffer, 0, buffer.Length);
                if (retSize == 0)
                {
                    completed = true;
                }
                position = fileStrm.Position;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 続きの復元作業を行います。
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private bool WorkNextRestore(byte[] buffer)
        {
            if (buffer == null)
            {
                return false;
            }

            try
            {
                // 書込みがファイルサイズを超える場合、書込みサイズの調整
                long writeSize = buffer.Length;
                // The write is cut to the bytes still missing so the file never grows past
                // fileSize. With fileSize 10, position 8 and a 4-byte buffer, 2 bytes are written
                // and completed turns true. Once position equals fileSize, later calls write
                // nothing. The cast to int holds because writeSize never exceeds buffer.Length.
                if (writeSize > fileSize - position)
                {
                    writeSize = fileSize - position;
                }

                // After Interrupt the stream is null, so this throws inside the try and false is
                // returned.
                fileStrm.Write(buffer, 0, (int)writeSize);
                position = fileStrm.Position;
                if (position >= fileSize)
                {
                    completed = true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 中断
        /// (復元の場合のみ有効) 現在の復元作業を中断します。
        /// 中断した状態は、すでに復元されているファイルの状態を保持します。
        /// </summary>
        public void Interrupt()
        {
            lock (this)
            {
                // Only an open restore that is not yet complete can be interrupted; unlike
                // CancelWork, the partial temporary file is kept.
                if (workType == FileBuilderWork.Restore && fileStrm != null && !completed)
                {
                    string tempPath = GetTemplatePath();
                    FileInfo fi = new FileInfo(tempPath);
                    if (!fi.Exists)
                    {
                        // If the temporary file has vanished, the stream stays open and nothing
                        // changes.
                        return;
                    }

                    fileStrm.Close();
                    fileStrm = null;

                    // 隠しファイル属性を付け加える
                    if (tempFileHide)
                    {
                        // SetAttributes replaces the file's attributes with Hidden alone; Complete
                        // sets them back to Normal after the rename.
                        File.SetAttributes(tempPath, FileAttributes.Hidden);
                    }
                }
            }
        }

        /// <summary>
        /// 復元を取り消します。
        /// </summary>
        public void CancelWork()
        {
            lock (this)
            {
                // Does nothing unless a restore stream is open, so a temporary file kept by
                // Interrupt is not deleted here.
                if (workType == FileBuilderWork.Restore && fileStrm != null )
                {
                    string tempPath = GetTemplatePath();

                    FileInfo fi;
                    try
                    {
                        fi = new FileInfo(tempPath);
                        if (!fi.Exists)
                        {
                            return;
                        }
                    }
                    catch
                    {
                        return;
                    }
                
                    // The stream is closed first so the file is no longer held open by this
                    // instance when it is deleted.
                    fileStrm.Close();
                    fileStrm = null;

                    // 一時ファイルを削除
                    File.Delete(tempPath);
                }
            }
        }
    
        /// <summary>
        /// ファイルを閉じます。
        /// この時点で、分割作業であれば分割が完了していない状態であろうと
        /// ファイルのオープン状態は無効になります。
        /// </summary>
        public void CloseFile()
        {
            // completed settles a restore's outcome: a finished temporary file is renamed and an
            // unfinished one deleted. If either path returns early, the stream is still open and
            // is closed below. The state is then reset, so WorkNext returns false until a file is
            // opened again.
            if (workType == FileBuilderWork.Restore)
            {
                if (!completed)
                {
                    CancelWork();
                }
                else
                {
                    Complete();
                }
            }

            lock (this)
            {
                if (fileStrm != null)
                {
                    fileStrm.Close();
                    fileStrm = null;
                }
                workType = FileBuilderWork.None;
                fileSize = 0;
                position = 0;
                completed = false;
            }
        }

        /// <summary>
        /// 復元を完了させます。
        /// テンプレートファイルを復元元のファイル名にリネームすることで、復元完了とします。
        /// </summary>
        private void Complete()
        {
            lock (this)
            {
                // Renaming needs an open restore stream; if the temporary file is gone it returns
                // with the stream still open, and CloseFile closes it afterwards.
                if (workType == FileBuilderWork.Restore && fileStrm != null)
                {
                    string tempPath = GetTemplatePath();
                    FileInfo fi;
                    try
                    {
                        fi = new FileInfo(tempPath);
                        if (!fi.Exists)
                        {
                            return;
                        }
                    }
                    catch
                    {
                        return;
                    }

                    // The stream is closed first so the temporary file is no longer held by this
                    // instance when it is moved.
                    fileStrm.Close();
                    fileStrm = null;

                    // ファイルのリネーム名
                    string newName = GetOriginalPath();
                    // A file already under the original name is replaced by the received one.
                    if (File.Exists(newName))
                    {
                        File.Delete(newName);
                    }
                    // ファイルのリネーム
                    File.Move(tempPath, newName);
                    // Normal clears the Hidden attribute that Interrupt may have set on the
                    // temporary file.
                    File.SetAttributes(newName, FileAttributes.Normal);
                }
            }
        }
    }
}
