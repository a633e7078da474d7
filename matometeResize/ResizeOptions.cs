/*
 * Holds one set of conversion settings that ResizeJob reads. These cover output format and JPEG
 * quality, target bounds, whether to resize and whether to keep the aspect ratio, interpolation,
 * rotation, overwrite behaviour, the file-name affix and where it goes, the output folder, filters
 * and input paths. ImageType is a free string, not EnumImageType, and ResizeJob compares it in
 * lower case against jpeg, bmp, gif, tiff and png. Clone copies the scalar settings into a new
 * object, so a change to one copy's RotateFlipType does not reach the other.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace matometeResize
{
	[Serializable] 
	public class ResizeOptions : ICloneable
	{
		public ResizeOptions()
		{
		}
		/// <summary>
		/// Names the five formats. ResizeJob matches ImageType strings and does not use this enum.
		/// </summary>
		public enum EnumImageType
		{Jpeg,Bmp,Gif,Tiff,Png}
		
	
		InterpolationMode interpolationMode;
		
		public InterpolationMode InterpolationMode
		
		{
			set
			{
				interpolationMode=value;
			}
			get
			{
				return interpolationMode;
			}
		}
		/// <summary>
		/// ResizeJob overwrites this value from the grid row whenever the row's cell reads 90, 180
		/// or 270.
		/// </summary>
		System.Drawing.RotateFlipType _RotateFlipType;
		public RotateFlipType RotateFlipType
		{
			set
			{
				_RotateFlipType=value;
			}
			get
			{
				return _RotateFlipType;
			}
		}
		
		/// <summary>
		/// When false, ResizeJob picks a free output name by adding (0), (1) and so on.
		/// </summary>
		bool fileOverWriteFlag;
		
		public bool FileOverWriteFlag
		
		{
			set
			{
				fileOverWriteFlag=value;
			}
			get
			{
				return fileOverWriteFlag;
			}
		}

		[System.Xml.Serialization.XmlArrayItem(Type = typeof(PluginGraphicFilter.AbstractPluginGrapchiFilter))]
		ArrayList filters;

		[System.ComponentModel.Browsable(false)]
		public ArrayList Filters
		{
			set
			{
				filters=value;
			}
			get
			{
				return filters;
			}
		}
		/// <summary>
		/// When false, the source size is kept, and RatioFlag, Width and Height are ignored.
		/// </summary>
		bool resizeFlag;
		
		public bool ResizeFlag
		{
			set
			{
				resizeFlag=value;
			}
			get
			{
				return resizeFlag;
			}
		}
		
		/// <summary>
		/// When true, Width and Height act as bounds for a fitted size. When false, they are the
		/// exact output size.
		/// </summary>
		bool ratioFlag;
		
		public bool RatioFlag
		{
			set
			{
				ratioFlag=value;
			}
			get
			{
				return ratioFlag;
			}
		}
		
		string copyFolderPath;
		public string CopyFolderPath
		{
			set
			{
				copyFolderPath=value;
			}
			get
			{
				return copyFolderPath;
			}
		}
		
		bool copyFolderFlag=false;
		public bool CopyFolderFlag
		{
			set
			{
				copyFolderFlag=value;
			}
			get
			{
				return copyFolderFlag;
			}
		}
		
		/// <summary>
		/// True puts AddString after the base name, and false puts it before.
		/// </summary>
		bool stringAfterAddFlag=false;
		
		public bool StringAfterAddFlag
		{
			set
			{
				stringAfterAddFlag=value;
			}
			get
			{
				return stringAfterAddFlag;
			}
		}
		/// <summary>
		/// Used only when ImageType is jpeg.
		/// </summary>
		int jpegQ;
		public int JpegQuality
		{
			set
			{
				jpegQ=value;
			}
			get
			{
				return jpegQ;
			}
		}
		string imageType;
		
		public string ImageType
		{
			set
			{
				imageType=value;
			}
			get
			{
				return imageType;
			}
		}
		
		int width;
		public int Width
		{
			set
			{
				width=value;
			}
			get
			{
				return width;
			}
		}
		
		int height;
		
		public int Height
		{
			set
			{
				height=value;
			}
			get
			{
				return height;
			}
		}
		string addString;
		
		public string AddString
		{
			set
			{
				addString=value;
			}
			get
			{
				return addString;
			}
		}
		
		string[] paths;
		
		[System.ComponentModel.Browsable(false)]
		public string[] Paths
		{
			set
			{
				paths=value;
			}
			get
			{
				return paths;
			}
		}
		#region ICloneable メンバ

		/// <summary>
		/// Every field is copied. Filters is the same list, so the copy runs the same filter
		/// instances.
		/// </summary>
		public object Clone()
		{
			ResizeOptions result=new ResizeOptions();
			result.ImageType=this.ImageType;
			result.JpegQuality=this.JpegQuality;
			result.Width=this.Width;
			result.Height=this.Height;
			result.StringAfterAddFlag=this.StringAfterAddFlag;
			result.AddString=this.AddString;
			result.copyFolderFlag=this.copyFolderFlag;
			result.copyFolderPath=this.copyFolderPath;
			result.ratioFlag=this.ratioFlag;
			result.resizeFlag=this.resizeFlag;
			result.interpolationMode=this.interpolationMode;
			result._RotateFlipType=this._RotateFlipType;
			result.fileOverWriteFlag=this.fileOverWriteFlag;
			result.filters=this.filters;
			result.paths=this.paths;
			return result;
		}

		#endregion
	}
}
