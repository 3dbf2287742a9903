// Stand-in for MahApps.Metro's ThemeManager, Accent and AppTheme (the MahApps.Metro library is not
// available here): accents and base themes are resource dictionaries that ChangeAppStyle swaps in the
// application's merged dictionaries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    /// <summary>
    /// An accent colour: AccentColor, AccentColorBrush and the system highlight brush.
    /// </summary>
    public class Accent
    {
        internal Accent(string name, Color color)
        {
            Name = name;
            Resources = new ResourceDictionary();
            Resources["AccentColor"] = color;
            Resources["AccentColorBrush"] = Frozen(new SolidColorBrush(color));
            Resources[SystemColors.HighlightBrushKey] = Resources["AccentColorBrush"];
        }

        public string Name { get; private set; }
        public ResourceDictionary Resources { get; private set; }

        internal static Brush Frozen(Brush brush)
        {
            brush.Freeze();
            return brush;
        }
    }

    /// <summary>
    /// A base theme: the white and black colours and brushes of the controls.
    /// </summary>
    public class AppTheme
    {
        internal AppTheme(string name, Color white, Color black)
        {
            Name = name;
            Resources = new ResourceDictionary();
            Resources["WhiteColor"] = white;
            Resources["BlackColor"] = black;
            Resources["WhiteBrush"] = Accent.Frozen(new SolidColorBrush(white));
            Resources["BlackBrush"] = Accent.Frozen(new SolidColorBrush(black));
        }

        public string Name { get; private set; }
        public ResourceDictionary Resources { get; private set; }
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
            new AppTheme("BaseLight", Colors.White, Colors.Black),
            new AppTheme("BaseDark", Color.FromRgb(0x25, 0x25, 0x25), Colors.White),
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
        /// Replaces the accent and the base theme in the application's merged dictionaries.
        /// </summary>
        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            if (app == null) throw new ArgumentNullException("app");
            if (newAccent == null) throw new ArgumentNullException("newAccent");
            if (newTheme == null) throw new ArgumentNullException("newTheme");

            ICollection<ResourceDictionary> merged = app.Resources.MergedDictionaries;
            foreach (ResourceDictionary old in merged.Where(d => Accents.Any(a => a.Resources == d) || AppThemes.Any(t => t.Resources == d)).ToList())
            {
                merged.Remove(old);
            }
            merged.Add(newAccent.Resources);
            merged.Add(newTheme.Resources);
        }
    }
}
