/*
 * Describes one cached page: its PageInfo, the paths of the document image and of the shared
 * drawing data, and the image size. Until these are set, the page is null, both paths are empty
 * and the size is 0 by 0.
 */
using System;
using System.Drawing;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
    /// <summary>
    /// キャッシュ情報を管理するクラス
    /// </summary>
    [Serializable]
    public class CacheInfo : SerializableData
    {
        public CacheInfo() : base() {}

        // ページ情報
        public PageInfo CachePageInfo = null;
        // 資料画像のパス
        public string DocumentImagePath = String.Empty;
        // 共有描画情報のパス
        public string ShareDrawInfoPath = String.Empty;
        // 画像の大きさ
        public System.Drawing.Size ImageSize = new System.Drawing.Size();
    }
}
