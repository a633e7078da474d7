using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using matometeResize;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ResizeJobTests
{
    string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    internal static string MakePicture(string path, int width, int height, Color color)
    {
        using (Bitmap bitmap = new Bitmap(width, height))
        {
            Graphics.FromImage(bitmap).Clear(color);
            bitmap.Save(path);
        }
        return path;
    }

    // 本体と同じく、3 列の DataGridView の行と SusieCenterControl を渡して変換する
    static ResizeJob Run(ResizeOptions options, string path, string rotation)
    {
        DataGridView grid = new DataGridView();
        grid.ColumnCount = 3;
        grid.Rows.Add(path, "", rotation);
        bool ended = false;
        ResizeJob job = new ResizeJob { Options = options, Path = path, DataGridViewRow = grid.Rows[0], SusieCenterControl = new TTFA.SusieControl.SusieCenterControl() };
        job.Ended = delegate { ended = true; };
        job.Start();
        Assert.True(ended);
        return job;
    }

    static Size SizeOf(string path)
    {
        using (Image image = Image.FromFile(path))
        {
            return image.Size;
        }
    }

    [Fact]
    public void ConvertsWithKeptRatioRotationAndStringAfterName()
    {
        string a = MakePicture(Path.Combine(dir, "a.png"), 200, 100, Color.Blue);
        ResizeJob job = Run(new ResizeOptions { ResizeFlag = true, RatioFlag = true, Width = 50, Height = 50, StringAfterAddFlag = true, AddString = "_s", ImageType = "png" }, a, "90");
        Assert.Null(job.ErrorString);
        Assert.Equal(new Size(25, 50), SizeOf(Path.Combine(dir, "a_s.png")));
    }

    [Fact]
    public void NamesFollowPrefixCopyFolderNumberingAndOverwrite()
    {
        string a = MakePicture(Path.Combine(dir, "a.png"), 4, 4, Color.Blue);
        ResizeOptions options = new ResizeOptions { AddString = "s_", ImageType = "png" };
        Run(options, a, null);
        Run(options, a, null);
        Run(options, a, null);
        options.FileOverWriteFlag = true;
        Run(options, a, null);
        string[] names = Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName);
        Array.Sort(names, StringComparer.Ordinal);
        Assert.Equal(new[] { "a.png", "s_a(0).png", "s_a(1).png", "s_a.png" }, names);

        string copy = Directory.CreateDirectory(Path.Combine(dir, "copy")).FullName;
        Run(new ResizeOptions { ImageType = "jpeg", CopyFolderFlag = true, CopyFolderPath = copy }, a, null);
        Assert.Equal(new Size(4, 4), SizeOf(Path.Combine(copy, "a.jpg")));
    }

    [Fact]
    public void MissingFileSetsErrorString()
    {
        Assert.NotNull(Run(new ResizeOptions { ImageType = "png" }, Path.Combine(dir, "none.png"), null).ErrorString);
    }

    static void Put(byte[] data, int offset, params int[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            BitConverter.GetBytes(values[i]).CopyTo(data, offset + i * 4);
        }
    }

    [Fact]
    public void ReadsTgaAndDdsThroughSusiePlugins()
    {
        // 3x2 の TGA（24bit、左下原点）：下の行が青、上の行が赤
        byte[] tga = new byte[18 + 18];
        tga[2] = 2;
        tga[12] = 3;
        tga[14] = 2;
        tga[16] = 24;
        for (int i = 0; i < 3; i++)
        {
            tga[18 + i * 3] = 255;
            tga[27 + i * 3 + 2] = 255;
        }
        // 4x2 の DDS（32bit BGRA）：全部緑
        byte[] dds = new byte[128 + 32];
        Put(dds, 0, 0x20534444, 124, 0x100F, 2, 4, 16);
        Put(dds, 76, 32, 0x41, 0, 32, 0xFF0000, 0xFF00, 0xFF, unchecked((int)0xFF000000), 0x1000);
        for (int i = 0; i < 8; i++)
        {
            Put(dds, 128 + i * 4, unchecked((int)0xFF00FF00));
        }
        File.WriteAllBytes(Path.Combine(dir, "t.tga"), tga);
        File.WriteAllBytes(Path.Combine(dir, "d.dds"), dds);

        AssertReadThroughSusie(Path.Combine(dir, "t.tga"), new Size(3, 2), Color.Red);
        AssertReadThroughSusie(Path.Combine(dir, "d.dds"), new Size(4, 2), Color.Lime);
    }

    static void AssertReadThroughSusie(string path, Size size, Color topLeft)
    {
        Assert.True(Run(new ResizeOptions { ImageType = "png" }, path, null).SusiePluginUsed);
        using (Bitmap bitmap = new Bitmap(Path.ChangeExtension(path, ".png")))
        {
            Assert.Equal(size, bitmap.Size);
            Assert.Equal(topLeft.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
        }
    }

    [Fact]
    public void PictureFilterStampsAtXYAndLeavesBitmapWithoutPicture()
    {
        AddPicturePluginFilter.AddPicturePluginFilter filter = new AddPicturePluginFilter.AddPicturePluginFilter { X = 3, Y = 1, Path = MakePicture(Path.Combine(dir, "stamp.png"), 2, 2, Color.Red) };
        filter.Init();
        string a = MakePicture(Path.Combine(dir, "a.png"), 8, 8, Color.Blue);
        Run(new ResizeOptions { ImageType = "bmp", AddString = "f", Filters = new ArrayList { filter } }, a, null);
        using (Bitmap bitmap = new Bitmap(Path.Combine(dir, "fa.bmp")))
        {
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(3, 1).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(2, 1).ToArgb());
        }
        filter.Dispose();
        Assert.Throws<ArgumentException>(() => filter.Image.Width);

        AddPicturePluginFilter.AddPicturePluginFilter empty = new AddPicturePluginFilter.AddPicturePluginFilter();
        empty.Init();
        Bitmap blank = new Bitmap(4, 4);
        Assert.Same(blank, empty.Filter(blank));
        Assert.Equal(0, blank.GetPixel(0, 0).ToArgb());
    }
}
