/*
 * Provides a borderless, non-activating, topmost popup form that fades in and out through Win32
 * AnimateWindow when unmanaged code is permitted and the host enables animation, and otherwise
 * just toggles Visible. Derived classes supply placement through ComputeBounds and drawing through
 * PaintContent. OnPaint syncs Visible to IsReady and then calls PaintContent. The constructor
 * stores the host before Init runs, and Init probes the unmanaged-code permission once;
 * ApplyVisibility relies on that stored result on every call.
 */
namespace DravoTec.WinForms
{
   using System;
   using System.Runtime.InteropServices;
   using System.Drawing;
   using System.Windows.Forms;
   using System.Security;
   using System.Security.Permissions;

   internal abstract class AnimatedPopupBase : Form
   {
      /// <summary>
      /// Window style bits OR-ed into CreateParams. The extended styles stop the window from
      /// activating on click, keep it off the taskbar and keep it on top; the class styles add a
      /// drop shadow and cache the screen bits under the popup.
      /// </summary>
      private const int WS_EX_NOACTIVATE = 0x8000000;
      private const int WS_EX_TOPMOST = 8;
      private const int WS_EX_TOOLWINDOW = 0x80;
      private const int CS_SAVEBITS = 0x800;
      private const int CS_DROPSHADOW = 0x20000;
      // animation
      private const int AW_HIDE =      1 << 16;
      private const int AW_ACTIVATE =  1 << 17;
      private const int AW_SLIDE =     1 << 18;
      private const int AW_BLEND =     1 << 19;

      /// <summary>
      /// Set once by CheckRestrictedMode during construction; when false, ApplyVisibility falls
      /// back to setting Visible directly.
      /// </summary>
      private bool unmanagedCodeAllowed;
      private PopupOwner parent;
      /// <summary>
      /// Backs IsReady and holds the requested visibility, which OnPaint enforces.
      /// </summary>
      private bool pluginVisible;

      /// <summary>
      /// The second argument of AnimateWindow is the animation time in milliseconds.
      /// </summary>
      [DllImport("user32.dll", PreserveSig = true)]
      internal static extern int AnimateWindow(HandleRef hWnd, Int32 animate, Int32 flags);
      protected abstract Rectangle ComputeBounds(); // must be overriden in derived classes
      protected abstract void PaintContent(Graphics g, Rectangle r); // must be overriden in derived classes


      public PopupOwner Host
      {
          get
          {
              return this.parent;
          }

          set
          {
              parent = value;
          }
      }

      public bool IsReady
      {
          get
          {
              return pluginVisible;
          }

          private set
          {
              pluginVisible = value;
          }
      }

      protected override bool ShowWithoutActivation
      {
          get
          {
              return true;
          }
      }

      /// <summary>
      /// If a SecurityException is thrown, the unmodified base parameters are returned, so the
      /// popup then lacks the shadow, no-activate and topmost styles.
      /// </summary>
      protected override CreateParams CreateParams
      {
          get
          {
              try
              {
                  CreateParams cp = base.CreateParams;
                  cp.ClassName = null;
                  cp.ClassStyle |= CS_DROPSHADOW | CS_SAVEBITS;
                  cp.ExStyle |= WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST;
                  return cp;
              }
              catch (SecurityException)
              {
                  return base.CreateParams;
              }
          }
      }

      // Summary:
      //     Gets a System.Windows.Forms.BindingContext containing the collection of
      //     System.Windows.Forms.BindingManagerBase objects for this System.Windows.Forms.Form.
      public override BindingContext BindingContext
      {
          // FindForm returns null when the plugin control is not yet on a form, and this getter
          // then throws; it also throws if Host is null.
          get
          {
              // the popup is a top-level form and is used by the chart without parent
              // we need to get a parent AND to support complex controls as popup, so we override the 
              // standard implementation
              return Host.Plugin.FindForm().BindingContext;  
          }
          set
          {
              Host.Plugin.FindForm().BindingContext = value;
          }
      }

      /// <summary>
      /// Host is assigned before Init, so anything Init triggers can already reach the owner.
      /// </summary>
      public AnimatedPopupBase(PopupOwner parent)
      {
          this.Host = parent;
          Init();
      }

      protected override void Dispose(bool disposing)
      {

          base.Dispose(disposing);

      }

      private void Init()
      {
         // Starting at false makes OnPaint keep the form hidden until ApplyVisibility(true) is
         // called.
         IsReady = false;

         this.ResizeRedraw = true;
         // Stays zero-sized until a derived ComputeBounds sets the real bounds.
         this.Size = new Size(0, 0);
         this.ShowInTaskbar = false;
         this.FormBorderStyle = FormBorderStyle.None;
         this.StartPosition = FormStartPosition.Manual;

         // Makes the popup non-selectable, not opaque and double-buffered, with all painting done
         // in WM_PAINT so that PaintContent draws without a separate background erase.
         SetStyle(ControlStyles.Opaque | ControlStyles.Selectable, false);
         SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint
             | ControlStyles.OptimizedDoubleBuffer, true);
         CheckRestrictedMode();
      }
      private void ShowAndAnimateWindow(int animFlags)
      {
         try
         {
            // A SecurityException is swallowed, so in that case the window state is left
            // unchanged.
            AnimateWindow(new HandleRef(this, Handle), 250, animFlags);
         }
         catch (SecurityException)
         {
            // must be in restricted security mode
         }
      }

      private void CheckRestrictedMode()
      {
         try
         {
            // The Demand throws a SecurityException if any caller on the stack lacks
            // unmanaged-code permission.
            new SecurityPermission(SecurityPermissionFlag.UnmanagedCode).Demand();
            unmanagedCodeAllowed = true;
         }
         catch (SecurityException)
         {
            unmanagedCodeAllowed = false;
         }
      }

      /// <summary>
      /// Records the request in IsReady first, then animates or sets Visible. For example,
      /// show=false with animation passes AW_HIDE|AW_BLEND. The return value is the requested
      /// state, not a check that the window actually changed.
      /// </summary>
      internal virtual bool ApplyVisibility(bool show)
      {
          this.IsReady = show;

          if (this.unmanagedCodeAllowed && this.Host.AnimationEnabled)
          {
              int flags = show ? 0 : AW_HIDE;
              this.ShowAndAnimateWindow(flags | AW_BLEND);
          }
          else
          {
              this.Visible = show;
          }

          return this.IsReady;
      }

      // Summary:
      //     Raises the System.Windows.Forms.Control.Paint event.
      //
      // Parameters:
      //   e:
      //     A System.Windows.Forms.PaintEventArgs that contains the event data.
      protected override void OnPaint(PaintEventArgs e)
      {
          // Reconciles Visible with the requested state on every paint, so a window shown through
          // AnimateWindow ends up with Visible matching IsReady.
          if (Visible != IsReady)
          {
              Visible = IsReady;
          }

          PaintContent(e.Graphics, e.ClipRectangle);
      }
   }
}
