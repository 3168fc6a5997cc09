/*
 * A horizontal thumbnail strip that shows a window of clickable image buttons between two arrow
 * buttons and tracks one selected index. Images arrive through AddImageStrip, and each call
 * rebuilds the PictureBox array and the visible window in CreateButtons. The arrow clicks shift
 * firstVisible by one and rebuild. Clicking a thumbnail goes through SetIndex, which moves the
 * highlight and raises the selection event. Hover colours and arrow artwork are swapped by mouse
 * handlers that share selectedButton to leave the current selection highlighted.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI {
	internal class ImageScrollPanel : UserControl {
		public int GetIndex() {
			return selectedIndex;
		}

		public ImageScrollPanel() {	
			SetStyle( ControlStyles.OptimizedDoubleBuffer, true );

			InitializeComponent();

			images = new ImageList();
			// Strips added later are sliced into 46-pixel squares, so each thumbnail must be that
			// size.
			images.ImageSize = new Size( IMAGESIZE, IMAGESIZE );

			buttonImages = new ImageList();
			buttonImages.ImageSize = new Size( 8, 54 );

			// The arrow strip is sliced into 8x54 frames: indices 0–2 are the left arrow's idle,
			// pressed and hover states, and 3–5 are the right arrow's.
			buttonImages.Images.AddStrip ( Properties.Resources.ImageListButton );
		
			button1.BackgroundImage = buttonImages.Images[0];
			button2.BackgroundImage = buttonImages.Images[3];

			ControlStyleUtils.ApplyButtonStyles( button1, ButtonStyles.None );
			ControlStyleUtils.ApplyButtonStyles( button2, ButtonStyles.None );

			// With no images loaded yet, this returns at once and buttons stays null.
			CreateButtons();

			firstVisible = 0;
		}

		/// <summary>
		/// Lock-free add: if another thread replaced the field between the read and the
		/// CompareExchange, the loop retries against the newer delegate.
		/// </summary>
		public void AddSelectionChanged( EventHandler value ) {
			EventHandler value2;
			EventHandler value3 = selectionChanged;
			do {
				value2 = value3;
				EventHandler value4 = (EventHandler)Delegate.Combine(value2, value);
				value3 = Interlocked.CompareExchange<EventHandler>(ref selectionChanged, value4, value2);
			} while (value3 != value2);
		}

		public void RemoveSelectionChanged( EventHandler value ) {
			EventHandler value2;
			EventHandler value3 = selectionChanged;
			do {
				value2 = value3;
				EventHandler value4 = (EventHandler)Delegate.Remove(value2, value);
				value3 = Interlocked.CompareExchange<EventHandler>(ref selectionChanged, value4, value2);
			} while (value3 != value2);
		}

		/// <summary>
		/// selectedIndex is stored and the event raised even when value has no matching button, so
		/// listeners may see an index past the thumbnails.
		/// </summary>
		public void SetIndex( int value ) {
			if ( buttons == null )
				CreateButtons();

			if ( value < buttons.Length ) {
				if ( selectedButton != null )
					selectedButton.BackColor = ControlStyleUtils.BorderInactiveColor;
				selectedButton = buttons[ value ];
				selectedButton.BackColor = ControlStyleUtils.BorderHighlightColor;
			}

			selectedIndex = value;

			if ( selectionChanged != null )
				selectionChanged.Invoke( this, EventArgs.Empty );
		}

		public void AddImageStrip( Image imagestrip ) {			
			images.Images.AddStrip ( imagestrip );
			CreateButtons();
			Invalidate();
		}

		private const int IMAGESIZE = 46;

		private ImageList images;
		private ImageList buttonImages;
		private int selectedIndex;
		private int firstVisible;
		private EventHandler selectionChanged;
		private PictureBox[] buttons;
		private PictureBox selectedButton;
		private IContainer components;
		private Button button1;
		private Button button2;
		private Panel panel1;

		/// <summary>
		/// Slot count example: Width 236 minus two 11-pixel arrows leaves 214, and 214 / 46 gives 4
		/// visible thumbnails starting at firstVisible.
		/// </summary>
		private void CreateButtons() {
			if ( images.Images.Count == 0 )
				return;

			this.SuspendLayout();
			panel1.Controls.Clear();

			int pictureindex = 0;
			int pictureCount = images.Images.Count;

			int usedSpace = Width - ( button1.Width + button2.Width );
			int buttonCount = usedSpace / IMAGESIZE;
			int buttonTotal = Math.Min( buttonCount, ( pictureCount - firstVisible ) );
			int displayedCount = 0;

			// The array is rebuilt only when the image count changes, and the old selection is
			// reattached by index to the new button.
			if ( buttons == null || buttons.Length != pictureCount ) {
				bool hadSelection = ( selectedButton != null );
				buttons = CreateButtonArray( pictureCount );
				if ( hadSelection && selectedIndex < buttons.Length )
					selectedButton = buttons[ selectedIndex ];
			}

			foreach ( PictureBox pb in buttons ) {
				if ( pictureindex >= firstVisible && displayedCount < buttonTotal ) {
					panel1.Controls.Add( pb );

					if ( pb != selectedButton ) {
						pb.BackColor = ControlStyleUtils.BorderInactiveColor;
					} else {
						selectedButton.BackColor = ControlStyleUtils.BorderHighlightColor;
					}

					displayedCount++;
				}
				pictureindex++;
			}

			this.ResumeLayout();
		}

		/// <summary>
		/// The parameter shadows the buttons field, so the field is untouched until the caller
		/// assigns the result.
		/// </summary>
		private PictureBox[] CreateButtonArray( int buttons ) {
			PictureBox[] array = new PictureBox[ buttons ];
			selectedButton = null;

			int buttonindex = 0;

			MouseEventHandler mouseevent = null;

			for ( int counter = 0; counter < buttons; counter++ ) {
				// A per-iteration copy, so each click closure selects its own index rather than
				// the loop's final value.
				int index = counter;

				PictureBox button = new PictureBox();
				button.Click += delegate( Object o, EventArgs e ) {
					SetIndex( index );
				};

				if ( mouseevent == null )
					mouseevent = ButtonOnMouseMove;
				button.MouseMove += mouseevent;
				button.MouseLeave += delegate( Object o, EventArgs e ) {
					if ( button != selectedButton ) 
						button.BackColor = Color.Empty;
				};

				Image I = images.Images[ buttonindex ];
				button.Image = I;
				button.Size = I.Size;
				// Adds 8 pixels so the 4-pixel padding on each side frames the image.
				button.Width += 8;
				button.Padding = new Padding( 4, 4, 4, 4 );
				button.BorderStyle = BorderStyle.None;
				button.Dock = DockStyle.Right;
				array[ buttonindex ] = button;
				buttonindex++;
			}
			return array;
		}

		private void ButtonOnMouseMove( Object sender, MouseEventArgs e ) {
			if ( sender != selectedButton ) {
				( (Control)sender ).BackColor = ControlStyleUtils.HighlightBackgroundColor;
			}
		}

		protected override void SetBoundsCore( int x, int y, int width, int height, BoundsSpecified specified ) {
			//snap to size if available
			width = ( width / 54 ) * 54 + 22;

			base.SetBoundsCore( x, y, width, 56, specified );
		}

		private void button1_MouseClick( Object sender, MouseEventArgs e ) {
			if ( firstVisible > 0 ) {
				firstVisible--;
				CreateButtons();
				Invalidate();
			}
		}

		private void button2_MouseClick( object sender, MouseEventArgs e ) {
			int usedSpace = Width - ( button1.Width + button2.Width );
			int buttonCount = usedSpace / IMAGESIZE;
			int total = 0;

			if ( buttons != null )
				total = buttons.Length;

			// Example: 10 thumbnails and 4 slots stop scrolling once firstVisible reaches 6,
			// keeping the last thumbnail at the right edge.
			bool another = ( firstVisible < total - buttonCount );
			if ( another ) {
				firstVisible++;
				CreateButtons();
				Invalidate();
			}
		}

		private void button1_MouseDown( object sender, MouseEventArgs e ) {
			button1.BackgroundImage = buttonImages.Images[1];
		}

		private void button1_MouseLeave( object sender, EventArgs e ) {
			button1.BackgroundImage = buttonImages.Images[0];
		}

		private void button1_MouseMove( object sender, MouseEventArgs e ) {
			button1.BackgroundImage = buttonImages.Images[2];
		}

		private void button2_MouseDown( object sender, MouseEventArgs e ) {
			button2.BackgroundImage = buttonImages.Images[4];
		}

		private void button2_MouseLeave( object sender, EventArgs e ) {
			button2.BackgroundImage = buttonImages.Images[3];
		}

		private void button2_MouseMove( object sender, MouseEventArgs e ) {
			button2.BackgroundImage = buttonImages.Images[5];
		}

		protected override void Dispose( bool disposing ) {
			if ( disposing && ( components != null ) )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// panel1 is added first, which puts it at the front of the z-order, so docking lays it out
		/// last and it fills the space the two docked arrows leave.
		/// </summary>
		private void InitializeComponent() {
			this.button1 = new Button();
			this.button2 = new Button();
			this.panel1 = new Panel();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.BackColor = Color.Transparent;
			this.button1.BackgroundImageLayout = ImageLayout.Stretch;
			this.button1.Dock = DockStyle.Left;
			this.button1.FlatAppearance.BorderColor = SystemColors.Control;
			this.button1.FlatStyle = FlatStyle.Flat;
			this.button1.ForeColor = SystemColors.Control;
			this.button1.Location = new Point( 0, 0 );
			this.button1.Name = "button1";
			this.button1.Size = new Size( 11, 50 );
			this.button1.TabIndex = 0;
			this.button1.UseVisualStyleBackColor = false;
			this.button1.MouseClick += new MouseEventHandler( this.button1_MouseClick );
			this.button1.MouseDown += new MouseEventHandler( this.button1_MouseDown );
			this.button1.MouseLeave += new EventHandler( this.button1_MouseLeave );
			this.button1.MouseMove += new MouseEventHandler( this.button1_MouseMove );
			// 
			// button2
			// 
			this.button2.BackColor = Color.Transparent;
			this.button2.BackgroundImageLayout = ImageLayout.Stretch;
			this.button2.Dock = DockStyle.Right;
			this.button2.FlatAppearance.BorderColor = SystemColors.Control;
			this.button2.FlatStyle = FlatStyle.Flat;
			this.button2.ForeColor = SystemColors.Control;
			this.button2.Location = new Point( 225, 0 );
			this.button2.Name = "button2";
			this.button2.Size = new Size( 11, 50 );
			this.button2.TabIndex = 1;
			this.button2.UseVisualStyleBackColor = false;
			this.button2.MouseClick += new MouseEventHandler( this.button2_MouseClick );
			this.button2.MouseDown += new MouseEventHandler( this.button2_MouseDown );
			this.button2.MouseLeave += new EventHandler( this.button2_MouseLeave );
			this.button2.MouseMove += new MouseEventHandler( this.button2_MouseMove );
			// 
			// panel1
			// 
			this.panel1.BackColor = Color.Transparent;
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point( 11, 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size( 214, 50 );
			this.panel1.TabIndex = 2;
			// 
			// ImageScrollPanel
			// 
			this.Controls.Add( this.panel1 );
			this.Controls.Add( this.button2 );
			this.Controls.Add( this.button1 );
			this.Name = "ImageScrollPanel";
			this.Size = new Size( 236, 50 );
			this.ResumeLayout( false );
		}
	}
}
