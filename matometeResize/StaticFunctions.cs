using System;

namespace TTFA.CommonClass
{
    /// <summary>
    /// 共通関数
    /// </summary>
    public class StaticFunctions
    {
        /// <summary>
        /// 拡張子（".tga" のようにドット付き）が一覧にあるか調べる
        /// </summary>
        public static bool CheckExtension(string extension, string[] extensions)
        {
            return Array.IndexOf(extensions, extension) >= 0;
        }

        /// <summary>
        /// 縦横比を保ったまま、元の大きさを最大幅×最大高さに収まるよう拡大縮小する
        /// </summary>
        public static void adjustWindowSize(int srcWidth, int srcHeight, int maxWidth, int maxHeight, ref int width, ref int height)
        {
            double ratio = Math.Min((double)maxWidth / srcWidth, (double)maxHeight / srcHeight);
            width = (int)(srcWidth * ratio);
            height = (int)(srcHeight * ratio);
        }
    }
}
