/*
 * Holds the state of a datatype editing form: which datatype names the combo box offers, and
 * whether the default value and id fields are shown. Setting EditingType refills
 * DatatypeComboboxItems from a fixed name list, sets the visibility and editing flags for that
 * editor kind, and then raises notifications for all of them. Id and DefaultValue are plain
 * bindable text values.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace SolvoTra.IODD_Editor.ViewModels
{
    public sealed class DatatypeEditorViewModel_t:ViewModelBase_t
    {
        /// <summary>
        /// These are eleven names in a fixed order. The last one, DatatypeRef, is offered in every
        /// editor kind except Datatype, whose loop stops one entry short.
        /// </summary>
        readonly string[] DatatypeVariants = new string[]
            {
                    "Boolean",
                    "Integer",
                    "UInteger",
                    "Float",
                    "String",
                    "OctetString",
                    "Time",
                    "TimeSpan",
                    "Array",
                    "Record",
                    "DatatypeRef"
            };

        /// <summary>
        /// The setter raises a notification only when the text actually changes.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                if (_defaultValue != value)
                {
                    _defaultValue = value;
                    OnPropertyChanged("DefaultValue");
                }
            }
        }

        string _defaultValue;
        public bool IsDefaultValueVisible
        {
            get
            {
                return _defaultValueVisible;
            }
            set
            {
                if (_defaultValueVisible != value)
                {
                    _defaultValueVisible = value;
                    OnPropertyChanged("IsDefaultValueVisible");
                }
            }
        }

        /// <summary>
        /// This flag raises no notification of its own; the EditingType setter raises it after
        /// changing it.
        /// </summary>
        public bool IsNotVariableEditing { get; set; }

        EditorType _editorType;
        /// <summary>
        /// Datatype hides the default value, shows the id and offers 10 names. ProcessData hides
        /// both and offers all 11. Variable shows the default value, hides the id and offers 11,
        /// with IsNotVariableEditing false. DirectParameterOverlay hides both, offers 11 and also
        /// sets IsNotVariableEditing false. An unknown kind leaves the list empty and the flags
        /// unchanged.
        /// </summary>
        public EditorType EditingType
        {
            get
            {
                return _editorType;
            }
            set
            {
                // The same collection instance is cleared and refilled, so anything bound to it
                // stays attached.
                DatatypeComboboxItems.Clear();
                switch (value)
                {
                    case EditorType.Datatype:
                        IsDefaultValueVisible = false;
                        IsDatatypeIdVisible = true;
                        IsNotVariableEditing = true;
                        for (int i = 0; i < DatatypeVariants.Length - 1; i++)
                        {
                            DatatypeComboboxItems.Add(DatatypeVariants[i]);
                        }
                        break;
                    case EditorType.ProcessData:
                        IsDefaultValueVisible = false;
                        IsDatatypeIdVisible = false;
                        IsNotVariableEditing = true;
                        for (int i = 0; i < DatatypeVariants.Length; i++)
                        {
                            DatatypeComboboxItems.Add(DatatypeVariants[i]);
                        }
                        break;
                    case EditorType.Variable:
                        IsDefaultValueVisible = true;
                        IsDatatypeIdVisible = false;
                        IsNotVariableEditing = false;
                        for (int i = 0; i < DatatypeVariants.Length; i++)
                        {
                            DatatypeComboboxItems.Add(DatatypeVariants[i]);
                        }
                        break;
                    case EditorType.DirectParameterOverlay:
                        IsDefaultValueVisible = false;
                        IsDatatypeIdVisible = false;
                        IsNotVariableEditing = false;
                        for (int i = 0; i < DatatypeVariants.Length; i++)
                        {
                            DatatypeComboboxItems.Add(DatatypeVariants[i]);
                        }
                        break;
                    default:
                        break;
                }
                this.OnPropertyChanged(nameof(IsNotVariableEditing));
                this.OnPropertyChanged(nameof(IsDatatypeIdVisible));
                this.OnPropertyChanged(nameof(DatatypeComboboxItems));
                this.OnPropertyChanged(nameof(IsDefaultValueVisible));
                // The new kind is stored only after the notifications are raised, so anything
                // reading EditingType during those notifications sees the previous kind.
                _editorType = value;
            }

        }
       
        /// <summary>
        /// The id starts as an empty string rather than null, and every assignment raises a
        /// notification, even when the value is unchanged.
        /// </summary>
        private string _id = String.Empty;
        public string Id {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public ObservableCollection<string> DatatypeComboboxItems { get; private set; } = new ObservableCollection<string>();

        /// <summary>
        /// This flag starts visible and, like IsNotVariableEditing, is notified only through
        /// EditingType.
        /// </summary>
        public bool IsDatatypeIdVisible { get; set; } = true;
        bool _defaultValueVisible;
    }
}
