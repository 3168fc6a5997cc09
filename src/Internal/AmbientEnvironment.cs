// The highlight target that a data grid hands to its HighlightDataGridAttributes: the same object as the
// HighlightLegendAttributes.Target it sets later (DataGrid.DesignerSerialization.cs), so the same type.
global using AmbientEnvironment = DravoTec.WinForms.Internal.Target;
