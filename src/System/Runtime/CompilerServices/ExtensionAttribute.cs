/*
 * Supplies the attribute type C# requires under this exact name for extension methods such as
 * those in BitmapExtensions.
 */
namespace System.Runtime.CompilerServices
{
    public class ExtensionAttribute : Attribute
    {
        public ExtensionAttribute()
        {
        }
    }
}
