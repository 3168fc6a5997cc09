global using FillMode = DravoTec.WinForms.Internal.FillMode;
