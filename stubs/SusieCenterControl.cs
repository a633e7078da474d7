// スタブ: Susie プラグイン（Windows のネイティブ DLL）との橋渡しの代役。
// ネイティブ DLL はここでは読み込めないため、".tga" と ".dds" の二つの取り込みプラグインを
// NuGet パッケージ Pfim で実際にデコードし、BMP にして返す。
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace TTFA.SusieControl
{
    public class SusieCenterControl
    {
        /// <summary>
        /// 取り込みプラグイン一つ分
        /// </summary>
        public class SusieControl
        {
            public string versionString = "00IN";
            public string pluginName;
            public string extension;
            // SetPictureFile で作り、次の GetPictureFile で渡す BMP
            public byte[] picture;

            public SusieControl(string pluginName, string extension)
            {
                this.pluginName = pluginName;
                this.extension = extension;
            }
        }

        public SusieControl[] susieControls = { new SusieControl("TGA (Pfim)", ".tga"), new SusieControl("DDS (Pfim)", ".dds") };
        public string[] susieImportExtensions = { ".tga", ".dds" };

        /// <summary>
        /// ファイルを取り込めるプラグインの番号、無ければ -1
        /// </summary>
        public int ImportIsSupportes(string path, byte[] source)
        {
            string extension = Path.GetExtension(path).ToLower();
            for (int i = 0; i < susieControls.Length; i++)
            {
                if (susieControls[i].extension == extension)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// デコードして BMP を保持し、その長さを返す。デコードできなければ -1
        /// </summary>
        public int TTFACenterControl_SetPictureFile(int system, byte[] source, uint length)
        {
            try
            {
                using (Pfim.IImage image = Pfim.Pfim.FromStream(new MemoryStream(source, 0, (int)length)))
                {
                    PixelFormat format;
                    switch (image.Format)
                    {
                        case Pfim.ImageFormat.Rgb24:
                            format = PixelFormat.Format24bppRgb;
                            break;
                        case Pfim.ImageFormat.Rgba32:
                            format = PixelFormat.Format32bppArgb;
                            break;
                        default:
                            return -1;
                    }
                    using (Bitmap bitmap = new Bitmap(image.Width, image.Height, format))
                    using (MemoryStream bmp = new MemoryStream())
                    {
                        // 一行ずつ画素をコピー
                        BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, format);
                        for (int y = 0; y < image.Height; y++)
                        {
                            Marshal.Copy(image.Data, y * image.Stride, bits.Scan0 + y * bits.Stride, Math.Min(image.Stride, bits.Stride));
                        }
                        bitmap.UnlockBits(bits);
                        bitmap.Save(bmp, System.Drawing.Imaging.ImageFormat.Bmp);
                        susieControls[system].picture = bmp.ToArray();
                    }
                }
                return susieControls[system].picture.Length;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 保持している BMP を data にコピーする
        /// </summary>
        public void TTFACenterControl_GetPictureFile(int system, byte[] data)
        {
            Array.Copy(susieControls[system].picture, data, data.Length);
        }
    }
}
