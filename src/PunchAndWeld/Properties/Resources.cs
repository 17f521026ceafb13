using System.Drawing;

namespace PunchAndWeld.Properties
{
    /// <summary>
    /// The form's images, embedded in the program. background1 is a blank placeholder.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap background1
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("PunchAndWeld.Properties.background1.png")); }
        }
    }
}
