/*
 * Shows one editable info row per subindex of a record. SetRecord rebuilds the rows from the
 * record's items and, optionally, from a separately supplied list of infos. The rows live in an
 * observable collection bound to an items control in the constructor, so clearing and adding rows
 * updates the view directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for RecordRefUserControl.xaml
    /// </summary>
    public partial class RecordRefUserControl : UserControl
    {
        /// <summary>
        /// Walks subindexes 1 to RecordItems.Count and emits exactly one row per subindex, in that
        /// order. For each subindex a matching entry in recordItemInfos wins; next comes the
        /// matching record item's own RecordItemInfo; otherwise a blank row holding only the
        /// subindex is added. Items whose subindex lies outside 1 to Count are not visited.
        /// </summary>
        public void SetRecord(Record_t record, List<RecordItemInfo_t> recordItemInfos = null)
        {
            // Clearing first means each call replaces all rows rather than appending to earlier
            // ones.
            RecordItemInfos.Clear();
            for (ushort i = 1; i <= record.RecordItems.Count; i++)
            {
                var matchingRecordItem = record.RecordItems.Find(x => x.Subindex.Equals(i));
                if(recordItemInfos != null)
                {
                    var matchingRecordItemInfos = recordItemInfos.Find(x => x.Subindex.Equals(i));
                    if(matchingRecordItemInfos != null)
                    {
                        // Rows are new RecordItemInfo_t objects with copied field values, so
                        // editing a row in the view does not assign to the supplied info object.
                        RecordItemInfos.Add(new RecordItemInfo_t()
                        {
                            Subindex = matchingRecordItemInfos.Subindex,
                            DefaultValue = matchingRecordItemInfos.DefaultValue,
                            ExcludedFromDataStorage = matchingRecordItemInfos.ExcludedFromDataStorage,
                            ModifiesOtherVariables = matchingRecordItemInfos.ModifiesOtherVariables
                        });
                    }
                    else if (matchingRecordItem != null)
                    {
                        RecordItemInfos.Add(new RecordItemInfo_t()
                        {
                            Subindex = matchingRecordItem.RecordItemInfo.Subindex,
                            DefaultValue = matchingRecordItem.RecordItemInfo.DefaultValue,
                            ExcludedFromDataStorage = matchingRecordItem.RecordItemInfo.ExcludedFromDataStorage,
                            ModifiesOtherVariables = matchingRecordItem.RecordItemInfo.ModifiesOtherVariables
                        });
                    }
                    else
                    {
                        // No info and no item for this subindex: a placeholder row keeps the
                        // numbering without gaps.
                        RecordItemInfos.Add(new RecordItemInfo_t()
                        {
                            Subindex = (byte)i,
                        });
                    }
                }
                else if (matchingRecordItem != null)
                {
                    RecordItemInfos.Add(new RecordItemInfo_t()
                    {
                        Subindex = matchingRecordItem.RecordItemInfo.Subindex,
                        DefaultValue = matchingRecordItem.RecordItemInfo.DefaultValue,
                        ExcludedFromDataStorage = matchingRecordItem.RecordItemInfo.ExcludedFromDataStorage,
                        ModifiesOtherVariables = matchingRecordItem.RecordItemInfo.ModifiesOtherVariables
                    });
                }
                else
                {
                    RecordItemInfos.Add(new RecordItemInfo_t()
                    {
                        Subindex = (byte)i,
                    });
                }
            }
        }

        /// <summary>
        /// The items control is bound to this instance in the constructor; assigning a new
        /// collection to the field later would leave the view showing the old one.
        /// </summary>
        public ObservableCollection<RecordItemInfo_t> RecordItemInfos = new ObservableCollection<RecordItemInfo_t>();

        public RecordRefUserControl()
        {
            InitializeComponent();
            RecordItemInfoItemsControl.ItemsSource = RecordItemInfos;
        }
    }
}
