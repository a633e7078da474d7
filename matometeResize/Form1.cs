using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using PluginGraphicFilter;
using TTFA.SusieControl;

namespace matometeResize
{
    /// <summary>
    /// メイン画面。ファイル一覧、オプション、フィルタープラグインを持ち、変換を開始する。
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewComboBoxColumn Column3;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        public ResizeOptions ResizeOptions;
        public SusieCenterControl SusieCenterControl = new SusieCenterControl();
        // 見つかったフィルタープラグインの型（listBox1 と同じ順）
        ArrayList filterTypes = new ArrayList();
        // オプションの保存先
        static string optionsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "matometeResize.options");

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
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowDrop = true;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3});
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(400, 360);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridView1_DragDrop);
            this.dataGridView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.dataGridView1_DragEnter);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "ファイル";
            this.Column1.Name = "Column1";
            this.Column1.Width = 200;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "結果";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "回転";
            this.Column3.Items.AddRange(new object[] {
            "",
            "90",
            "180",
            "270"});
            this.Column3.Name = "Column3";
            this.Column3.Width = 50;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Location = new System.Drawing.Point(418, 12);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(210, 220);
            this.propertyGrid1.TabIndex = 1;
            // 
            // listBox1
            // 
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(418, 238);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(100, 100);
            this.listBox1.TabIndex = 2;
            // 
            // listBox2
            // 
            this.listBox2.ItemHeight = 12;
            this.listBox2.Location = new System.Drawing.Point(528, 238);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new System.Drawing.Size(100, 100);
            this.listBox2.TabIndex = 4;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(418, 344);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "フィルター追加";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(528, 344);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(48, 23);
            this.button2.TabIndex = 5;
            this.button2.Text = "設定";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(580, 344);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(48, 23);
            this.button3.TabIndex = 6;
            this.button3.Text = "削除";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(418, 378);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(100, 23);
            this.button4.TabIndex = 7;
            this.button4.Text = "SusiePlugin";
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(528, 378);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(100, 23);
            this.button5.TabIndex = 8;
            this.button5.Text = "開始";
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 413);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.listBox2);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button5);
            this.Name = "Form1";
            this.Text = "matometeResize";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public Form1(string[] args)
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
            AddFiles(args);
        }

        // ファイル一覧に追加
        private void AddFiles(string[] files)
        {
            foreach (string file in files)
            {
                dataGridView1.Rows.Add(file, "", "");
            }
        }

        private static string GetFilterName(Type type)
        {
            return (string)type.GetMethod("GetFilterName").Invoke(null, null);
        }

        // フィルターを初期化して追加済み一覧に載せる
        private void ListFilter(AbstractPluginGrapchiFilter filter)
        {
            filter.Init();
            filter.OwnedForm(this);
            listBox2.Items.Add(GetFilterName(filter.GetType()));
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // 前回のオプションを復元。フィルターは初期化し直す
            if (File.Exists(optionsPath))
            {
                using (FileStream stream = File.OpenRead(optionsPath))
                {
                    ResizeOptions = (ResizeOptions)new BinaryFormatter().Deserialize(stream);
                }
                foreach (AbstractPluginGrapchiFilter filter in ResizeOptions.Filters)
                {
                    ListFilter(filter);
                }
            }
            else
            {
                ResizeOptions = new ResizeOptions();
                ResizeOptions.ImageType = "jpeg";
                ResizeOptions.JpegQuality = 80;
                ResizeOptions.Filters = new ArrayList();
            }
            propertyGrid1.SelectedObject = ResizeOptions;

            // 実行ファイルの横の DLL からフィルタープラグインを探す
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                try
                {
                    foreach (Type type in Assembly.LoadFrom(file).GetTypes())
                    {
                        if (type.IsSubclassOf(typeof(AbstractPluginGrapchiFilter)) && !type.IsAbstract)
                        {
                            listBox1.Items.Add(GetFilterName(type));
                            filterTypes.Add(type);
                        }
                    }
                }
                catch
                {
                    // 読み込めない DLL は飛ばす
                }
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // オプションをフィルターごと保存
            using (FileStream stream = File.Create(optionsPath))
            {
                new BinaryFormatter().Serialize(stream, ResizeOptions);
            }
        }

        private void dataGridView1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void dataGridView1_DragDrop(object sender, DragEventArgs e)
        {
            AddFiles((string[])e.Data.GetData(DataFormats.FileDrop));
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // フィルター追加
            if (listBox1.SelectedIndex >= 0)
            {
                AbstractPluginGrapchiFilter filter = (AbstractPluginGrapchiFilter)Activator.CreateInstance((Type)filterTypes[listBox1.SelectedIndex]);
                ListFilter(filter);
                ResizeOptions.Filters.Add(filter);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // フィルター設定
            if (listBox2.SelectedIndex >= 0)
            {
                ((AbstractPluginGrapchiFilter)ResizeOptions.Filters[listBox2.SelectedIndex]).ShowSettingForm();
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // フィルター削除
            int index = listBox2.SelectedIndex;
            if (index >= 0)
            {
                ((AbstractPluginGrapchiFilter)ResizeOptions.Filters[index]).Dispose();
                ResizeOptions.Filters.RemoveAt(index);
                listBox2.Items.RemoveAt(index);
            }
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // Susie プラグイン一覧
            Form2 form2 = new Form2();
            form2.SusieCenterControl = SusieCenterControl;
            form2.Show(this);
        }

        private void button5_Click(object sender, EventArgs e)
        {
            // 各行を別スレッドで変換
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                ResizeJob job = new ResizeJob();
                job.Options = (ResizeOptions)ResizeOptions.Clone();
                job.Path = (string)row.Cells[0].Value;
                job.DataGridViewRow = row;
                job.SusieCenterControl = SusieCenterControl;
                job.Ended = new EventHandler(job_Ended);
                row.Cells[1].Value = "";
                System.Threading.ThreadPool.QueueUserWorkItem(delegate { job.Start(); });
            }
        }

        private void job_Ended(object sender, EventArgs e)
        {
            // 結果を UI スレッドで書き込む
            ResizeJob job = (ResizeJob)sender;
            BeginInvoke(new MethodInvoker(delegate { job.DataGridViewRow.Cells[1].Value = job.ErrorString ?? "OK"; }));
        }
    }
}
