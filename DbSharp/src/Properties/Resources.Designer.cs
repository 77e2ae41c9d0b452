namespace DbSharp.Properties
{
    /// <summary>
    /// Typed access to Resources.resx: the toolbar and tree images and the texts Common.GetLocalText reads.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("DbSharp.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap addserver
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("addserver"); }
        }

        internal static System.Drawing.Bitmap refresh
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("refresh"); }
        }

        internal static System.Drawing.Bitmap filter
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("filter"); }
        }

        internal static System.Drawing.Bitmap word
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("word"); }
        }

        internal static System.Drawing.Bitmap loading2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("loading2"); }
        }
    }
}
