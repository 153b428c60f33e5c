using System.Drawing;

namespace ChildCare.Properties
{
    // the program's images: blank placeholders of their size
    internal static class Resources
    {
        internal static Bitmap logo => new Bitmap(400, 100);
        internal static Bitmap DirectorSign => new Bitmap(200, 60);
        internal static Bitmap print => new Bitmap(16, 16);
        internal static Bitmap arrowup => new Bitmap(16, 16);
    }
}
