/*
 * Paints a background adornment for a chart. Depending on the space it has, it draws a logo, a
 * title image tinted to suit the background, a scaled snapshot of the chart and two lines of text.
 * While the adornment is attached, a static mouse-down handler on the chart opens an option
 * dialog, which can open the upgrade address; any result other than Cancel then marks the license
 * accepted and repaints. Resource images are loaded and drawn under the base class's shared mutex.
 * The chart snapshot is rendered once, cached in a field and disposed in ReleaseResources. The
 * upgrade address and company name come from license extra values, with built-in defaults, and the
 * same address backs the hot-spot link.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Security;
using System.Windows.Forms;

using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.UI;

namespace DravoTec.WinForms
{
	internal sealed class DevStudioLogoAdornment : AdornmentBase, SysaVo.WinForms.Internal.IHotSpot, SysaVo.WinForms.Internal.ICommandContext
	{
		/// <summary>
		/// Snapshot of the chart drawn inside the adornment; built on the first paint that has room
		/// for it, reused afterwards, and disposed and cleared by ReleaseResources.
		/// </summary>
		private System.Drawing.Image chartImage;
		/// <summary>
		/// Created lazily by the IHotSpot.Link getter and returned on every later call.
		/// </summary>
		private SysaVo.WinForms.Link link;

		public DevStudioLogoAdornment(Chart chart) : base(chart)
		{
		}

		private static void OpenUrl(string strURL)
		{
			Process.Start(strURL);
		}

		/// <summary>
		/// Static, so the new delegate built in OnAttached or OnDetaching equals the one added
		/// earlier, and -= removes it whichever instance added it.
		/// </summary>
		private static void Chart_MouseDown(object sender, MouseEventArgs e)
		{
			LaunchDevStudio((Chart) sender);
		}

		/// <summary>
		/// Cancel leaves everything unchanged; any other result, whether or not the upgrade page is
		/// opened, suspends the license, marks it accepted, reapplies the chart background and
		/// repaints.
		/// </summary>
		internal static void LaunchDevStudio(Chart chart)
		{
			using (OptionDialog dialog = new OptionDialog(chart))
			{
				if (dialog.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
				if (dialog.KeepRadioChecked)
				{
					string url = string.Format(CultureInfo.InvariantCulture, "http://{0}", GetUpgradeUrl(chart));
					try 
					{
						OpenUrl(url);
					} 
					catch (SecurityException)
					{
						// When starting the browser raises SecurityException, the address is
						// inserted into the DevStudioLink table string and shown as a message
						// instead.
						string message = string.Format(CultureInfo.InvariantCulture, ((IStringAmbient) chart).GetStringFromTable("DevStudioLink"), url);
						chart.ShowMessage(message, null);
					}
				}
			}
			chart.License.Suspend();
			ChartLicense.SetAccepted(true);
			chart.ApplyBackground();
			chart.Invalidate();
		}

		protected override void OnAttached(DockableFrame dockableFrame) 
		{
			// a logo dropped with the chart's background (a chart file read) was not detached: the chart keeps one hook
			((Control) this.chart).MouseDown -= new MouseEventHandler(Chart_MouseDown);
			((Control) this.chart).MouseDown += new MouseEventHandler(Chart_MouseDown);
			base.OnAttached(dockableFrame);
		}

		protected override void OnDetaching()
		{
			((Control) this.chart).MouseDown -= new MouseEventHandler(Chart_MouseDown);
			base.OnDetaching();
		}

		/// <summary>
		/// A null name, which the layout uses for "no image", returns null without touching the
		/// resources; any other name gets a .png suffix.
		/// </summary>
		private static Image LoadImage(string strFilename)
		{
			if (strFilename == null) 
			{
				return null;
			}
			return (Image) Chart.GetResourceObject(strFilename + ".png", true);
		}

		/// <summary>
		/// Fills the incoming bounds with the background color, then picks sizes by width: under
		/// 200 the tall Logo with 10-point use text and no title image, under 600 LogoSmall with
		/// DevStudioSmall at 12 points, otherwise DevStudio at 14 points. The logo, snapshot and
		/// text are drawn only when a title image survives the layout.
		/// </summary>
		protected override AdornmentFlags PaintAdornment(AdornmentItem item, IGraphicsEx g, ref Rectangle bounds, ref AdornmentInfo info, ref PaintInfo paintInfo)
		{
			Point offset = new Point(0, 0);
			Color backColor = info.clrBack;
			Rectangle originalBounds = bounds;
			Rectangle textBounds = bounds;
			SolidBrush backBrush = new SolidBrush(backColor);
			g.CurrentObject = this;
			g.PaintRectangle(backBrush, null, bounds);
			g.CurrentObject = null;
			g.ReleaseObject();
			backBrush.Dispose();

			// Chart-area painting swaps in the chart-area bounds; without the Background flag the
			// text color follows the chart's BackColor; without the Frame flag content shifts to
			// the chart area's corner; otherwise it is offset by the frame origin relative to the
			// bounds.
			if ((paintInfo.paintBar & PaintBar.ChartArea) != 0)
			{
				bounds = textBounds = this.ambient.ScaleInfo.m_chartAreaBounds;
			}
			else if ((paintInfo.paintBar & PaintBar.Background) == 0)
			{
				backColor = this.chart.BackColor;
			}
			else if ((paintInfo.paintBar & PaintBar.Frame) == 0)
			{
				offset.X = this.ambient.ScaleInfo.m_chartAreaBounds.Left;
				offset.Y = this.ambient.ScaleInfo.m_chartAreaBounds.Top;
			}
			else
			{
				offset.X = this.frame.Origin.X - bounds.Left;
				offset.Y = this.frame.Origin.Y - bounds.Top;
			}

			Point imagePoint = new Point(0, 0);
			Point logoPoint = new Point(0, 0);
			string logoName = "LogoSmall";
			string imageName = null;
			int messageFontSize = 8;
			// Brightness above 0.5 gives black text: white (1.0) gets black, while navy (about
			// 0.25) gets white.
			Color textColor = backColor.GetBrightness() > 0.5 ? Color.Black : Color.White;
			string message = string.Format(CultureInfo.InvariantCulture, ((IStringAmbient) this.ambient).GetStringFromTable("DevStudioMsg"), GetCompanyName(this.chart));
			string useText = ((IStringAmbient) this.ambient).GetStringFromTable("DevStudioUse");
			int messageHeight = MeasureTextHeight(g, messageFontSize, message, bounds);
			logoPoint.Y = bounds.Top + 10 + offset.Y;
			int logoHeight = 54;
			int useFontSize;
			if (bounds.Width < 200)
			{
				logoName = "Logo";
				logoHeight = 82;
				useFontSize = 10;
			}
			else if (bounds.Width < 600)
			{
				imageName = "DevStudioSmall";
				useFontSize = 12;
			}
			else
			{
				imageName = "DevStudio";
				useFontSize = 14;
			}

			int useHeight = MeasureTextHeight(g, useFontSize, useText, bounds);
			int useTop = logoPoint.Y + logoHeight;
			int chartTop = useTop + useHeight;
			// Example with bounds at the origin, no offset, 400 wide and 70 high, and 20 pixels of
			// use text: 10 + 54 + 20 = 84 does not fit, so the logo moves to the top; 54 + 20 = 74
			// still does not fit, so the logo is dropped. The title image is dropped in both
			// cases.
			if (bounds.Height < chartTop)
			{
				logoName = "LogoSmall";
				logoHeight = 54;
				logoPoint.Y = bounds.Top + offset.Y;
				useTop = logoPoint.Y + logoHeight;
				chartTop = useTop + useHeight;
				if (bounds.Height < chartTop)
				{
					logoName = null;
					logoHeight = 0;
					useTop = logoPoint.Y;
					chartTop = useTop + useHeight;
				}
				imageName = null;
			}

			ImageAttributes attributes = null;
			// The same mutex guards drawing these images further down.
			AdornmentBase.sharedMutex.WaitOne();
			Image logo = LoadImage(logoName);
			Image image = LoadImage(imageName);
			int logoWidth = logo != null ? logo.Width : 0;
			Size imageSize = image != null ? image.Size : Size.Empty;
			AdornmentBase.sharedMutex.ReleaseMutex();

			if (image == null)
			{
				logoPoint.X = (bounds.Left + bounds.Right - logoWidth) / 2;
			}
			else
			{
				attributes = new ImageAttributes();
				// Starting from the identity matrix, the red, green and blue factors take the text
				// color's channels; since that color is black here, the image's colors become
				// black while alpha is kept.
				if (textColor != Color.White)
				{
					System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix();
					matrix.Matrix00 = textColor.R / 255F;
					matrix.Matrix11 = textColor.G / 255F;
					matrix.Matrix22 = textColor.B / 255F;
					attributes.SetColorMatrix(matrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
				}
				int totalWidth = logoWidth + imageSize.Width;
				// The logo and title image sit side by side and are centered as one block; the
				// image is centered vertically on the logo's height.
				logoPoint.X = bounds.Left + (bounds.Width - totalWidth) / 2 + offset.X;
				imagePoint.X = logoPoint.X + logoWidth;
				imagePoint.Y = logoPoint.Y + (logoHeight - imageSize.Height) / 2;
			}

			// Clips to the bounds as received, before any chart-area substitution, so the previous
			// background and all later drawing stay inside them.
			RectangleF clipBounds = originalBounds;
			GraphicsRegion clip = g.CreateRegion(clipBounds);
			g.Clip = clip;
			if (this.previousBackground != null)
				this.previousBackground.Draw(g, originalBounds, Color.Empty);

			// the evaluation text the chart writes under itself holds the bottom line
			if (bounds.Height < chartTop + messageHeight || this.chart.License.t())
			{
				messageHeight = 0;
				messageFontSize = 0;
			}

			Size chartSize = Size.Empty;
			if (image != null)
			{
				if (bounds.Width > 200)
				{
					chartSize.Width = logoWidth + imageSize.Width;
					// The snapshot is as wide as the logo plus image, at a 5:3 ratio: 300 wide
					// gives 180 high; with 150 pixels left it shrinks to 140 high and 140 * 5 / 3
					// = 233 wide; with 80 or less left no snapshot is drawn.
					chartSize.Height = chartSize.Width * 3 / 5;
					int space = bounds.Height - (chartTop + messageHeight);
					if (space - chartSize.Height < 0)
					{
						if (space <= 80)
						{
							chartSize = Size.Empty;
						}
						else
						{
							chartSize.Height = space - 10;
							chartSize.Width = chartSize.Height * 5 / 3;
						}
					}
					if (!chartSize.IsEmpty)
					{
						// The leftover space is split to center the content vertically: in the
						// example above, (150 - 140) / 2 moves everything down 5.
						space -= chartSize.Height;
						space /= 2;
						logoPoint.Y += space;
						imagePoint.Y += space;
						useTop += space;
						chartTop += space;
					}
				}

				AdornmentBase.sharedMutex.WaitOne();
				if (logo != null)
				{
					g.DrawImage(logo, logoPoint.X, logoPoint.Y);
				}
				if (attributes != null)
				{
					Rectangle imageBounds = new Rectangle(imagePoint, imageSize);
					g.DrawImage(image, imageBounds, 0, 0, imageSize.Width, imageSize.Height, GraphicsUnit.Pixel, attributes);
					attributes.Dispose();
				}
				else
				{
					g.DrawImage(image, imagePoint.X, imagePoint.Y);
				}
				AdornmentBase.sharedMutex.ReleaseMutex();

				if (!chartSize.IsEmpty)
				{
					IAdornment border = null;
					Color chartBackColor = Color.Empty;
					bool exported = false;
					// The snapshot is built only once. Frame background and border are removed and
					// the chart background is ignored, so the snapshot shows the chart without
					// this adornment; the license stays suspended while it renders.
					if (this.chartImage == null)
					{
						exported = true;
						border = this.frame.Border;
						if (this.chart.ShouldSerializeBackColor())
						{
							chartBackColor = this.chart.BackColor;
						}
						this.frame.Background = null;
						this.frame.Border = null;
						this.chart.License.Suspend();
						try 
						{
							this.chart.IgnoreBackground = true;
							// A metafile at four times the drawn size is tried first; if that
							// raises SecurityException, a bitmap at twice the size is made
							// instead.
							this.chart.ExportImageSize = new Size(chartSize.Width * 4, chartSize.Height * 4);
							this.chartImage = this.chart.CreateMetafile(null);
						} 
						catch (SecurityException)
						{
							this.chart.ExportImageSize = new Size(chartSize.Width * 2, chartSize.Height * 2);
							this.chartImage = this.chart.CreateBitmap(null);
						}
						this.chart.IgnoreBackground = false;
						this.chart.License.Resume();
					}

					int chartLeft = logoPoint.X + (logoWidth + imageSize.Width - chartSize.Width) / 2;
					RectangleF chartBounds = new Rectangle(chartLeft, chartTop, chartSize.Width, chartSize.Height);
					g.DrawImage(this.chartImage, chartBounds);

					// Puts back the frame background (this adornment), the border and any
					// explicitly set back color, clears the export size and relayouts the frame.
					if (exported)
					{
						this.frame.Background = this;
						this.frame.Border = border;
						if (!chartBackColor.IsEmpty)
						{
							this.chart.BackColor = chartBackColor;
						}
						this.chart.ExportImageSize = Size.Empty;
						this.frame.RecalcLayout(null, LayoutFlag.FullLayout | LayoutFlag.NoVisible);
					}
				}

				// The use text starts at useTop. The message, given a negative top, is aligned to
				// the bottom of the text bounds and is skipped when its font size was zeroed
				// above.
				DrawText(g, textBounds, useTop, useFontSize, useText, textColor);
				DrawText(g, textBounds, -1, messageFontSize, message, textColor);
			}

			g.Clip = null;
			clip.Dispose();
			return AdornmentFlags.Painted;
		}

		/// <summary>
		/// Command menus and command events are not handled; both members throw
		/// NotSupportedException.
		/// </summary>
		int SysaVo.WinForms.Internal.ICommandContext.GetCommandMenu(out string menuName)
		{
			menuName = string.Empty;
			throw new NotSupportedException();
		}

		void SysaVo.WinForms.Internal.ICommandContext.OnCommandEvent(object sender, SysaVo.WinForms.Internal.CommandsEventArgs e, ref bool handled)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The hot spot has no ID or title and supplies only its link.
		/// </summary>
		string SysaVo.WinForms.Internal.IHotSpot.ID
		{
			get
			{
				return null;
			}
		}

		string SysaVo.WinForms.Internal.IHotSpot.Title
		{
			get
			{
				return null;
			}
		}
		
		SysaVo.WinForms.Internal.ILink SysaVo.WinForms.Internal.IHotSpot.Link
		{
			get
			{
				if (this.link == null)
				{
					this.link = new SysaVo.WinForms.Link();
					this.link.Url = "http://" + GetUpgradeUrl(this.chart);
				}
				return this.link;
			}
		}

		/// <summary>
		/// Only the chart snapshot is released; clearing the field makes the next paint render a
		/// new one.
		/// </summary>
		protected override void ReleaseResources()
		{
			if (this.chartImage != null)
			{
				this.chartImage.Dispose();
				this.chartImage = null;
			}
		}

		/// <summary>
		/// Only null falls back to the default; an empty extra value is returned unchanged.
		/// </summary>
		private static string GetLicenseValue(Chart chart, string key, string defaultValue)
		{
			string value = chart.License.GetExtraValue(key);
			if (value == null) 
			{
				return defaultValue;
			}
			return value;
		}

		internal static string GetUpgradeUrl(Chart chart)
		{
			return GetLicenseValue(chart, "DSU", "www.samplevendor.example/upgradedevstudio/");
		}

		internal static string GetCompanyName(Chart chart)
		{
			return GetLicenseValue(chart, "DSN", "Sample Vendor");
		}

		/// <summary>
		/// A font size of 0 measures as 0, matching DrawText, which skips size 0. Null text gives
		/// the font's line height; other text gives its height wrapped to the bounds width.
		/// </summary>
		private static int MeasureTextHeight(IGraphicsEx g, int fontSize, string text, System.Drawing.Rectangle bounds)
		{
			if (fontSize == 0)
			{
				return 0;
			}
			System.Drawing.Font font = new Font("Verdana", fontSize);
			int height;
			if (text == null)
			{
				height = (int) g.GetFontHeight(font);
			}
			else
			{
				height = (int) g.MeasureString(text, font, bounds.Width, false).Height;
			}
			font.Dispose();
			return height;
		}

		/// <summary>
		/// A top of 0 or more places the text there, centered unless its measured width exceeds the
		/// bounds, in which case it is left-aligned; a negative top keeps the full bounds and puts
		/// the text, centered, on the bottom edge.
		/// </summary>
		internal static void DrawText(IGraphicsEx g, System.Drawing.Rectangle bounds, int top, int fontSize, string text, System.Drawing.Color color)
		{
			if (fontSize == 0)
			{
				return;
			}
			System.Drawing.Font font = new Font("Verdana", fontSize);
			System.Drawing.Brush brush = new System.Drawing.SolidBrush(color);
			System.Drawing.StringFormat format = new StringFormat();
			System.Drawing.Size textSize = g.MeasureString(text, font, 0, false).ToSize();
			format.Alignment = StringAlignment.Center;
			if (top >= 0)
			{
				bounds.Y = top;
				if (textSize.Width > bounds.Width)
				{
					format.Alignment = StringAlignment.Near;
				}
			}
			else
			{
				format.LineAlignment = StringAlignment.Far;
			}
			RectangleF layout = bounds;
			g.DrawString(text, font, brush, layout, format);
			format.Dispose();
			brush.Dispose();
			font.Dispose();
		}
	}
}
