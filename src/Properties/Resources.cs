/*
 * Gives typed access to the bitmaps in the assembly's resources. One ResourceManager is built on
 * first use for the base name texManager.Properties.Resources and is reused for every later
 * lookup. Each property fetches its image by name when it is read and casts it to Bitmap.
 */
namespace texManager.Properties
{
    /// <summary>
    /// The images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read, after which the same instance is always
        /// returned.
        /// </summary>
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Built only on first access, with this class's assembly as the place the
                // resources are read from.
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("texManager.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// No culture is passed, so GetObject uses the current UI culture. A name the resources
        /// lack gives null, and an entry that is not a Bitmap throws InvalidCastException at the
        /// cast.
        /// </summary>
        internal static System.Drawing.Bitmap FolderClosed_grey_16x => (System.Drawing.Bitmap)ResourceManager.GetObject("FolderClosed_grey_16x");
        internal static System.Drawing.Bitmap FolderOpened_grey_16x => (System.Drawing.Bitmap)ResourceManager.GetObject("FolderOpened_grey_16x");
        internal static System.Drawing.Bitmap GoToBottom_16x => (System.Drawing.Bitmap)ResourceManager.GetObject("GoToBottom_16x");
        internal static System.Drawing.Bitmap GoToTop_16x => (System.Drawing.Bitmap)ResourceManager.GetObject("GoToTop_16x");
        internal static System.Drawing.Bitmap CabinetProject_32x => (System.Drawing.Bitmap)ResourceManager.GetObject("CabinetProject_32x");
        internal static System.Drawing.Bitmap CabinetProject_32xActiv => (System.Drawing.Bitmap)ResourceManager.GetObject("CabinetProject_32xActiv");
        internal static System.Drawing.Bitmap Checkbox_24x => (System.Drawing.Bitmap)ResourceManager.GetObject("Checkbox_24x");
        internal static System.Drawing.Bitmap Checkbox_24x_aktiv => (System.Drawing.Bitmap)ResourceManager.GetObject("Checkbox_24x_aktiv");
        internal static System.Drawing.Bitmap Edit_grey_32x => (System.Drawing.Bitmap)ResourceManager.GetObject("Edit_grey_32x");
        internal static System.Drawing.Bitmap BuildSelection_32x => (System.Drawing.Bitmap)ResourceManager.GetObject("BuildSelection_32x");
        internal static System.Drawing.Bitmap Output_32x => (System.Drawing.Bitmap)ResourceManager.GetObject("Output_32x");
    }
}
