/*
 * Gives outside callers the DravoTecProductInfo instance from
 * Singleton<DravoTecProductInfo>.Instance, typed as IProductInfo.
 */
using System;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
    [CLSCompliant(false)]
    public static class ProductInfoExternal
    {
        public static IProductInfo GetProductInfo()
        {
            return Singleton<DravoTecProductInfo>.Instance;
        }
    }
}
