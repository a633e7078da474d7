using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using matometeResize;
using PluginGraphicFilter;
using Xunit;

public class Form1Tests : IDisposable
{
    string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    // 窓がオプションを保存するファイル
    static string optionsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "matometeResize.options");

    public Form1Tests()
    {
        File.Delete(optionsPath);
    }

    public void Dispose()
    {
        File.Delete(optionsPath);
    }

    static T Find<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true)[0];
    }

    [Fact]
    public void StartConvertsFilesGivenAsArgumentsAndWritesResults()
    {
        string a = ResizeJobTests.MakePicture(Path.Combine(dir, "a.png"), 60, 40, Color.Blue);
        string b = ResizeJobTests.MakePicture(Path.Combine(dir, "b.png"), 30, 20, Color.Blue);
        Form1 form = new Form1(new[] { a, b });
        form.Show();
        DataGridView grid = Find<DataGridView>(form, "dataGridView1");
        grid.Rows[0].Cells[2].Value = "90";
        // 見つかったフィルタープラグインを追加し、設定画面と同じく画像を持たせる
        Find<ListBox>(form, "listBox1").SelectedIndex = 0;
        Find<Button>(form, "button1").PerformClick();
        ((AddPicturePluginFilter.AddPicturePluginFilter)form.ResizeOptions.Filters[0]).Image = new Bitmap(ResizeJobTests.MakePicture(Path.Combine(dir, "stamp.bmp"), 8, 8, Color.Red));
        Find<Button>(form, "button5").PerformClick();
        for (DateTime until = DateTime.Now.AddSeconds(20); DateTime.Now < until && ((string)grid.Rows[0].Cells[1].Value == "" || (string)grid.Rows[1].Cells[1].Value == "");)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.Equal("OK", grid.Rows[0].Cells[1].Value);
        Assert.Equal("OK", grid.Rows[1].Cells[1].Value);
        using (Image image = Image.FromFile(Path.Combine(dir, "a.jpg")))
        using (Bitmap image2 = new Bitmap(Path.Combine(dir, "b.jpg")))
        {
            Assert.Equal(new Size(40, 60), image.Size);
            Assert.Equal(new Size(30, 20), image2.Size);
            Assert.True(image2.GetPixel(3, 3).R > 200 && image2.GetPixel(3, 3).B < 60);
        }
        form.Close();
    }

    [Fact]
    public void SusieButtonListsImportPlugins()
    {
        Form1 form = new Form1(new string[0]);
        form.Show();
        Find<Button>(form, "button4").PerformClick();
        Assert.Equal(2, Find<ListBox>(form.OwnedForms[0], "listBox2").Items.Count);
        form.Close();
    }

    [Fact]
    public void OptionsWithPictureFilterComeBackAfterRestart()
    {
        Form1 form = new Form1(new string[0]);
        form.Show();
        form.ResizeOptions.Filters.Add(new AddPicturePluginFilter.AddPicturePluginFilter { X = 1, Y = 2, Path = ResizeJobTests.MakePicture(Path.Combine(dir, "stamp.png"), 1, 1, Color.Red) });
        form.Close();

        Form1 restored = new Form1(new string[0]);
        restored.Show();
        Bitmap bitmap = ((AbstractPluginGrapchiFilter)restored.ResizeOptions.Filters[0]).Filter(new Bitmap(4, 4));
        Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(1, 2).ToArgb());
        restored.Close();
    }
}
