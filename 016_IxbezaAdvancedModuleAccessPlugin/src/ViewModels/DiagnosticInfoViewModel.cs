/*
 * Backs a diagnostics view. A read command fetches diagnostic entries from the device API on a
 * worker thread and wraps each one in a DiagEntryViewModel. An export command writes those entries
 * to a text file the user picks, with the master identification first when one is cached. IsOnline
 * gates reading and a non-empty entry list gates exporting. ReadMasterIdentification must run
 * before an export for the identification block to appear, because export only uses the cached
 * value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.ControlTool.Shared.Classes;
using Ixbeza.AdvancedModuleAccessPlugin.Models;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Commands;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Singletons;

namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels
{
    class DiagnosticInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Bound list of entries. It is cleared at the start of each read, so a failed read leaves
        /// it empty and export becomes unavailable.
        /// </summary>
        public ObservableCollection<DiagEntryViewModel> DiagEntries { get; protected set; }

        public IButtonEnabler ButtonEnablerInstance { get; set; }

        public IGartaroCommunication ExtendedApi { get; set; } // always of object type: IGartaroCommunication

        public ILogger LoggerInstance { get; set; }

        /// <summary>
        /// Cached identification, set only by ReadMasterIdentification. It stays null until a read
        /// returns a value, and it is kept even if a later read returns null.
        /// </summary>
        private MasterIdentification_t _masterIdentification;
        private bool _isOnline;
        public bool IsOnline
        {
            get => _isOnline;
            set => SetField(ref _isOnline, value);
        }


        public DiagnosticInfoViewModel()
        {
            DiagEntries = new ObservableCollection<DiagEntryViewModel>();
            ButtonEnablerInstance = ButtonEnabler.Instance;
        }

        private ICommand _readCommand;
        public ICommand ReadCommand
        {
            get
            {
                // Created lazily on first access and reused. The execute delegate returns the read
                // Task, and CanReadExecute decides whether the command is available.
                return _readCommand ?? (_readCommand = new RelayCommand(
                           x =>
                           {
                               return ReadDiagEntries(x);
                           },
                           x =>
                           {
                               return CanReadExecute(x);
                           }));
            }
        }

        private ICommand _exportCommand;
        public ICommand ExportCommand
        {
            get
            {
                // Same lazy pattern as ReadCommand. Export is only offered while the list holds at
                // least one entry.
                return _exportCommand ?? (_exportCommand = new RelayCommand(
                           x =>
                           {
                               return ExportDiagEntries(x);
                           },
                           x =>
                           {
                               return CanExportExecute(x);
                           }));
            }
        }


        public void ReadMasterIdentification()
        {
            try
            {
                // The API object is cast to IUnifiedCommunication. If it does not implement that
                // interface, the cast throws and the failure is logged below rather than rethrown.
                MasterIdentification_t readMasterId = ((IUnifiedCommunication)ExtendedApi).GetMasterIdentification();

                if (readMasterId != null)
                    _masterIdentification = readMasterId;
            }
            catch (Exception e)
            {
                PluginMain.ApplicationMessageLogger?.LogError(
                    $"The '{nameof(IUnifiedCommunication.GetMasterIdentification)}' service call failed with error message: {e.Message}.");
            }
        }

        public bool CanReadExecute(object parameter)
        {
            return IsOnline;
        }

        public bool CanExportExecute(object parameter)
        {
            return DiagEntries.Count > 0;
        }

        public async Task ReadDiagEntries(object parameter)
        {

            try
            {
                // Blocks other actions through the shared enabler. The finally block restores it
                // after success, after the early error return and after an exception.
                ButtonEnablerInstance.IsActionAllowed = false;

                DiagEntries.Clear();

                List<DiagEntry_t> diagEntries = new List<DiagEntry_t>();
                // The blocking call runs on a pool thread and the lambda fills the captured list
                // through the out parameter. The await resumes on the calling context, so the
                // collection is updated there.
                Result_t serviceResult = await Task.Run(() => { return ExtendedApi.GetDiagEntries(out diagEntries); });

                if (serviceResult != Result_t.SuccessResult)
                {
                    // When an error message exists, the message box title shows the service
                    // result. Without one, the result is put into the message text instead.
                    if (!string.IsNullOrEmpty(serviceResult.ErrorMessage))
                        MessageBox.Show($"Reading the diagnostic information failed with the following error message: {serviceResult.ErrorMessage}.",
                            serviceResult.ServiceResult.ToString());
                    else
                        MessageBox.Show(
                            $"Reading the diagnostic information failed, the update service returned with result: {serviceResult.ServiceResult.ToString()}.",
                            "Error");

                    return;
                }
                else
                {
                    foreach (DiagEntry_t diagEntry in diagEntries)
                    {
                        // The message text for every entry is resolved for English.
                        string message = DiagMessageHandler.GetMessage(diagEntry, "en");
                        DiagEntries.Add(new DiagEntryViewModel(diagEntry, message));
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, not shown to the user. The list stays as cleared, or
                // partly filled if the failure happened mid-loop.
                PluginMain.ApplicationMessageLogger?.LogError(
                    $"An error occurred during the execution of 'GetDiagEntries' service. Error message: {e.Message}.");
            }
            finally
            {
                ButtonEnablerInstance.IsActionAllowed = true;
            }

        }

        /// <summary>
        /// Runs synchronously and returns an already completed Task, so it fits the command's
        /// Task-returning delegate. The parameter is passed through as the task's result.
        /// </summary>
        public Task ExportDiagEntries(object parameter)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Title = "Export Diagnosis Information",
                FileName = string.Empty,
                Filter = "Text File (*.txt)|*.txt"
            };

            bool? dialogResult = saveFileDialog.ShowDialog();

            // Proceeds only when the user confirmed the dialog and a file name is set. Cancelling
            // writes nothing.
            if (dialogResult.HasValue && dialogResult.Value && !string.IsNullOrEmpty(saveFileDialog.FileName))
            {
                StringBuilder exportString = new StringBuilder();

                // add master ID info
                try
                {
                    // The identification block is written only if ReadMasterIdentification stored
                    // a value. It has one "Name: Value" line per property and ends with a blank
                    // line.
                    if (_masterIdentification != null)
                    {
                        exportString.AppendLine("Master Identification:");
                        List<MasterInfoProperty_t> masterIdentificationProperties = Helper.GetPropertyInfos(_masterIdentification);
                        foreach (MasterInfoProperty_t property in masterIdentificationProperties)
                        {
                            exportString.AppendLine($"{property.Name}: {property.Value}");
                        }

                        exportString.AppendLine();
                    }
                }
                catch (Exception e)
                {
                    PluginMain.ApplicationMessageLogger?.LogError(
                        $"The '{nameof(IUnifiedCommunication.GetMasterIdentification)}' service call failed with error message: {e.Message}.");
                }

                exportString.AppendLine("Diagnosis Info:");
                // Header row. Each following line comes from the entry's ToCSVLine, in the current
                // list order.
                exportString.AppendLine("Time, Event ID, Param A, Param B, Param C, Message");

                foreach (var diagEntry in DiagEntries)
                {
                    exportString.AppendLine(diagEntry.ToCSVLine());
                }

                try
                {
                    // Overwrites any existing file. Write failures are shown to the user in a
                    // message box rather than logged.
                    File.WriteAllText(saveFileDialog.FileName, exportString.ToString());
                }
                catch (Exception e)
                {
                    MessageBox.Show($"Could not save the file, the error message: {e.Message}.", "Error");
                }

            }

            return Task.FromResult(parameter);
        }
    }
}
