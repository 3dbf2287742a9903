using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using Newtonsoft.Json;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.Plugins.DataStorage.Models;
using SolvoTra.Plugins.DataStorage.Resources;

namespace SolvoTra.Plugins.DataStorage.ViewModels
{
    /// <summary>
    /// View model of the Data Storage plugin: the data storage of the port's device as the master holds it
    /// (header and parameters), read from and written to the master through the port handler, opened from
    /// and saved to a file.
    /// </summary>
    public class DataStorageViewModel_t : INotifyPropertyChanged
    {
        private DataStorageHeader_t _header = new DataStorageHeader_t();
        private bool _isConnected;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the port handler the host hands to the plugin.
        /// </summary>
        public IPortHandler PortHandler { get; set; }

        /// <summary>
        /// Gets or sets the logger of the Control Tool.
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// Gets or sets whether the master is connected (reading, writing and clearing need it).
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                _isConnected = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        /// <summary>
        /// Gets the header of the data storage: the device it belongs to and the parameter checksum.
        /// </summary>
        public DataStorageHeader_t Header
        {
            get { return _header; }
            private set
            {
                _header = value ?? new DataStorageHeader_t();
                OnPropertyChanged(nameof(Header));
            }
        }

        /// <summary>
        /// Gets the parameters stored in the data storage.
        /// </summary>
        public ObservableCollection<DataStorageObject_t> Objects { get; } = new ObservableCollection<DataStorageObject_t>();

        /// <summary>
        /// Reads out the actual data storage content from the master.
        /// </summary>
        public Result_t ReadDataStorage()
        {
            Result_t result = PortHandler.GetDataStorage(out DataStorageHeader_t header, out byte[] data);
            if (result != Result_t.SuccessResult)
            {
                Report(TextResources.sReaddatastorage, result);
                return result;
            }
            if (!TakeContent(header, new List<byte>(data ?? new byte[0])))
            {
                return new Result_t(ServiceResult.InconsistentDsData, "The data storage content read from the master is not valid.");
            }
            return result;
        }

        /// <summary>
        /// Writes the specified data storage content (header and parameters) to the master.
        /// </summary>
        public Result_t WriteDataStorage()
        {
            Result_t result = PortHandler.SetDataStorage(Header, DataStorageHelper.CreateDataStorageContent(new List<DataStorageObject_t>(Objects)).ToArray());
            Report(TextResources.sWriteDS, result);
            return result;
        }

        /// <summary>
        /// Clears the data storage view and empties the data storage of the master.
        /// </summary>
        public Result_t ClearDataStorage()
        {
            Objects.Clear();
            Result_t result = PortHandler.SetDataStorage(Header, new byte[0]);
            Report(TextResources.sClearDS, result);
            return result;
        }

        /// <summary>
        /// Serializes the current data storage content into a file.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        public void Save(string path)
        {
            DataStorageState_t state = new DataStorageState_t
            {
                Header = Header,
                Content = DataStorageHelper.CreateDataStorageContent(new List<DataStorageObject_t>(Objects))
            };
            File.WriteAllText(path, JsonConvert.SerializeObject(state, Formatting.Indented));
        }

        /// <summary>
        /// Opens a serialized data storage content from a file.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <returns>True, when the file holds a valid data storage content.</returns>
        public bool Open(string path)
        {
            DataStorageState_t state = JsonConvert.DeserializeObject<DataStorageState_t>(File.ReadAllText(path));
            return state != null && TakeContent(state.Header, state.Content ?? new List<byte>());
        }

        /// <summary>
        /// Takes the header and the parameters of a data storage content; an empty content holds no parameters.
        /// </summary>
        private bool TakeContent(DataStorageHeader_t header, List<byte> content)
        {
            List<DataStorageObject_t> dsObjects = new List<DataStorageObject_t>();
            if (content.Count > 0 && !DataStorageHelper.ProcessDataStorageContent(content, MasterName, out dsObjects, Logger))
            {
                return false;
            }
            Header = header;
            Objects.Clear();
            foreach (DataStorageObject_t dsObject in dsObjects)
            {
                Objects.Add(dsObject);
            }
            return true;
        }

        /// <summary>
        /// Gets the name of the master, which heads the messages of the content check.
        /// </summary>
        private string MasterName
        {
            get { return PortHandler?.GetMasterIdentification()?.MasterName ?? "Master"; }
        }

        /// <summary>
        /// Reports a failed service to the logger; a service the master does not support is named as such.
        /// </summary>
        private void Report(string service, Result_t result)
        {
            if (result == Result_t.ServiceNotSupportedResult)
            {
                Logger?.LogWarning($"{service}: the master does not support this service.");
            }
            else if (result != Result_t.SuccessResult)
            {
                Logger?.LogError($"{service} failed: {result.ServiceResult} {result.ErrorMessage}".TrimEnd());
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
