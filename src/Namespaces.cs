// Namespaces that only using directives name; they hold no types of their own.
namespace DravoTec.WinForms.Adornments.ShapeDefs
{
}
namespace DravoTec.WinForms.Analysis
{
}
namespace DravoTec.WinForms.Annotations
{
}
namespace DravoTec.WinForms.Collections
{
}
namespace DravoTec.WinForms.Compatibility
{
}
namespace DravoTec.WinForms.Configuration
{
}
namespace DravoTec.WinForms.Data
{
}
namespace DravoTec.WinForms.Data.Controls
{
}
namespace DravoTec.WinForms.DataProcessing
{
}
namespace DravoTec.WinForms.DataProviders
{
}
namespace DravoTec.WinForms.DataTransform
{
}
namespace DravoTec.WinForms.Designers
{
}
namespace DravoTec.WinForms.Globalization
{
}
namespace DravoTec.WinForms.Info
{
}
namespace DravoTec.WinForms.Internal.Enums
{
}
namespace DravoTec.WinForms.Internal.Serialization
{
}
namespace DravoTec.WinForms.L10N
{
}
namespace DravoTec.WinForms.LookAndFeel
{
}
namespace DravoTec.WinForms.Primitives
{
}
namespace DravoTec.WinForms.SampleData
{
}
namespace DravoTec.WinForms.Serialization
{
}
namespace DravoTec.WinForms.Serialization.Documents
{
}
namespace DravoTec.WinForms.SerializationHelpers
{
}
namespace DravoTec.WinForms.Serializing
{
}
namespace DravoTec.WinForms.Themes
{
}
namespace DravoTec.WinForms.UI
{
}
namespace SysaVo.DravoTec
{
}
namespace SysaVo.DravoTec.Internal
{
}
namespace SysaVo.WinForms.Adornments
{
}
namespace SysaVo.WinForms.Collections
{
}
namespace SysaVo.WinForms.Collections.Specialized
{
}
namespace SysaVo.WinForms.ComponentModel
{
}
namespace SysaVo.WinForms.Configuration
{
}
namespace SysaVo.WinForms.Controls
{
}
namespace SysaVo.WinForms.Controls.Connectivity
{
}
namespace SysaVo.WinForms.Controls.Drawing
{
}
namespace SysaVo.WinForms.Controls.Enums
{
}
namespace SysaVo.WinForms.Controls.Serialization
{
}
namespace SysaVo.WinForms.Core
{
}
namespace SysaVo.WinForms.Data.Accessors
{
}
namespace SysaVo.WinForms.Data.Comparers
{
}
namespace SysaVo.WinForms.Drawing
{
}
namespace SysaVo.WinForms.Externals
{
}
namespace SysaVo.WinForms.Handles
{
}
namespace SysaVo.WinForms.Internal.ComponentModel
{
}
namespace SysaVo.WinForms.Internal.Data
{
}
namespace SysaVo.WinForms.Internal.Drawing
{
}
namespace SysaVo.WinForms.Internal.Parsing
{
}
namespace SysaVo.WinForms.Internal.Professional
{
}
namespace SysaVo.WinForms.Internal.Properties
{
}
namespace SysaVo.WinForms.Internal.Serialization
{
}
namespace SysaVo.WinForms.Serialization
{
}
namespace SysaVo.WinForms.UI
{
}
namespace SysaVo.WinForms.Undo
{
}
