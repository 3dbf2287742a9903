using System.Collections.Generic;
using System.IO;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// Finds the IODD files in a folder and its sub-folders.
    /// </summary>
    public sealed class Discovery_t
    {
        private readonly string _folder;

        /// <summary>
        /// Initializes a new instance of the <see cref="Discovery_t"/> class.
        /// </summary>
        /// <param name="folder">The folder to search.</param>
        public Discovery_t(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Gets the IODD files (named *-IODD1.1.xml or *-IODD1.0.1.xml; their language files are left out).
        /// </summary>
        public IEnumerable<string> GetIodds()
        {
            foreach (string file in Directory.EnumerateFiles(_folder, "*.xml", SearchOption.AllDirectories))
            {
                if (file.EndsWith("-IODD1.1.xml") || file.EndsWith("-IODD1.0.1.xml"))
                {
                    yield return file;
                }
            }
        }
    }
}
