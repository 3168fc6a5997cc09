// PropertyManager is the project's property store (SysaVo.WinForms.Internal), not System.Windows.Forms.PropertyManager.
global using PropertyManager = SysaVo.WinForms.Internal.PropertyManager;
