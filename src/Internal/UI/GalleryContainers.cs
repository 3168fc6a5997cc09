/*
 * Declares fourteen gallery menu containers that differ only in the Key each overrides from
 * GalleryMenuContainer. Each key is a fixed uppercase literal, except GalleryExtensionContainer's,
 * which is an empty string. No container holds state, so each Key is the same on every read, and
 * no two containers here return the same value.
 */
namespace DravoTec.WinForms.Internal.UI
{
  internal partial class GalleryExtensionContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        // This is the only container here whose key is empty rather than an uppercase word.
        return string.Empty;
      }
    }
  }

  internal partial class GalleryLineContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        // Keys are plain literals, so renaming one changes the value callers of Key receive
        // without any compile-time check.
        return "LINES";
      }
    }
  }

  internal partial class GalleryBarContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "BARS";
      }
    }
  }

  internal partial class GalleryHorizontalBarContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        // Compound keys are written as one unspaced word, as here and in PIEDOUGHNUT,
        // SURFACECONTOUR and RADARPOLAR.
        return "HBARS";
      }
    }
  }

  internal partial class GalleryConeContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "CONES";
      }
    }
  }

  internal partial class GalleryAreaContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "AREA";
      }
    }
  }

  internal partial class GalleryBubbleContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "BUBBLE";
      }
    }
  }

  internal partial class GalleryPieDoughnutContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "PIEDOUGHNUT";
      }
    }
  }

  internal partial class GalleryPyramidContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "PYRAMID";
      }
    }
  }

  internal partial class GalleryScatterContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "SCATTER";
      }
    }
  }

  internal partial class GallerySurfaceContourContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "SURFACECONTOUR";
      }
    }
  }

  internal partial class GalleryRadarPolarContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "RADARPOLAR";
      }
    }
  }

  internal partial class GalleryCombinationContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "COMBINATION";
      }
    }
  }

  internal partial class GalleryFinancialContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "FINANCIAL";
      }
    }
  }
}
