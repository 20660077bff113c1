/*
 * Lazily shared singleton holding a directory-creation helper.
 */
using System.IO;

namespace ClassLibraryTools.Utils
{
    public sealed class UtilGlobal
    {
        private static readonly UtilGlobal instance = new UtilGlobal();
        /// <summary>
        /// An explicit static constructor makes the instance be created on first use of the type.
        /// </summary>
        static UtilGlobal()
        {

        }

        private UtilGlobal()
        {

        }

        public static UtilGlobal Instance
        {
            get
            {
                return instance;
            }
        }

        public void CrearDirectorio(string path)
        {
            // Does nothing when the folder already exists.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
