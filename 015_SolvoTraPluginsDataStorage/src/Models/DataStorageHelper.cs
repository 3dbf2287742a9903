using System;
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Interfaces;

namespace SolvoTra.Plugins.DataStorage.Models
{
    /// <summary>
    /// Helper class for data storage object processing.
    /// </summary>
    public static class DataStorageHelper
    {
        /// <summary>
        /// Creates the data storage objects based on the specified data.
        /// </summary>
        /// <param name="dsData">Content of the data storage.</param>
        /// <param name="masterName">Name of the master.</param>
        /// <param name="dsObjects">The parsed data storage objects.</param>
        /// <param name="logger">The logger.</param>
        /// <returns></returns>
        public static bool ProcessDataStorageContent(List<byte> dsData, string masterName, out List<DataStorageObject_t> dsObjects, ILogger logger)
        {
            // dsObjects is assigned before any check, so on a false return it still holds the
            // objects parsed before the failure.
            dsObjects = new List<DataStorageObject_t>();
            bool finish = false;
            int pos = 0;
            // Each record is a 2 byte big-endian index, a 1 byte subindex, a 1 byte length and
            // then that many data bytes. Fewer than 4 bytes cannot hold even one header, so empty
            // input fails.
            if (dsData.Count >= 4)
            {
                while (!finish)
                {
                    //Are the last 4 bytes remaining (index, subindex and length) to be read?
                    if (pos + 4 > dsData.Count)
                    {
                        logger.LogError(masterName + ": Can't process the received data storage content, " +
                            string.Format("processing the data in the position: {0} terminated, at least 4 octet data (index, subindex, length) is expected to continue with the processing.", pos) +
                            Environment.NewLine + "The received data: " + Utility.ByteArrayToString(dsData.ToArray()));
                        return false;
                    }

                    //Parsing the index                   
                    UInt16 tmpIndex = 0;
                    // High byte first: the bytes 0x12, 0x34 give index 0x1234 (4660).
                    tmpIndex = (UInt16)((dsData[pos]) * 256 + dsData[pos + 1]);

                    //Parsing the subindex
                    byte subIndex = dsData[pos + 2];

                    //Parsing the length of the data
                    int length = dsData[pos + 3];

                    // A zero length is only reported as a notification. Parsing continues and the
                    // record is kept with empty data.
                    if (length == 0)
                    {
                        logger.LogNotification(masterName + ": Can't process the received data storage content, " +
                            string.Format("the specified length ({0} byte) at the position: {1} is invalid, at least one octet is expected.", length, (pos - 1)) +
                            Environment.NewLine + "The received data: " + Utility.ByteArrayToString(dsData.ToArray()));
                    }

                    // After skipping the header, the loop ends once this record reaches the end of
                    // the buffer. If bytes remain, the next pass needs another full 4 byte header.
                    pos = pos + 4;

                    //The complete ds object is read?
                    finish = ((pos + length) >= dsData.Count);

                    // A length running past the buffer fails the whole parse rather than keeping a
                    // partial record.
                    if (dsData.Count >= pos + length)
                    {
                        if (length > 0)
                        {
                            //Parsing the data
                            byte[] resultData = new byte[length];
                            Array.Copy(dsData.ToArray(), pos, resultData, 0, length);

                            //Creting the datastorage parameter:
                            dsObjects.Add(new DataStorageObject_t(tmpIndex, subIndex, resultData));
                            pos = pos + length;
                        }
                        else
                        {
                            // The constructor turns null into an empty array.
                            dsObjects.Add(new DataStorageObject_t(tmpIndex, subIndex, null));
                        }
                    }
                    else
                    {
                        //The specified length exceeds the received data count
                        logger.LogError(masterName + ": Can't process the received data storage content, " +
                            string.Format("the specified length ({0} byte) at the position: {1} exceeds the received data length: {2}.", length, (pos - 1), dsData.Count) +
                            Environment.NewLine + "The received data: " + Utility.ByteArrayToString(dsData.ToArray()));
                        return false;
                    }
                }
            }
            else
            {
                logger.LogError(String.Format("{0}: Can't process the received data storage content, the length is invalid ({1} byte). At least 4 octet is expected: 2 byte index + 1 byte subindex + 1 byte length.",
                        masterName, dsData.Count) +
                        Environment.NewLine + "The received data: " + Utility.ByteArrayToString(dsData.ToArray()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the data storage content based on the specified data storage objects.
        /// </summary>
        /// <param name="dsObjects">The ds objects.</param>
        /// <returns></returns>
        public static List<byte> CreateDataStorageContent(List<DataStorageObject_t> dsObjects)
        {
            // Records are concatenated in list order. A null or empty list gives an empty buffer,
            // which ProcessDataStorageContent rejects as shorter than 4 bytes.
            List<byte> result = new List<byte>();
            if (dsObjects != null)
            {
                foreach (DataStorageObject_t dsObject in dsObjects)
                {
                    result.AddRange(dsObject.ToArray());
                }
            }
            return result;
        }
    }
}
