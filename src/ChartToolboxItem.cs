/*
 * Provides a design-time toolbox entry that, when dropped on a designer surface, makes the host
 * project reference the assemblies a Chart relies on and then creates a single Chart component
 * through the designer host. The protected constructor restores the item's state through the base
 * Deserialize, so the item can be rebuilt when the toolbox deserializes it.
 */
using System;

namespace DravoTec.WinForms
{
    [Serializable()]
    public class ChartToolboxItem : System.Drawing.Design.ToolboxItem
    {
        public ChartToolboxItem(Type tooltype) : base(tooltype)
        {
        }

        protected ChartToolboxItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            Deserialize(info, context);
        }

        protected override System.ComponentModel.IComponent[] CreateComponentsCore(System.ComponentModel.Design.IDesignerHost host)
        {
            System.ComponentModel.Design.ITypeResolutionService typeResSvc = host.GetService(typeof(System.ComponentModel.Design.ITypeResolutionService)) as System.ComponentModel.Design.ITypeResolutionService;

            // Add references to the required assemblies.
            typeResSvc.ReferenceAssembly(typeof(SysaVo.WinForms.Internal.IPersistBase).Assembly.GetName());
            // The references are added before the component is created, so code the designer
            // generates for the Chart can resolve these types.
            typeResSvc.ReferenceAssembly(typeof(SysaVo.WinForms.Data.DataField).Assembly.GetName());
            typeResSvc.ReferenceAssembly(typeof(Chart).Assembly.GetName());
            typeResSvc.ReferenceAssembly(typeof(DravoTec.WinForms.Adornments.SimpleBorder).Assembly.GetName());

            // Creating through the host rather than with new lets the designer site and name the
            // component.
            System.ComponentModel.IComponent comp = host.CreateComponent(typeof(Chart));

            return new System.ComponentModel.IComponent[] { comp };
        }
    }
}
