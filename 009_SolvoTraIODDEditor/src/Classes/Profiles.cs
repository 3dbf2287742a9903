using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// An IO-Link profile or function class identifier as it is listed in the profile characteristic (index 0x000D).
    /// </summary>
    [Serializable]
    public sealed class ProfileId_t : IComparable
    {
        public ushort Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The identifier as it is written in the specifications ("0x4000").
        /// </summary>
        public string Pid => "0x" + Id.ToString("X4", CultureInfo.InvariantCulture);

        /// <summary>
        /// The identifier as the user edits it: shown as <see cref="Pid"/>, decimal or "0x" hexadecimal text is taken.
        /// </summary>
        public string ProfileIdentifier
        {
            get => Pid;
            set
            {
                if (Utility.StringToNumber(value, out ushort id))
                {
                    Id = id;
                }
            }
        }

        public ProfileId_t(ushort id, string name)
        {
            Id = id;
            Name = name;
        }

        public override bool Equals(object obj) => obj is ProfileId_t other && other.Id == Id;

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => $"{Name} ({Pid})";

        public int CompareTo(object obj) => Id.CompareTo(((ProfileId_t)obj).Id);
    }

    /// <summary>
    /// The profiles and function classes the editor knows (IO-Link Common Profile and Smart Sensor Profile).
    /// </summary>
    public static class Profiles
    {
        public static readonly ProfileId_t SmartSensorProfile = new ProfileId_t(0x0001, "Smart Sensor Profile");
        public static readonly ProfileId_t BlobTransferProfile = new ProfileId_t(0x0030, "BLOB Transfer");
        public static readonly ProfileId_t FirmwareDownloadProfile = new ProfileId_t(0x0031, "Firmware Update");
        public static readonly ProfileId_t SafetyProfile = new ProfileId_t(0x0100, "IO-Link Safety");
        public static readonly ProfileId_t IdentificationAndDiagnosisProfile = new ProfileId_t(0x4000, "Identification and Diagnosis");
        public static readonly ProfileId_t DeviceIdentificationProfile = new ProfileId_t(0x8000, "Device Identification");
        public static readonly ProfileId_t BinaryDataChannelProfile = new ProfileId_t(0x8001, "Binary Data Channel");
        public static readonly ProfileId_t ProcessDataVariableProfile = new ProfileId_t(0x8002, "Process Data Variable");
        public static readonly ProfileId_t DeviceDiagnosisProfile = new ProfileId_t(0x8003, "Device Diagnosis");
        public static readonly ProfileId_t ExtendedIdentificationProfile = new ProfileId_t(0x8100, "Extended Identification");

        /// <summary>
        /// The function classes of a smart sensor with an analog (measuring) signal.
        /// </summary>
        public static readonly List<ProfileId_t> AnalogSensorProfiles = new List<ProfileId_t> { DeviceIdentificationProfile, ProcessDataVariableProfile };

        /// <summary>
        /// The function classes of a smart sensor with binary (switching) signals.
        /// </summary>
        public static readonly List<ProfileId_t> BinarySensorProfiles = new List<ProfileId_t> { DeviceIdentificationProfile, BinaryDataChannelProfile };

        /// <summary>
        /// The function classes of a smart sensor with analog and binary signals.
        /// </summary>
        public static readonly List<ProfileId_t> AnalogBinarySensorProfiles = new List<ProfileId_t> { DeviceIdentificationProfile, BinaryDataChannelProfile, ProcessDataVariableProfile };
    }

    /// <summary>
    /// Looks up the known profile identifiers by id.
    /// </summary>
    public static class ProfileCharacteristicCollection_t
    {
        private static readonly ProfileId_t[] _knownProfiles =
        {
            Profiles.SmartSensorProfile, Profiles.BlobTransferProfile, Profiles.FirmwareDownloadProfile, Profiles.SafetyProfile,
            Profiles.IdentificationAndDiagnosisProfile, Profiles.DeviceIdentificationProfile, Profiles.BinaryDataChannelProfile,
            Profiles.ProcessDataVariableProfile, Profiles.DeviceDiagnosisProfile, Profiles.ExtendedIdentificationProfile,
        };

        /// <summary>
        /// All known profiles (new instances, the names are the specifications' English names in every UI language).
        /// </summary>
        public static List<ProfileId_t> GetAllProfile(Enums.UILanguages language)
        {
            return _knownProfiles.Select(x => new ProfileId_t(x.Id, x.Name)).ToList();
        }

        /// <summary>
        /// Finds the known profile with the id.
        /// </summary>
        public static bool TryGetProfileId(ushort id, Enums.UILanguages language, out ProfileId_t profileId)
        {
            profileId = GetAllProfile(language).Find(x => x.Id == id);
            return profileId != null;
        }
    }
}
