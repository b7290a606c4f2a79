using System.Windows.Forms;

namespace App.Resources
{
    /// <summary>
    /// Cache clearing is called on this type through a static method.
    /// </summary>
    public class CacheClearer
    {
    }
}
