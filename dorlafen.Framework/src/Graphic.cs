using System;
using System.Drawing;

namespace dorlafen.Framework
{
	public class Graphic
	{
		/// <summary>
		/// Top-left point that centres an item of the given size in the container; negative when
		/// the item is larger.
		/// </summary>
		public static Point GetCenterLocation(Size container, Size item)
		{
			return new Point((container.Width - item.Width) / 2, (container.Height - item.Height) / 2);
		}

		/// <summary>
		/// The image size scaled, keeping its proportions, to the largest size inside the clip;
		/// empty when either has no area.
		/// </summary>
		public static Size GetClipSize(Size clip, Size image)
		{
			if (clip.Width <= 0 || clip.Height <= 0 || image.Width <= 0 || image.Height <= 0)
				return Size.Empty;

			// Width-bound when the image is relatively wider than the clip, otherwise height-bound.
			if ((long)image.Width * clip.Height > (long)clip.Width * image.Height)
				return FitByWidth(image, clip.Width);
			return FitByHeight(image, clip.Height);
		}

		/// <summary>
		/// The image size scaled to the given height, keeping its proportions.
		/// </summary>
		public static Size FitByHeight(Size image, int height)
		{
			if (height <= 0 || image.Width <= 0 || image.Height <= 0)
				return Size.Empty;

			return new Size(Math.Max(1, (int)((long)image.Width * height / image.Height)), height);
		}

		/// <summary>
		/// The image size scaled to the given width, keeping its proportions.
		/// </summary>
		public static Size FitByWidth(Size image, int width)
		{
			if (width <= 0 || image.Width <= 0 || image.Height <= 0)
				return Size.Empty;

			return new Size(width, Math.Max(1, (int)((long)image.Height * width / image.Width)));
		}
	}
}
