/*
 * Compares an object against a stored snapshot by serializing both with BinaryFormatter and
 * comparing the bytes. IndicateBaseProject has to be called first to store the snapshot. Until
 * then, and after it is given null or an object that fails to serialize, Check returns false.
 * Check returns true only when the current serialization matches the snapshot byte for byte.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace SolvoTra.Common.Utility.Features
{
    public class UnsavedChangesDetector_t
    {
        /// <summary>
        /// Serialized bytes of the last baseline; null means there is no baseline to compare with.
        /// </summary>
        private byte[] _serializedBaseProject;

        public UnsavedChangesDetector_t()
        {
        }

        public void IndicateBaseProject(object project)
        {
            if (project == null)
            {
                _serializedBaseProject = null;
                return;
            }
            _serializedBaseProject = Serialize(project);
        }

        public bool Check(object project)
        {
            if (project == null || _serializedBaseProject == null)
            {
                return false;
            }

            byte[] newSerializedData = Serialize(project);

            if (newSerializedData == null)
            {
                return false;
            }

            // True here means the bytes are identical to those stored by IndicateBaseProject.
            return _serializedBaseProject.SequenceEqual(newSerializedData);
        }

        private static byte[] Serialize(object project)
        {
            MemoryStream ms = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            try
            {
                // Only a SerializationException, such as one for a type not marked serializable,
                // is turned into null; other exceptions propagate to the caller.
                formatter.Serialize(ms, project);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                ms.Dispose();
                return null;
            }
            byte[] byteArray = ms.ToArray();
            ms.Dispose();
            return byteArray;
        }
    }
}
