/*
 * Pairs one record item with a standard record-item reference that the constructor creates from
 * the item's subindex with an empty default. The editor then sets a boolean default on that
 * reference. IsSpecified reports whether the reference holds any content.
 */
using System;
using System.Linq;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
	public class StandardRecordItemViewModel_t : RecordItemViewModel_t
	{
		private RecordItem_t _recordItem = null;
		private StdRecordItemRef_t _stdRecordItemRef = null;
		public RecordItem_t RecordItem
		{
			get
			{
				return _recordItem;
			}
			set
			{
				_recordItem = value;
			}
		}
		public StdRecordItemRef_t StdRecordItemRef
		{
			get
			{
				return _stdRecordItemRef;
			}
			set
			{
				_stdRecordItemRef = value;
			}
		}
		public string DefaultValue
		{
			get
			{
				return StdRecordItemRef.DefaultValue;
			}
			set
			{
				try
				{
					/* Bool value is allowed to be "0" or 1 => "false" or "true" */
					if (value.Equals("0") || value.Equals("1") || value.Equals("true") || value.Equals("false") || value.Equals(""))
					{
						StdRecordItemRef.DefaultValue = value;
						OnPropertyChanged("StdRecordItemRef");
					}
					else
						throw new Exception("Only '0', '1', 'true', 'false' values are allowed.");
				}
				catch
				{
					// Any failure inside the try is rethrown with this same message. That includes
					// the deliberate throw above and a null value, since calling Equals on null
					// throws.
					throw new Exception("Only '0', '1', 'true', 'false' values are allowed.");
				}
			}
		}
		public bool IsSpecified
		{
			get
			{
				// True if any one of these holds: a non-empty default, at least one single value,
				// or at least one standard single-value reference.
				return (string.IsNullOrEmpty(StdRecordItemRef.DefaultValue) == false || StdRecordItemRef.SingleValues.Any() == true || StdRecordItemRef.StdSingleValueRefs.Any() == true);
			}
		}
		public StandardRecordItemViewModel_t(RecordItem_t recordItem) : base(recordItem)
		{
			RecordItem = recordItem;
			StdRecordItemRef = new StdRecordItemRef_t()
			{
				Subindex = (ushort)recordItem.Subindex,
				DefaultValue = ""
			};

			this.Name = recordItem.Name.Value;
		}
	}
}
