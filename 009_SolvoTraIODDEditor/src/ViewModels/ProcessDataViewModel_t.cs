/*
 * Lets the view edit one process data entry: its id, optional input and output halves with their
 * bit lengths, and an optional condition on a variable. Each property reads and writes the wrapped
 * ProcessDataModel_t directly. Switching a half on creates it with the id prefix from the user
 * settings, and switching it off discards it. The dependent id, bit length and datatype texts are
 * then re-announced so the view refreshes them. Condition fields return empty text and ignore
 * edits while no condition exists. Update re-raises the notifications for callers that changed the
 * model elsewhere.
 */
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD;
using System;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public sealed class ProcessDataViewModel_t : ViewModelBase_t
    {
        /// <summary>
        /// The model that every property reads and writes, fixed at construction. The first
        /// constructor uses the caller's object as given.
        /// </summary>
        private readonly ProcessDataModel_t _processData;

        public ProcessDataModel_t ProcessDataModel
        {
            get { return _processData; }
        }

        public string Id
        {
            get { return ProcessDataModel.Id; }
            // Notifies only when the id actually changes.
            set { if (value != Id) { ProcessDataModel.Id = value; OnPropertyChanged("Id"); } }
        }

        public bool ProcessDataInDefined
        {
            get { return _processData.ProcessDataIn != null; }
            set
            {
                if (value != ProcessDataInDefined)
                {
                    // Enabling keeps an existing input definition. Otherwise it creates one whose
                    // id is the input prefix from the user settings, which stays the bare prefix
                    // until the user renames it.
                    if (value)
                    {
                        if (_processData.ProcessDataIn == null)
                        {
                            _processData.ProcessDataIn = new ProcessDataInOut_t { Id = ApplicationSettings_t.GetInstance().UserSettings.ProcessDataInputPrefix };
                        }
                    }
                    else
                    {
                        // Disabling drops the whole input definition, including its bit length and
                        // datatype. Re-enabling starts over from the prefix.
                        _processData.ProcessDataIn = null;
                    }
                }
                // These are raised even when the state did not change, unlike the output toggle,
                // which notifies only on a change.
                OnPropertyChanged("ProcessDataInId");
                OnPropertyChanged("ProcessDataInDefined");
                OnPropertyChanged("ProcessDataInBitlength");
                OnPropertyChanged("PdInDatatypeDescription");
            }
        }

        public string ProcessDataInId
        {
            // Empty while no input is defined.
            get {if(!ProcessDataInDefined){return string.Empty;} return _processData.ProcessDataIn.Id;}
            set
            {
                // Edits are ignored while no input is defined. The notification still restores the
                // shown text.
                if (ProcessDataInDefined && value != _processData.ProcessDataIn.Id)
                {
                    _processData.ProcessDataIn.Id = value;
                }
                OnPropertyChanged("ProcessDataInId");
            }
        }

        public string ProcessDataOutId
        {
            get {  if (!ProcessDataOutDefined) { return string.Empty; } return _processData.ProcessDataOut.Id; }
            set
            {
                if (ProcessDataOutDefined && value != _processData.ProcessDataOut.Id)
                {
                    _processData.ProcessDataOut.Id = value;
                }
                OnPropertyChanged("ProcessDataOutId");
            }
        }

        public string ProcessDataInBitlength
        {
            get {if (!ProcessDataInDefined) { return string.Empty; } return _processData.ProcessDataIn.BitLength.ToString(); }
            set
            {
                // Unchanged text is skipped, so the range check only runs on real edits.
                if (ProcessDataInDefined && value != ProcessDataInBitlength)
                {
                    // Non-numeric text, or a value above 65535, throws from ushort.Parse. The
                    // range check then rejects 0 and anything above 256, for example "300". All of
                    // these exceptions reach the caller and leave the stored length unchanged.
                    var bitlength = ushort.Parse(value);
                    if (bitlength < 1 || bitlength > 256)
                    {
                        throw new Exception("The bit length must be between 1..256.");
                    }
                    _processData.ProcessDataIn.BitLength = bitlength;
                    OnPropertyChanged("ProcessDataInBitlength");
                }
            }
        }

        public string ProcessDataOutBitlength
        {
            get {if (!ProcessDataOutDefined) { return string.Empty; } return _processData.ProcessDataOut.BitLength.ToString(); }
            set
            {
                if (ProcessDataOutDefined && value != ProcessDataOutBitlength)
                {
                    // Same parsing and 1..256 rule as the input bit length. Invalid text throws to
                    // the caller.
                    var bitlength = ushort.Parse(value);
                    if (bitlength < 1 || bitlength > 256)
                    {
                        throw new Exception("The bit length must be between 1..256.");
                    }
                    _processData.ProcessDataOut.BitLength = bitlength;
                    OnPropertyChanged("ProcessDataOutBitlength");
                }
            }
        }

        public bool ProcessDataOutDefined
        {
            get
            {
                return _processData.ProcessDataOut != null;
            }
            set
            {
                // Mirrors the input toggle using the output prefix. An existing output is kept on
                // enable and discarded with all its settings on disable.
                if (value != ProcessDataOutDefined)
                {
                    if (value)
                    {
                        if (_processData.ProcessDataOut == null)
                        {
                            _processData.ProcessDataOut = new ProcessDataInOut_t { Id = ApplicationSettings_t.GetInstance().UserSettings.ProcessDataOutputPrefix };
                        }
                    }
                    else
                    {
                        _processData.ProcessDataOut = null;
                    }
                    OnPropertyChanged("ProcessDataOutId");
                    OnPropertyChanged("ProcessDataOutBitlength");
                    OnPropertyChanged("ProcessDataOutDefined");
                    OnPropertyChanged("PdOutDatatypeDescription");
                }
            }
        }

        public string ConditionDescription
        {
            get
            {
                if (_processData.Condition == null)
                {
                    return string.Empty;
                }
                // Subindex 0 shows only the variable id and the value, for example "V_Mode = 3".
                if (_processData.Condition.Subindex == 0)
                {
                    return string.Format("{0} = {1}", _processData.Condition.VariableId, _processData.Condition.ConditionValue);
                }
                // Otherwise the subindex is shown in brackets, formatted with the user's number
                // format.
                return string.Format("{0}[{1}] = {2}", _processData.Condition.VariableId, Classes.Utility.FormatNumber(_processData.Condition.Subindex, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true), _processData.Condition.ConditionValue);
            }
        }

        public ProcessDataInOut_t ProcessDataIn
        {
            get { return _processData.ProcessDataIn; }
        }

        public ProcessDataInOut_t ProcessDataOut
        {
            get { return _processData.ProcessDataOut; }
        }

        public string PdInDatatypeDescription
        {
            get
            {
                if (!ProcessDataInDefined)
                {
                    return string.Empty;
                }
                // A reference to a named datatype wins. Otherwise the inline datatype's type info
                // is shown.
                if (ProcessDataIn.DatatypeRef != null)
                {
                    return ProcessDataIn.DatatypeRef.DatatypeId;
                }
                return ProcessDataIn.Datatype.GetTypeInfo();
            }
        }

        public string PdOutDatatypeDescription
        {
            get
            {
                if (!ProcessDataOutDefined)
                {
                    return string.Empty;
                }
                if (ProcessDataOut.DatatypeRef != null)
                {
                    return ProcessDataOut.DatatypeRef.DatatypeId;
                }
                return ProcessDataOut.Datatype.GetTypeInfo();
            }
        }

        #region Condition

        public bool IsConditioned
        {
            get { return _processData.Condition != null; }
            set
            {
                // Every write replaces the condition. True always creates a new empty one, even if
                // a condition exists, so its variable, subindex and value are lost.
                _processData.Condition = value ? new IOLinkCondition_t() : null;
                OnPropertyChanged("IsConditioned");
                OnPropertyChanged("VariableId");
                OnPropertyChanged("Subindex");
                OnPropertyChanged("Value");
            }
        }
        public string VariableId
        {
            // Empty while no condition exists. The setters below also ignore edits then.
            get { return IsConditioned? _processData.Condition.VariableId:string.Empty; }
            set
            {
                if (IsConditioned)
                {
                    _processData.Condition.VariableId = value;
                    OnPropertyChanged("VariableId");
                }
            }
        }

        public string Subindex
        {
            get { return IsConditioned ? _processData.Condition.Subindex.ToString() : string.Empty; }
            set
            {
                if (IsConditioned)
                {
                    try
                    {
                        // Empty text stores 0. Text that is not a number from 0 to 255 throws
                        // inside the try and is swallowed, leaving the old subindex, which the
                        // notification below shows again.
                        _processData.Condition.Subindex = value == string.Empty ? (byte)0 : byte.Parse(value);
                    }
                    catch (Exception) { }
                    OnPropertyChanged("Subindex");
                }            
            }
        }

        public string Value
        {
            get { return IsConditioned ? _processData.Condition.ConditionValue : string.Empty; }
            set
            {
                if (IsConditioned)
                {
                    // Stored as raw text, without parsing or validation.
                    _processData.Condition.ConditionValue = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        #endregion

        public override void Update()
        {
            // Re-announces the bindable properties so the view re-reads the model after it was
            // changed outside this class.
            OnPropertyChanged("ProcessDataOutDefined");
            OnPropertyChanged("ProcessDataOutBitlength");
            OnPropertyChanged("ProcessDataInBitlength");
            OnPropertyChanged("ProcessDataOutId");
            OnPropertyChanged("ProcessDataInId");
            OnPropertyChanged("ProcessDataInDefined");
            OnPropertyChanged("Id");
            OnPropertyChanged("PdInDatatypeDescription");
            OnPropertyChanged("PdOutDatatypeDescription");

            #region Condition
            OnPropertyChanged("IsConditioned");
            OnPropertyChanged("VariableId");
            OnPropertyChanged("Subindex");
            OnPropertyChanged("Value");
            #endregion
        }

        public ProcessDataViewModel_t(ProcessDataModel_t processData)
        {
            // The given model is used directly, so edits made here are visible through the
            // caller's reference.
            _processData = processData ?? throw new ArgumentNullException("processData");
        }

        public ProcessDataViewModel_t(ProcessData_t processData)
        {
            if (processData == null)
            {
                throw new ArgumentNullException("processData");
            }
            // Wraps the raw process data in a new ProcessDataModel_t, which ProcessDataModel then
            // exposes.
            _processData = new ProcessDataModel_t(processData);
        }
    }
}
