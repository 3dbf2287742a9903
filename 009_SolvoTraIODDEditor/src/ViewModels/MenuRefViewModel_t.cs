/*
 * Wraps a menu reference model for binding, and exposes its menu id and an optional condition as
 * strings. IsConditioned switches the condition on or off. While no condition exists, the
 * condition-backed properties read as empty and ignore writes. Each setter writes straight through
 * to the wrapped model and raises change notifications.
 */
namespace SolvoTra.IODD_Editor.ViewModels
{
    using System;

    using SolvoTra.IODD_Editor.Classes;

    #region MenuRefViewModel_t

    [Serializable]
    public sealed class MenuRefViewModel_t : ViewModelBase_t
    {
        #region IsConditioned

        /// <summary>
        /// Never null, because the constructor rejects a null reference, so the getters below
        /// dereference it without checks.
        /// </summary>
        public IOLinkMenuRef_t MenuRefModel { get; }

        public Boolean IsConditioned
        {
            get { return this.MenuRefModel.Condition != null; }

            set
            {
                // Setting true always creates a fresh condition, even when one already exists, so
                // re-checking discards any earlier variable, subindex and value. Setting false
                // drops the condition entirely.
                this.MenuRefModel.Condition = (value) ? new IOLinkCondition_t() : null;

                // The three condition properties are notified as well, because each getter
                // switches between empty text and the condition's data depending on this flag.
                OnPropertyChanged("IsConditioned");
                OnPropertyChanged("VariableId");
                OnPropertyChanged("Subindex");
                OnPropertyChanged("Value");
            }
        }

        public String MenuId
        {
            get { return this.MenuRefModel.MenuId; }

            set
            {
                this.MenuRefModel.MenuId = value;

                OnPropertyChanged("MenuId");
            }
        }

        public String ConditionDescription
        {
            get
            {
                if (!this.IsConditioned)
                {
                    return String.Empty;
                }

                return this.MenuRefModel.Condition.ToString();
            }
        }

        public String VariableId
        {
            get
            {
                if (!this.IsConditioned)
                {
                    return String.Empty;
                }

                return this.MenuRefModel.Condition.VariableId;
            }
            set
            {
                if (this.IsConditioned)
                {
                    this.MenuRefModel.Condition.VariableId = value;
                    OnPropertyChanged("VariableId");
                }
            }
        }

        public String Subindex
        {
            get
            {
                // A subindex of 0 is shown as empty text, and the setter stores empty text as 0,
                // so the two round-trip.
                if (!this.IsConditioned || this.MenuRefModel.Condition.Subindex == 0)
                {
                    return String.Empty;
                }

                return this.MenuRefModel.Condition.Subindex.ToString();
            }
            set
            {
                if (IsConditioned)
                {
                    try
                    {
                        // Text that is not a valid byte, such as "300", "abc" or null, makes
                        // Byte.Parse throw. The catch keeps the previous subindex, and the
                        // notification below still fires, so bound views can reread the kept
                        // value.
                        this.MenuRefModel.Condition.Subindex = (value == String.Empty) ? (Byte)0 : Byte.Parse(value);
                    }
                    catch (Exception)
                    {
                    }

                    OnPropertyChanged("Subindex");
                }
            }
        }

        public String Value
        {
            get
            {
                if (!this.IsConditioned)
                {
                    return String.Empty;
                }

                return this.MenuRefModel.Condition.ConditionValue;
            }
            set
            {
                if (this.IsConditioned)
                {
                    this.MenuRefModel.Condition.ConditionValue = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        #endregion IsConditioned

        #region Construction

        public MenuRefViewModel_t(IOLinkMenuRef_t menuRef)
        {
            if(menuRef == null)
            {
                throw new ArgumentNullException(nameof(menuRef));
            }

            this.MenuRefModel = menuRef;
        }

        #endregion Construction
    }


    #endregion MenuRefViewModel_t
}
