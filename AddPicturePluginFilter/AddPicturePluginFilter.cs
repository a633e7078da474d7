/*
 * Stamps a loaded picture onto each incoming bitmap at offset (x, y). Init must run first: it
 * creates the settings form, links it back to this filter, and loads the picture from path when
 * path is non-empty. Only x, y and path are serialized, so after deserialization the picture and
 * forms come back only through Init.
 */
using System;

namespace AddPicturePluginFilter
{
    [Serializable]
    public class AddPicturePluginFilter : PluginGraphicFilter.AbstractPluginGrapchiFilter
    {
        /// <summary>
        /// Created in Init, and ShowSettingForm depends on it.
        /// </summary>
        [NonSerialized]
        Form1 form1;
        [NonSerialized]
        System.Drawing.Image image;

        /// <summary>
        /// Top-left position of the picture in the target bitmap. Parts that fall outside the
        /// bitmap are clipped when drawing.
        /// </summary>
        int x = 0;
        int y = 0;

        /// <summary>
        /// File that Init loads the picture from. Null or empty leaves no picture.
        /// </summary>
        string path = null;
        [NonSerialized]
        System.Windows.Forms.Form ownedForm = null;

        // プロパティ
        public int X
        {
            get
            {
                return x;
            }

            set
            {
                x = value;
            }
        }

        public int Y
        {
            get
            {
                return y;
            }

            set
            {
                y = value;
            }
        }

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

        public System.Drawing.Image Image
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
            }
        }



        


        // 静的メソッド
        public static string GetFilterName()
        {
            return "Picture追加フィルター";
        }

        public override void OwnedForm(System.Windows.Forms.Form form)
        {
            // オーナーフォーム設定
            ownedForm = form;

        }

        /// <summary>
        /// Draws onto the bitmap it is given and returns that same object. If drawing throws, the
        /// bitmap is returned without rethrowing.
        /// </summary>
        public override System.Drawing.Bitmap Filter(System.Drawing.Bitmap bitmap)
        {
            // 書き込む画像がない場合、変化なし
            if (Image == null)
            {
                return bitmap;
            }


            try
            {
               // 画像合成
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap);
                // Locking on the type means Filter calls from any instance never draw at the same
                // time.
                lock (typeof(AddPicturePluginFilter))
                {
                    g.DrawImage(image, new System.Drawing.Point(x, y));
                }
                g.Dispose();
                return bitmap;

            }
            catch
            {
                // 失敗時
                return bitmap;
            }
        }

        /// <summary>
        /// Owned forms stay above their owner and close with it.
        /// </summary>
        public override void ShowSettingForm()
        {
            // オーナーフォームに追加
            if (ownedForm != null)
            {
                ownedForm.AddOwnedForm(form1);
            }
            form1.Show();
        }

        public override void Dispose()
        {
            // 読み込んだ画像を解放
            if (image != null)
            {
                image.Dispose();
            }
        }

        public override void Init()
        {
            form1 = new Form1();
            form1.addPicturePluginFilter = this;

            // 画像読み込み

            if (path != null && path != "")
            {
                // The file stays locked until the picture is disposed. This throws if the file is
                // missing or is not an image.
                image = System.Drawing.Image.FromFile(path);
            }
        }
    }
}
