using DravoTec.WinForms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace DravoTec.WinForms.Adornments.Internal
{
}
namespace DravoTec.WinForms.Internal
{
}
namespace DravoTec.WinForms
{
}
