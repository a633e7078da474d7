using System;

namespace PluginGraphicFilter
{
    /// <summary>
    /// フィルタープラグインの基底クラス。本体と各プラグインで共有し、オプションと一緒にシリアライズされる。
    /// </summary>
    [Serializable]
    public abstract class AbstractPluginGrapchiFilter
    {
        // 画像処理
        public abstract System.Drawing.Bitmap Filter(System.Drawing.Bitmap bitmap);

        // オーナーフォーム設定
        public abstract void OwnedForm(System.Windows.Forms.Form form);

        // 設定画面表示
        public abstract void ShowSettingForm();

        // 初期化（読み込み後にも呼ぶ）
        public abstract void Init();

        // 破棄
        public abstract void Dispose();
    }
}
