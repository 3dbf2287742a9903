/*
 * Asks the user for a language to add, offering only Languages values not already in use, and
 * optionally an existing language to copy values from. SelectedLanguage, CopyValues and
 * CopyLanguageValues are read after the dialog returns true. Cancel returns false and leaves them
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;


namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for NewLanguageDialogWindow.xaml
    /// </summary>
    public partial class NewLanguageDialogWindow : Window
    {
        public Languages SelectedLanguage { get; protected set; }
        public bool CopyValues { get; set; }
        public Languages CopyLanguageValues { get; protected set; }
        
        private List<Languages> _existingLanguages = new List<Languages>();

        /// <summary>
        /// Combo box entry wrapping a language; a null Lang stands for the "Empty" choice, which
        /// means no copy source.
        /// </summary>
        [Serializable]
        private sealed class LanguageType_t
        {
            public Languages? Lang { get; }
            public string Name { get; }

            public LanguageType_t(Languages? lang)
            {
                Lang = lang;
                if(lang is null)
                {
                    Name = "Empty";
                }
                else
                {
                    Name = Utility.GetEnumDescription(Lang);
                }
            }

            public override string ToString()
            {
                if (Lang is null)
                {
                    return Name;
                }
                else
                {
                    // Formats the entry as the enum description followed by the enum name in
                    // parentheses.
                    return $"{Name} ({Lang.ToString()})";
                }
            }
        }

        public NewLanguageDialogWindow(List<Languages> existingLanguages, bool hideCopyFrom)
        {
            _existingLanguages = existingLanguages ?? throw new ArgumentNullException(nameof(existingLanguages));
            // Adding Undefined makes InitializeAvailableLanguages drop it from the languages that
            // can be added.
            _existingLanguages.Add(Languages.Undefined);

            InitializeComponent();
            InitializeAvailableLanguages();

            if (hideCopyFrom)
            {
                copyValuesFromTextBlock.Visibility = Visibility.Collapsed;
                ComboBoxCopyValuesFromLanguage.Visibility = Visibility.Collapsed;
            }
        }

        private void InitializeAvailableLanguages()
        {
            var allLanguages = ((Languages[])Enum.GetValues(typeof(Languages))).ToList();

            // Removes every enum value found in _existingLanguages; if none remain, nothing is
            // preselected and OK does nothing.
            allLanguages.RemoveAll(x => _existingLanguages.Contains(x) == true);

            ComboBoxAvailableLanguages.ItemsSource = allLanguages.Select(x => new LanguageType_t(x));
            if (allLanguages.Count > 0)
            {
                ComboBoxAvailableLanguages.SelectedIndex = 0;
            }

            // The "Empty" entry comes first and is preselected, so by default no values are
            // copied.
            ComboBoxCopyValuesFromLanguage.Items.Add(new LanguageType_t(null));
            foreach (var item in _existingLanguages)
            {
                ComboBoxCopyValuesFromLanguage.Items.Add(new LanguageType_t(item));
            }
            ComboBoxCopyValuesFromLanguage.SelectedIndex = 0;
        }

        private void CloseWindow(bool? dialogResult = false)
        {
            DialogResult = dialogResult;
            Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            if(ComboBoxAvailableLanguages.SelectedItem != null)
            {
                if(ComboBoxAvailableLanguages.SelectedItem is LanguageType_t lang)
                {
                    // The cast holds because every available entry is built from a non-null enum
                    // value.
                    SelectedLanguage = (Languages)lang.Lang;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
            
            if(ComboBoxCopyValuesFromLanguage.SelectedItem != null)
            {
                if (ComboBoxCopyValuesFromLanguage.SelectedItem is LanguageType_t lang)
                {
                    if (lang.Lang != null)
                    {
                        // CopyValues is only set to true here; choosing "Empty" leaves it as it
                        // was.
                        CopyValues = true;
                        CopyLanguageValues = (Languages)lang.Lang;
                    }
                }
            }
            CloseWindow(true);
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }
    }
}
