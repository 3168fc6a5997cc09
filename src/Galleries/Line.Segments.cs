/*
 * EquivalentLine builds the quad between the points at index-1 and index, each swept through its
 * slot depth, and returns 1 when the 3D engine reports that plane visible, -1 otherwise.
 */
namespace DravoTec.WinForms.Galleries {
  using DravoTec.WinForms.Internal;
  using SysaVo.WinForms.Internal;

  public sealed partial class Line {
    /// <summary>
    /// index must be at least 1, since index-1 is read; bothVertical makes both ends use
    /// yFromValuePixel.
    /// </summary>
    static int EquivalentLine(IEngine3D engine, LogicalItem[] logicalItems, int index, bool bothVertical) {
      LogicalItem left=logicalItems[index-1], right=logicalItems[index];
      int leftY=bothVertical ? left.yFromValuePixel : left.yValuePixel;
      int rightY=bothVertical ? right.yFromValuePixel : right.yValuePixel;
      var pts=new Point3D[] {
        new Point3D(left.xValuePixel, leftY, left.zPixel),
        new Point3D(left.xValuePixel, leftY, left.zPixel+left.slotDepth),
        new Point3D(right.xValuePixel, rightY, right.zPixel+right.slotDepth),
        new Point3D(right.xValuePixel, rightY, right.zPixel)
      };
      Point3D normal;
      return engine.IsPlaneVisible(pts, out normal) ? 1 : -1;
    }
  }
}
