using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace JalveVex.Windows.Forms
{
	/// <summary>The row indicator bitmaps, as image file bytes: plain drawn placeholders.</summary>
	internal static class FlyGridResource
	{
		/// <summary>A triangle pointing at the focused row.</summary>
		internal static byte[] rowIndicator
		{
			get { return Draw(new Point[] { new Point(3, 2), new Point(8, 6), new Point(3, 10) }, false); }
		}

		/// <summary>A pencil stroke for a modified row.</summary>
		internal static byte[] editIndicator
		{
			get { return Draw(new Point[] { new Point(2, 10), new Point(9, 3), new Point(10, 4), new Point(3, 11) }, false); }
		}

		/// <summary>A star for the new row.</summary>
		internal static byte[] newIndicator
		{
			get { return Draw(new Point[] { new Point(6, 2), new Point(6, 10), new Point(6, 6), new Point(2, 4), new Point(10, 8), new Point(6, 6), new Point(10, 4), new Point(2, 8) }, true); }
		}

		private static byte[] Draw(Point[] points, bool lines)
		{
			using (Bitmap bitmap = new Bitmap(12, 12))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (MemoryStream stream = new MemoryStream())
			{
				g.Clear(Color.Magenta);
				if (lines)
				{
					g.DrawLines(Pens.Black, points);
				}
				else
				{
					g.FillPolygon(Brushes.Black, points);
				}
				bitmap.Save(stream, ImageFormat.Bmp);
				return stream.ToArray();
			}
		}
	}
}
