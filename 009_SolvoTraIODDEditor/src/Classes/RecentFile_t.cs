using System;
using System.IO;
using SolvoTra.IODD_Editor.Interfaces;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// A recent-files entry identified by its path; equality compares only FilePath.
    /// </summary>
    [Serializable]
    public sealed class RecentFile_t : IElementValidator
    {
        private string _filePath;

        /// <summary>
        /// Gets or sets the full path / URL of the IODD File.
        /// </summary>
        public string FilePath
        {
            set => _filePath = value;
            get => _filePath;
        }

        /// <summary>
        /// Gets the plain name of the IODD File.
        /// </summary>
        public string FileName => Path.GetFileNameWithoutExtension(FilePath);

        /// <summary>
        /// Valid only while the file exists on disk; a null path counts as invalid.
        /// </summary>
        public bool Validate() => File.Exists(_filePath);

        public override int GetHashCode() => base.GetHashCode();

        public override bool Equals(object obj)
        {
            //We do nt want to compare null values
            if (obj is null)
                return false;
            //Let's very fast if it is the same type
            if (obj.GetType() != typeof(RecentFile_t))
                return false;

            // Ordinal, case-sensitive comparison, so paths differing only in letter case are
            // different entries.
            return string.Equals(((RecentFile_t)obj).FilePath, FilePath);
        }

        /// <summary>
        /// Leaves the path null until FilePath is set.
        /// </summary>
        public RecentFile_t()
        {

        }

        /// <summary>
        /// Initializes a new <see cref="RecentFile_t"/> for the given file.
        /// </summary>
        /// <param name="filePath">Full path of the IODD file.</param>
        public RecentFile_t(string filePath)
        {
            _filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        }
    }
}
