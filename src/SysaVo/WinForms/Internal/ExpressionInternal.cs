/*
 * Declares a class-level label attribute, a product-info subclass that sets its version and name
 * in its constructor, and a constant version suffix.
 */
namespace SysaVo.WinForms.Internal 
{
 
 [System.AttributeUsage(System.AttributeTargets.Class)]
 internal sealed class LabelAttribute : System.Attribute 
{
private readonly string m_productVersion;
public LabelAttribute(string productVersion) 
{
m_productVersion = productVersion;
}

public string GetLabel() 
{
// A null label comes back as an empty string, so callers never get null.
if (m_productVersion != null) return m_productVersion;
else  return string.Empty;
}

 }

 internal class DravoTecProductInfo:ProductInfoBase<DravoTecProductInfo> 
{
public DravoTecProductInfo():base() 
{
Version = "8.0";
Name = "DravoTec for .NET";
}
 }
    
 internal class VersionInfo 
{
public const string VersionSuffix = ".8";
 }
}
