namespace DravoTec.WinForms.Internal.UI
{
  internal class GalleryExtensionContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return string.Empty;
      }
    }
  }

  internal class GalleryLineContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "LINES";
      }
    }
  }

  internal class GalleryBarContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "BARS";
      }
    }
  }

  internal class GalleryHorizontalBarContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "HBARS";
      }
    }
  }

  internal class GalleryConeContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "CONES";
      }
    }
  }

  internal class GalleryAreaContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "AREA";
      }
    }
  }

  internal class GalleryBubbleContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "BUBBLE";
      }
    }
  }

  internal class GalleryPieDoughnutContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "PIEDOUGHNUT";
      }
    }
  }

  internal class GalleryPyramidContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "PYRAMID";
      }
    }
  }

  internal class GalleryScatterContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "SCATTER";
      }
    }
  }

  internal class GallerySurfaceContourContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "SURFACECONTOUR";
      }
    }
  }

  internal class GalleryRadarPolarContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "RADARPOLAR";
      }
    }
  }

  internal class GalleryCombinationContainer : GalleryMenuContainer
  {
    protected override string Key
    {
      get
      {
        return "COMBINATION";
      }
    }
  }

  internal class GalleryFinancialContainer : GalleryMenuContainer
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
