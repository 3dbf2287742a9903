using Newtonsoft.Json;
using SolvoTra.ControlTool.SDK.Types;
using System;
using System.Collections.Generic;

namespace SolvoTra.Plugins.DataStorage.Models
{
    /// <summary>
    /// Represents some data storage content writable by the master.
    /// </summary>
    [Serializable]
    sealed class DataStorageState_t
    {
        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        [JsonProperty("header")]
        public DataStorageHeader_t Header { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        [JsonProperty("content")]
        public List<byte> Content { get; set; }
    }
}
