/*
 * Paints a branded watermark over a chart: a faded image fitted into the chart area, then a line
 * with the runtime and component versions and a line with a serial string, each drawn with its own
 * alignment. The image is loaded from the chart's resources once and kept in a static field shared
 * by every chart. The faded case goes through the placement switch to the overload that builds an
 * alpha ColorMatrix and fits the image inside the area. The component version prefers the file
 * version of the assembly on disk and falls back to the version in the assembly name.
 */
using System;
using Drawing = System.Drawing;
using System.Drawing.Imaging;

using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
    static class WatermarkPainter
    {
        #region Branding
        /// <summary>
        /// Stays null until a load succeeds; if the resource lookup yields null, the load is tried
        /// again on every draw.
        /// </summary>
        static Drawing.Image CachedWatermarkImage;

        public static void DrawWatermark(SysaVo.WinForms.Internal.IGraphicsEx Graphic, Chart chart, float Darkness)
        {
            Drawing.Image WatermarkImage = null;

///////////////////////////////////////////////////////////////////////
#region Watermark
            // if its not stored, load it
            if (CachedWatermarkImage == null)
            {
                CachedWatermarkImage = (Drawing.Image)Chart.GetResourceObject("Watermark.png", true);
            }

            WatermarkImage = CachedWatermarkImage;

            // if we got one
            if (WatermarkImage != null)
            {
                IAmbient ambient = chart;

                // Both text draws take this rectangle by reference, so any change one of them
                // makes carries into the next.
                Drawing.Rectangle Area = ambient.ScaleInfo.m_chartAreaBounds;
                // Draw at correct scale
                DrawWatermarkImage(Graphic, ref Area, WatermarkImage, WatermarkPlacement.Faded, chart.PlotAreaColor, Darkness);

                Version VersionNumber = GetOwnerAssemblyVersion();

                System.Globalization.CultureInfo culture = ambient.Culture;

                string Version = string.Format(culture,
                    "DravoTec {0}.{1}.{2}.{3}",
                    VersionNumber.Major, VersionNumber.Minor, VersionNumber.Build, VersionNumber.Revision);

                // The same variable is reused for the runtime version, which fills the Framework
                // part of the text.
                VersionNumber = Environment.Version;
                string Framework = string.Format(culture,
                    "Framework {0}.{1}.{2}.{3}",
                    VersionNumber.Major, VersionNumber.Minor, VersionNumber.Build, VersionNumber.Revision);

                // Darkness scales the text alpha: 0.5 gives (int)127.5 = 127. A Darkness outside 0
                // to 1 yields an alpha outside 0 to 255, which Color.FromArgb rejects with an
                // exception. A Darkness of 0 makes the text fully transparent, while the image
                // still gets a default alpha.
                DrawText DrawText2 = new DrawText(
                    Drawing.Color.FromArgb((int)(Darkness * 255), 0, 0, 0),
                    Drawing.StringAlignment.Far,
                    Drawing.StringAlignment.Far);
                DrawText2.DrawString(Graphic, ambient.AmbientFont, Framework + " - " + Version, ref Area);
                // Each DrawText is disposed right after its single use.
                DrawText2.Dispose();

                // and the serial for additional identification info
                string SN = ambient.GetStringFromTable("Serial");
                // The table entry serves as a format string, with the license value as its
                // argument.
                SN = string.Format(culture, SN, chart.License.g());

                DrawText2 = new DrawText(
                    Drawing.Color.FromArgb((int)(Darkness * 255), 0, 0, 0),
                    Drawing.StringAlignment.Far,
                    Drawing.StringAlignment.Near);
                DrawText2.DrawString(Graphic, ambient.AmbientFont, SN, ref Area);
                DrawText2.Dispose();
            }
#endregion
///////////////////////////////////////////////////////////////////////

        }

        #region Private

        /// <summary>
        /// Matrix33 of the ColorMatrix scales the alpha channel, so the image is drawn
        /// semi-transparent. A nonzero darkness is used as that scale directly. Zero picks 0.1 over
        /// a background whose brightness is 0.5 or more and 0.075 otherwise.
        /// </summary>
        static void DrawWatermarkImage(IGraphicsEx Graphic,
                                       Drawing.Image image,
                                       Drawing.Rectangle transparentArea,
                                       Drawing.Color transparentColor,
                                       float darkness)
        {
            ImageAttributes imageAtts = new ImageAttributes();

            // Create a ColorMatrix (no transparency).
            Drawing.Imaging.ColorMatrix matrixTransparency = new Drawing.Imaging.ColorMatrix();

            if (darkness != 0)
            {
                matrixTransparency.Matrix33 = darkness;
            }
            else
            {
                // make the watermark alpha blended - make it lighter if the background is dark
                matrixTransparency.Matrix33 = transparentColor.GetBrightness() >= 0.5 ? 0.1f : 0.075f;
            }

            imageAtts.SetColorMatrix(matrixTransparency,
                Drawing.Imaging.ColorMatrixFlag.Default,
                Drawing.Imaging.ColorAdjustType.Bitmap);

            int imW = image.Width;
            int imH = image.Height;

            int areaW = transparentArea.Width;
            int areaH = transparentArea.Height;

            Drawing.Rectangle wmArea = new Drawing.Rectangle();

            // center the image
            if (imW * areaH < imH * areaW)
            {
                // set these to be 80% of the area
                wmArea.Y = transparentArea.Y + areaH / 10;

                // Integer division trims a tenth from each side. With areaH = 101 this gives 101 -
                // 20 = 81 and an offset of 10.
                wmArea.Height = areaH - (areaH / 5);
                wmArea.Width = (wmArea.Height * imW) / imH;
                wmArea.X = transparentArea.X + (areaW - wmArea.Width) / 2;
            }
            else
            {
                // set these to be 80% of the area
                wmArea.X = transparentArea.X + areaW / 10;
                wmArea.Width = areaW - (areaW / 5);
                wmArea.Height = (wmArea.Width * imH) / imW;
                wmArea.Y = transparentArea.Y + (areaH - wmArea.Height) / 2;
            }

            // The whole source image is scaled into wmArea, with the alpha matrix applied.
            Graphic.DrawImage(image, wmArea, 0, 0, imW, imH, Drawing.GraphicsUnit.Pixel, imageAtts);
            imageAtts.Dispose();

        }

        /// <summary>
        /// DrawWatermark only ever passes Faded. The other cases draw the image at full opacity and
        /// ignore transparentColor and darkness.
        /// </summary>
        static void DrawWatermarkImage(IGraphicsEx A,
                                       ref Drawing.Rectangle area,
                                       Drawing.Image img,
                                       WatermarkPlacement position,
                                       Drawing.Color transparentColor,
                                       float darkness)
        {
            switch (position)
            {
                case WatermarkPlacement.Stretch:
                    // Casting to RectangleF selects the overload that stretches the image to the
                    // area.
                    A.DrawImage(img, (Drawing.RectangleF)area);
                    break;

                case WatermarkPlacement.TopLeft:
                    A.DrawImage(img, area.Left, area.Top);

                    break;

                case WatermarkPlacement.TopRight:
                    {
                        // tile the watermark image over the area
                        Drawing.Size wmSize = img.Size;
                        for (int y = area.Top; y < area.Bottom; y += wmSize.Height)
                        {
                            // Tiles start at the top-left corner and step by the image size. Tiles
                            // at the right and bottom edges are drawn whole, so they reach past
                            // the area unless the graphics clips them.
                            for (int x = area.Left; x < area.Right; x += wmSize.Width)
                            {
                                A.DrawImage(img, x, y);
                            }
                        }
                        break;
                    }

                case WatermarkPlacement.Center:
                    {
                        Drawing.Size wmSize = img.Size;
                        // The offsets are half the difference between the area size and the image
                        // size. An image larger than the area gives negative offsets.
                        A.DrawImage(img, (area.Width - wmSize.Width) / 2, (area.Height - wmSize.Height) / 2);
                        break;
                    }

                case WatermarkPlacement.Faded:
                    DrawWatermarkImage(A, img, area, transparentColor, darkness);
                    break;

                default:
                    break;
            }
        }

        static Version GetOwnerAssemblyVersion()
        {
            Version VersionNumber = null;
            // The version reported is the one of the assembly that defines AlphaColors.
            System.Reflection.Assembly Assembly = typeof(AlphaColors).Assembly;

            try
            {
                VersionNumber = GetVersion(Assembly);
            }
            catch (System.Security.SecurityException)
            {
                // When reading the file version raises a SecurityException, the version from the
                // assembly name is used instead.
                VersionNumber = null;
            }

            if (VersionNumber == null)
            {
                VersionNumber = Assembly.GetName().Version;
            }
            return VersionNumber;
        }

        static Version GetVersion(System.Reflection.Assembly assembly)
        {
            {
                // Use file version
                if (!string.IsNullOrEmpty(assembly.Location))
                {
                    System.Diagnostics.FileVersionInfo version = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
                    // The file's private part becomes the Revision component.
                    return new Version(version.FileMajorPart, version.FileMinorPart, version.FileBuildPart, version.FilePrivatePart);
                }
            }
            return null;
        }

        enum WatermarkPlacement
        {
            Stretch = 0,
            TopLeft = 1,
            TopRight = 2,
            Center = 3,
            Faded = 4,
        }
        #endregion

        #endregion
    }
}
