using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// Contains all enums that are of general usage. All enums that are used only in particular cases have been developed inside separate classes
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// Enum for the UI languages
        /// </summary>
        [global::System.Serializable]
        public enum UILanguages : byte
        {
            /// <summary>
            /// Each Description holds the culture name that Description() returns. Values follow
            /// declaration order in a byte, so only appending keeps existing values stable.
            /// </summary>
            [System.ComponentModel.Description("en")]
            English = 0,
            [System.ComponentModel.Description("de-DE")]
            German,

            [System.ComponentModel.Description("it-IT")]
            Italian,

            [System.ComponentModel.Description("ja-JA")]
            Japanese,

            [System.ComponentModel.Description("hu-HU")]
            Hungarian,

            [System.ComponentModel.Description("fr-FR")]
            French
        }

        /// <summary>
        /// Yields name/description pairs in Enum.GetValues order, which is by underlying value. The
        /// constraint cannot require an enum, so non-enum structs are rejected at run time.
        /// Descriptions are computed lazily, each time the result is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetAllValuesAndDescriptions<TEnum>() where TEnum : struct, IConvertible, IComparable, IFormattable
        {
            if (!typeof(TEnum).IsEnum)
                throw new ArgumentException("TEnum must be an Enumeration type");

            return Enum.GetValues(typeof(TEnum)).Cast<Enum>().Select(e => new KeyValuePair<string, string>(e.ToString(), e.Description()));
        }

        /// <summary>
        /// Returns the description of the current enum
        /// </summary>
        /// <param name="eValue"></param>
        /// <returns></returns>
        public static string Description(this Enum eValue)
        {
            // The field is looked up by the member's name, so eValue is expected to be a defined
            // member. Only the first DescriptionAttribute found is used.
            if (eValue.GetType().GetField(eValue.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) is object[] { } nattr && nattr.Any())
            {
                return (nattr.First() as System.ComponentModel.DescriptionAttribute).Description;
            }

            // Fallback when there is no Description: underscores become spaces, then the text is
            // lowered and title-cased with the current culture. ProcessData gives "Processdata",
            // and MENU_COLLECTION would give "Menu Collection".
            System.Globalization.TextInfo textInfo = System.Globalization.CultureInfo.CurrentCulture.TextInfo;
            return textInfo.ToTitleCase(textInfo.ToLower(eValue.ToString().Replace('_', ' ')));
        }

        /// <summary>
        /// Defines the set of informations that can be changed in the IODD and that will notify the IODD checker in case of a IODD change
        /// </summary>
        public enum ChangedType
        {
            /// <summary>
            /// The explicit numbers keep each value fixed even if members are reordered or
            /// inserted.
            /// </summary>
            Datatypes = 0,
            Variables = 1,
            ProcessData = 2,
            MenuCollection = 3,
            Features = 4,
            DeviceInfo = 5,
            Errors = 6,
            Events = 7,
            TestConfig = 8,
            CommunicationNetworkProfile = 9,
            ExternalTextCollection = 10,
            CheckerSettings = 11,
        }

        /// <summary>
        /// Defines the type of image
        /// </summary>
        public enum ImageType
        {
            Icon = 0,
            Symbol,
            CommunicationSymbol,
            Logo
        }

        /// <summary>
        /// Defines the project types used in the editor.
        /// </summary>
        [global::System.Serializable]
        public enum ProjectType
        {
            /// <summary>
            /// Serializable with implicit values, so each member's number depends on its position.
            /// </summary>
            StandardWired,
            WirelessDevice,
            WirelessBridge,
            Template
        }

        /// <summary>
        /// Defines the project's network type
        /// </summary>
        [global::System.Serializable]
        public enum NetworkType
        {
            Wired,
            Wireless,
            WirelessBridge
        }

        /// <summary>
        /// Defines the profiles that are supported by the editor
        /// </summary>
        public enum Profile
        {
            /// <summary>
            /// default(Profile) is Blob, not None, because None is the last member.
            /// </summary>
            Blob,
            FirmwareDownload,
            CommonProfileDevice,
            None
        }

        /// <summary>
        /// Defines the color of the app - grey, green, blue
        /// </summary>
        [global::System.Serializable]
        public enum AppTheme
        {
            Grey,
            Blue,
            Green
        }
    }
}
