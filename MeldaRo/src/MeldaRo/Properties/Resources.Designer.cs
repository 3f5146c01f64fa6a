namespace MeldaRo.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx (images and the form icon).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("MeldaRo.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Icon mivoza
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("mivoza", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap DFS400_Icon14px_Tips
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DFS400_Icon14px_Tips", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap DFS400_Icon14px_Tips_mouseOn
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DFS400_Icon14px_Tips_mouseOn", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap DFS400_Icon14px_Tips_mouseDown
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DFS400_Icon14px_Tips_mouseDown", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap arrow_drop_down_16dp_00263D
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("arrow_drop_down_16dp_00263D", resourceCulture); }
        }
    }
}
