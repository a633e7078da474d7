/*
 * Converts one image file per job. It decodes the source through a Susie plugin when the extension
 * is on the plugin import list, and otherwise with GDI+. It then redraws the image into a new
 * bitmap at the size the options ask for, runs the option filters, applies the grid row's
 * rotation, and saves the result next to the source or in a copy folder under a prefixed or
 * suffixed name. Start calls GetSrcImage, MakeBitmap and the save in that order and raises Ended
 * on both success and failure, leaving a failure message in ErrorString. Options, Path,
 * DataGridViewRow, SusieCenterControl and Ended are all dereferenced during Start, so they must be
 * set first. Form2 lists the names of loaded import plugins.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TTFA.CommonClass;
using TTFA.SusieControl;

namespace matometeResize
{
    /// <summary>
    /// One instance converts one file, and ErrorString and SusiePluginUsed describe the run of
    /// Start on that instance.
    /// </summary>
    public class ResizeJob
    {
        ResizeOptions options;
        public ResizeOptions Options
        {
            set
            {
                options = value;
            }
            get
            {
                return options;
            }
        }
        string path;
        /// <summary>
        /// Holds the message of the exception that stopped the job. Ended is raised with null
        /// arguments in every case, so a handler tells failure from success by reading this field.
        /// </summary>
        public string ErrorString;
        /// <summary>
        /// Becomes true only after a Susie plugin has decoded the file.
        /// </summary>
        public bool SusiePluginUsed = false;
        
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
        /// <summary>
        /// Invoked without a null check, so a handler must be attached before Start runs.
        /// </summary>
        public EventHandler Ended;
        /// <summary>
        /// Cell 2 of this row holds the rotation in degrees as text, and MakeBitmap reads it.
        /// </summary>
        public DataGridViewRow DataGridViewRow;
        public SusieCenterControl SusieCenterControl;
        public void Start()
        {
            Image srcImage = null;
            Bitmap distImage = null;
            try
            {
                // MakeBitmap draws into a new bitmap, so the decoded source can be released right
                // after that call. This also lets go of the file that Image.FromFile keeps open.
                srcImage = GetSrcImage();
                distImage = MakeBitmap(srcImage);
                if (srcImage != null)
                {
                    srcImage.Dispose();
                }
                string targetPath;
                string fileName;

                // The affix goes after or before the base name. For example, photo.png with the
                // affix _s gives photo_s when the flag is true and _sphoto when it is false.
                if (options.StringAfterAddFlag)
                {

                    fileName = System.IO.Path.GetFileNameWithoutExtension(path) + options.AddString;
                }
                else
                {
                    fileName= options.AddString + System.IO.Path.GetFileNameWithoutExtension(path);
                }
                if (options.CopyFolderFlag)
                {
                    targetPath = options.CopyFolderPath + System.IO.Path.DirectorySeparatorChar + fileName;

                }
                else
                {
                    targetPath = System.IO.Path.GetDirectoryName(path) + System.IO.Path.DirectorySeparatorChar + fileName;
                }
                string destPath;
                // jpeg is mapped to jpg so that the existence check tests the same name the jpeg
                // case saves under. Other types keep their own name as the extension, for example
                // .tiff.
                string extension=options.ImageType.ToLower();
                if (extension == "jpeg")
                {
                    extension = "jpg";
                }
                destPath = targetPath + "." + extension;
                
                if (!options.FileOverWriteFlag)
                {
                    if (File.Exists(destPath))
                    {
                        // The counter starts at -1 so that the first candidate is (0). For
                        // example, if photo_s.jpg exists, photo_s(0).jpg is tried, then
                        // photo_s(1).jpg, until a name is free.
                        int i = -1;
                        while (File.Exists(destPath))
                        {
                            destPath = targetPath + "(" + ++i + ")." + extension;
                        }
                        // Save below is given targetPath, not destPath, so the free suffix the
                        // loop found is copied into targetPath as well.
                        targetPath = targetPath + "(" + i + ")";

                    }
                 }
                switch (options.ImageType.ToLower())
                {
                    case "bmp":
                        distImage.Save(targetPath + ".bmp", System.Drawing.Imaging.ImageFormat.Bmp);
                        break;
                    case "gif":
                        distImage.Save(targetPath + ".gif", System.Drawing.Imaging.ImageFormat.Gif);
                        break;
                    case "png":
                        distImage.Save(targetPath + ".png", System.Drawing.Imaging.ImageFormat.Png);
                        break;
                    case "tiff":
                        distImage.Save(targetPath + ".tiff", System.Drawing.Imaging.ImageFormat.Tiff);
                        break;
                    case "jpeg":
                        SaveImage(distImage, targetPath + ".jpg", options.JpegQuality);
                        break;

                }
                distImage.Dispose();
                // Raised on success after the output bitmap has been released.
                Ended(this, null);
            }
            catch (Exception exc)
            {
                ErrorString = exc.Message;
                // 失敗時も読み込んだ画像と出力画像を解放
                if (srcImage != null)
                {
                    srcImage.Dispose();
                }
                if (distImage != null)
                {
                    distImage.Dispose();
                }
                Ended(this, null);
            }
        }
        public Image GetSrcImage()
        {
            Image srcImage = null;
            try
            {
                string extension = System.IO.Path.GetExtension(path).ToLower();
                // Extensions on the plugin import list are decoded by a Susie plugin, and every
                // other file is opened by GDI+ directly.
                if (StaticFunctions.CheckExtension(extension, SusieCenterControl.susieImportExtensions))
                {
                    byte[] source = GetImagebyte();

                    int system;
                    int data_len;
                    byte[] data;
                    // The lock is taken on the type, so one lock covers all jobs in the process.
                    // The plugin lookup, the set call and the get call therefore run as one
                    // uninterrupted sequence and never interleave with another job's calls.
                    lock (typeof(ResizeJob))
                    {
                        system = SusieCenterControl.ImportIsSupportes(path, source);
                        // -1 means no plugin accepts this file. The job then fails with that cause.
                        if (system == -1)
                        {
                            throw new Exception("対応する Susie プラグインがありません");
                        }
                        data_len = SusieCenterControl.TTFACenterControl_SetPictureFile(system, source, (uint)source.Length);
                        if (data_len == -1)
                        {
                            throw new Exception("Susie プラグインで読み込めません");

                        }
                        // The length returned by the set call sizes the buffer that the get call
                        // fills.
                        data = new byte[data_len];

                        SusieCenterControl.TTFACenterControl_GetPictureFile(system, data);
                    }
                    MemoryStream target = new MemoryStream(data);
                    // The memory stream is left open because GDI+ needs the source stream for as
                    // long as an image created from it is in use.
                    srcImage = Image.FromStream(target);
                    SusiePluginUsed = true;
                }
                else
                {
                    srcImage = Image.FromFile(path);
                }
            }
            catch (Exception exc)
            {
                ErrorString = exc.Message;
                if (srcImage != null)
                {
                    srcImage.Dispose();
                }
                // Rethrown so that Start's catch also sees the failure and raises Ended.
                throw (exc);
            }
            return srcImage;
        }
        public Bitmap MakeBitmap(Image srcImage)
        {
            Bitmap distImage = null;
            try
            {
                // There are three cases. With no resize the source size is kept. Without a ratio
                // the image is stretched to exactly Width by Height. With a ratio the size is
                // fitted from the source and the bounds.
                if (options.ResizeFlag == false)
                {
                    // The copy is drawn at the original size into a 24-bit RGB bitmap, which drops
                    // any transparency. The resize branches use the default pixel format of the
                    // Bitmap constructor.
                    distImage = new Bitmap(srcImage.Width, srcImage.Height, PixelFormat.Format24bppRgb);
                    Graphics g = Graphics.FromImage(distImage);
                    g.InterpolationMode = options.InterpolationMode;
                    g.DrawImage(srcImage, 0, 0, srcImage.Width, srcImage.Height);
                    g.Dispose();
                }
                else if (options.RatioFlag == false)
                {
                    distImage = new Bitmap(options.Width, options.Height);
                    Graphics g = Graphics.FromImage(distImage);
                    g.InterpolationMode = options.InterpolationMode;
                    g.DrawImage(srcImage, 0, 0, options.Width, options.Height);
                    g.Dispose();
                }
                else if (options.RatioFlag == true)
                {
                    int width = 0;
                    int height = 0;
                    // Fills width and height through ref with the size derived from the source and
                    // the option bounds.
                    StaticFunctions.adjustWindowSize(srcImage.Width, srcImage.Height, options.Width, options.Height, ref width, ref height);
                    distImage = new Bitmap(width, height);
                    Graphics g = Graphics.FromImage(distImage);
                    g.InterpolationMode = options.InterpolationMode;
                    g.DrawImage(srcImage, 0, 0, width, height);
                    g.Dispose();
                }
            }
            catch (Exception exc)
            {
                ErrorString = exc.Message;
                throw (exc);
            }
            // Each filter returns the bitmap to use next, so the filters run in list order. The
            // bitmap returned by the last filter is the one that gets rotated and saved.
            if(options.Filters!=null)
            foreach (PluginGraphicFilter.AbstractPluginGrapchiFilter filter in options.Filters)
            {
                distImage=filter.Filter(distImage);
            }
            // The rotation is written into Options, not into a local, so it stays on that options
            // object afterwards. A cell value other than 90, 180 or 270 leaves the existing
            // setting unchanged.
            switch (DataGridViewRow.Cells[2].Value as string)
            {
                case "90":
                    this.Options.RotateFlipType = RotateFlipType.Rotate90FlipNone;
                    break;
                case "180":
                    this.Options.RotateFlipType = RotateFlipType.Rotate180FlipNone;
                    break;
                case "270":
                    this.Options.RotateFlipType = RotateFlipType.Rotate270FlipNone;
                    break;
            }
            // Mono の libgdiplus は描画済みの 24bpp 画像を回転すると二重解放で落ちるため、複製を回転する
            if (this.Options.RotateFlipType != RotateFlipType.RotateNoneFlipNone)
            {
                Bitmap drawnImage = distImage;
                distImage = drawnImage.Clone(new Rectangle(0, 0, drawnImage.Width, drawnImage.Height), drawnImage.PixelFormat);
                drawnImage.Dispose();
            }
            // When RotateFlipType is RotateNoneFlipNone, this call leaves the bitmap unchanged.
            distImage.RotateFlip(this.Options.RotateFlipType);
            return distImage;
        }
        public byte[] GetImagebyte()
        {


            // Returns null when the file does not exist. Otherwise the whole file is read into one
            // array.
            System.IO.FileInfo fileInfo = new FileInfo(path);
            if (fileInfo.Exists == false)
            {
                return null;
            }
            Stream fs = fileInfo.Open(FileMode.Open, FileAccess.Read); byte[] data = new byte[fs.Length];
            fs.Read(data, 0, (int)fs.Length);
            fs.Close();
            return data;
        }

        /// <summary>
        /// Jpegファイル保存メソッド
        /// </summary>
        /// <param name="image">入力画像</param>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="quality">品質[0～100]</param>
        public static void SaveImage(Image image, string filePath, int quality)
        {
            // Jpeg画像用のエンコーダ情報取得
            EncoderParameters encoderParams = new EncoderParameters(1);
            EncoderParameter encoderParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            encoderParams.Param[0] = encoderParam;
            ImageCodecInfo imageCodecInfo = GetEncoderInfo("image/jpeg");
            // 保存
            image.Save(filePath, imageCodecInfo, encoderParams);
        }

        /// <summary>
        /// エンコーダ情報の検索メソッド
        /// </summary>
        /// <param name="mimeType">MIMEタイプ</param>
        /// <returns>エンコーダ情報</returns>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            // The first encoder whose MIME type matches exactly is returned, and null is returned
            // when none matches.
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo encoder in encoders)
            {
                if (encoder.MimeType == mimeType)
                {
                    return encoder;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Shows the names of the loaded import plugins. SusieCenterControl must be assigned before the
    /// form loads, because Form2_Load walks its plugin list.
    /// </summary>
    public class Form2 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox listBox2;
        public TTFA.SusieControl.SusieCenterControl SusieCenterControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox2
            // 
            this.listBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox2.ItemHeight = 12;
            this.listBox2.Location = new System.Drawing.Point(0, 0);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new System.Drawing.Size(292, 256);
            this.listBox2.TabIndex = 5;
            this.listBox2.SelectedIndexChanged += new System.EventHandler(this.listBox2_SelectedIndexChanged);
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.listBox2);
            this.Name = "Form2";
            this.Text = "SusiePlugin";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.ResumeLayout(false);

        }
        #endregion

        public Form2()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
        }

        private void listBox2_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void Form2_Load(object sender, EventArgs e)
        {
            foreach (SusieCenterControl.SusieControl susieControl in SusieCenterControl.susieControls)
            {
                // Only plugins that report this exact version string are added to the list.
                if (susieControl.versionString == "00IN")
                {
                    listBox2.Items.Add(susieControl.pluginName);
                }
            }
        }
    }
}
