// Stand-in for MahApps.Metro's ThemeManager, Accent and AppTheme (the MahApps.Metro library is not
// available here): accents are resource dictionaries (the system highlight brush) that ChangeAppStyle swaps
// in the application's merged dictionaries; the one base theme, BaseLight, changes no resource.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    /// <summary>
    /// An accent colour: the system highlight brush.
    /// </summary>
    public class Accent
    {
        internal Accent(string name, Color color)
        {
            Name = name;
            SolidColorBrush brush = new SolidColorBrush(color);
            brush.Freeze();
            Resources = new ResourceDictionary();
            Resources[SystemColors.HighlightBrushKey] = brush;
        }

        public string Name { get; private set; }
        public ResourceDictionary Resources { get; private set; }
    }

    /// <summary>
    /// A base theme.
    /// </summary>
    public class AppTheme
    {
        internal AppTheme(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// Finds accents and themes by name and applies them to an application.
    /// </summary>
    public static class ThemeManager
    {
        private static readonly List<Accent> Accents = new List<Accent>
        {
            new Accent("Steel", Color.FromRgb(0x64, 0x76, 0x87)),
            new Accent("Blue", Color.FromRgb(0x11, 0x9E, 0xDA)),
            new Accent("Green", Color.FromRgb(0x60, 0xA9, 0x17)),
        };

        private static readonly List<AppTheme> AppThemes = new List<AppTheme>
        {
            new AppTheme("BaseLight"),
        };

        /// <summary>
        /// The accent of that name (case-insensitive), or null.
        /// </summary>
        public static Accent GetAccent(string accentName)
        {
            return Accents.FirstOrDefault(a => string.Equals(a.Name, accentName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The base theme of that name (case-insensitive), or null.
        /// </summary>
        public static AppTheme GetAppTheme(string appThemeName)
        {
            return AppThemes.FirstOrDefault(t => string.Equals(t.Name, appThemeName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Replaces the accent in the application's merged dictionaries.
        /// </summary>
        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            if (app == null) throw new ArgumentNullException("app");
            if (newAccent == null) throw new ArgumentNullException("newAccent");
            if (newTheme == null) throw new ArgumentNullException("newTheme");

            ICollection<ResourceDictionary> merged = app.Resources.MergedDictionaries;
            foreach (ResourceDictionary old in merged.Where(d => Accents.Any(a => a.Resources == d)).ToList())
            {
                merged.Remove(old);
            }
            merged.Add(newAccent.Resources);
        }
    }
}
