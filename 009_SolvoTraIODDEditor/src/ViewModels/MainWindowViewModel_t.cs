/*
 * Holds the main window's shared state: the recent-files list, the issues of the last check with
 * their error count, the project name and path, and flags that enable or show parts of the
 * interface. RecentFiles is an observable copy of RecentlyUsedQueue, rebuilt by AddRecentFile and
 * RefreshRecentlyUsedQueue, so changes to the queue appear only after one of these runs. SetIssues
 * likewise replaces Issues and derives ErrorCount and ResultVisibility from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Views;
using SolvoTra.Common.Utility;
using SolvoTra.IOLink.IODD;

namespace SolvoTra.IODD_Editor.ViewModels
{
    public sealed class MainWindowViewModel_t : ViewModelBase_t
    {
        public ObservableCollection<RecentFile_t> RecentFiles { get; set; } = new ObservableCollection<RecentFile_t>();

        public RecentlyUsedQueue_t<RecentFile_t> RecentlyUsedQueue { get; private set; } = new RecentlyUsedQueue_t<RecentFile_t>(20);

        private bool _resultVisibility;
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "View")]
        public bool ResultVisibility
        {
            get => _resultVisibility;
            set
            {
                this._resultVisibility = value;
                OnPropertyChanged(nameof(ResultVisibility));
            }
        }

        private bool _userInterfaceEnabled = true;
        public bool UserInterfaceEnabled { get => _userInterfaceEnabled; set { if (value != _userInterfaceEnabled) { _userInterfaceEnabled = value; OnPropertyChanged(nameof(UserInterfaceEnabled)); } } }

        private int _errorCount;
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "View")]
        public int ErrorCount
        {
            get => _errorCount;
            set
            {
                this._errorCount = value;
                OnPropertyChanged(nameof(ErrorCount));
            }
        }

        public bool ShowErrorList { get; set; }

        /// <summary>
        /// The issues of the last check, shown in the error list.
        /// </summary>
        public ObservableCollection<Issue_t> Issues { get; } = new ObservableCollection<Issue_t>();

        /// <summary>
        /// Shows the issues of a check: the error list, and the number of errors among them.
        /// </summary>
        public void SetIssues(IEnumerable<Issue_t> issues)
        {
            // Clearing happens first, so a null argument throws after the old list is already
            // empty.
            Issues.Clear();
            foreach (Issue_t issue in issues)
            {
                Issues.Add(issue);
            }
            // Only issues of type Error are counted, but any issue of any type makes the result
            // visible.
            ErrorCount = Issues.Count(x => x.Type == IssueType.Error);
            ResultVisibility = Issues.Count > 0;
        }

        public bool _wasSavedBefore = true;
        public bool WasSavedBefore { get => _wasSavedBefore; set { if (_wasSavedBefore != value) { _wasSavedBefore = value; OnPropertyChanged(nameof(WasSavedBefore)); } } }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Security", "CA2112:SecuredTypesShouldNotExposeFields")]
        public void AddRecentFile(RecentFile_t recentFile)
        {
            // Adds the file, refreshes the queue, then copies its elements into RecentFiles in the
            // order GetElements returns them.
            RecentlyUsedQueue.AddElement(recentFile);
            RecentlyUsedQueue.Refresh();
            RecentFiles.Clear();
            foreach (RecentFile_t file in RecentlyUsedQueue.GetElements())
            {
                RecentFiles.Add(file);
            }
        }

        public void RefreshRecentlyUsedQueue()
        {
            RecentlyUsedQueue.Refresh();
            RecentFiles.Clear();
            foreach (RecentFile_t file in RecentlyUsedQueue.GetElements())
            {
                RecentFiles.Add(file);
            }
        }

        /// <summary>
        /// Returns the queue's elements reversed, the opposite of the order RecentFiles shows for
        /// the same queue contents.
        /// </summary>
        public List<RecentFile_t> GetRecentFiles()
        {
            List<RecentFile_t> files = RecentlyUsedQueue.GetElements();
            files.Reverse();
            return files;
        }


        private bool _buildEnabled;
        public bool BuildEnabled { get => _buildEnabled; set { if (value != _buildEnabled) { _buildEnabled = value; OnPropertyChanged(nameof(BuildEnabled)); } } }
        private string _processLabelContent;

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "View")]
        public string ProcessLabelContent
        {
            get => _processLabelContent;
            set
            {
                // ProcessVisible is computed from this label, so its change is raised here as
                // well.
                _processLabelContent = value;
                OnPropertyChanged(nameof(ProcessLabelContent));
                OnPropertyChanged(nameof(ProcessVisible));
            }
        }

        private bool _isLicenseValid = true;
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "View")]
        public bool IsLicenseValid
        {
            get => _isLicenseValid;
            set
            {
                if (_isLicenseValid != value)
                {
                    _isLicenseValid = value;
                    OnPropertyChanged(nameof(IsLicenseValid));
                }
            }
        }

        private string _projectPath;
        public string ProjectPath { get => _projectPath; set { if (_projectPath != value) { _projectPath = value; OnPropertyChanged(nameof(ProjectPath)); } } }

        private string _projectName;
        /// <summary>
        /// An unset or empty name reads as "Untitled". The setter compares against the stored
        /// value, so assigning "Untitled" while unset still raises a change.
        /// </summary>
        public string ProjectName { get => string.IsNullOrEmpty(_projectName) ? "Untitled" : _projectName; set { if (_projectName != value) { _projectName = value; OnPropertyChanged(nameof(ProjectName)); } } }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "View")]
        public Visibility ProcessVisible
        {
            get
            {
                // Any non-null text, even an empty string, shows the process area; null hides it
                // while keeping its layout space.
                if (this.ProcessLabelContent != null)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// A plain public field, so additions raise no notification.
        /// </summary>
        public List<String> GeneratedFiles = new List<string>();
    }
}
