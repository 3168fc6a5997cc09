/*
 * Holds a point with three integer coordinates, which the debugger shows as (x,y,z).
 */
using System.Diagnostics;

namespace DravoTec.WinForms.Internal
{
    [DebuggerDisplay("({x},{y},{z})")]
    public struct Point3D
    {
        public int x, y, z;

        public Point3D(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
