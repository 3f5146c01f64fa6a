// Hand-written accessor for Properties/Resources.resx (no designer generator is run).
namespace IxvoMex.Properties
{
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("IxvoMex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap bar
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("bar", resourceCulture); }
        }

        internal static System.Drawing.Bitmap selected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("selected", resourceCulture); }
        }

        internal static System.Drawing.Bitmap not_selected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("not_selected", resourceCulture); }
        }
    }
}
