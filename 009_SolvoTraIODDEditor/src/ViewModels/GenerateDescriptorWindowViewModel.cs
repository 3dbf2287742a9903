/*
 * Turns the data type of the selected process data input or output into descriptor text, three hex
 * bytes per entry: type code, bit length and bit offset. The selected process data and the
 * input/output combo item pick a ProcessDataInOut_t. generateDescriptor resolves its data type,
 * either inline or through DatatypeCollection by Id, and builds one PdInOutDescriptorModel per
 * record item, array element or simple type. generateBytes sorts these entries by offset, folds
 * runs of adjacent booleans together and formats the result into OutputData. updateCheck listens
 * to this view model's own PropertyChanged and reruns the whole chain when a selection or
 * formatting option changes, then calls UpdateTextEditor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    public sealed class GenerateDescriptorWindowViewModel : ViewModelBase_t
	{
		/// <summary>
		/// Filled in the constructor with only a PDIN and a PDOUT item; NONE is never offered here,
		/// and generateDescriptor would treat it as having no process data.
		/// </summary>
		public ObservableCollection<ProcessDataSelectorComboItem> TargetProcessDataItems { get; private set; }
		public enum TargetProcessData
		{
			NONE,
			PDIN,
			PDOUT,
		}

		/// <summary>
		/// One entry of the input/output combo box, pairing display text with the side of the
		/// process data it selects.
		/// </summary>
		public sealed class ProcessDataSelectorComboItem : ViewModelBase_t
		{
			private string _name;
			private TargetProcessData _targetProcessData;

			public string Name { get => _name; set { if (_name != value) { _name = value; OnPropertyChanged(nameof(Name)); } } }
			public TargetProcessData TargetProcessData { get => _targetProcessData; set { if (value != _targetProcessData) { _targetProcessData = value; OnPropertyChanged(nameof(TargetProcessData)); } } }
		}

		private ObservableCollection<ProcessDataViewModel_t> _processDataCollection = new ObservableCollection<ProcessDataViewModel_t>();
		public ObservableCollection<ProcessDataViewModel_t> ProcessDataCollection
		{
			get => _processDataCollection;
			private set
			{
				if (value != _processDataCollection)
				{
					_processDataCollection = value;
					OnPropertyChanged(nameof(ProcessDataCollection));
				}
			}
		}

		private ProcessDataViewModel_t _currentProcessData;
		public ProcessDataViewModel_t CurrentProcessData { get => _currentProcessData; set { if (value != _currentProcessData) { _currentProcessData = value; OnPropertyChanged(nameof(CurrentProcessData)); } } }

		private string _outputData;
		public string OutputData { get => _outputData; set { if (value != _outputData) { _outputData = value; OnPropertyChanged(nameof(OutputData)); } } }

		private ProcessDataSelectorComboItem _currentProcessDataComboItem;
		public ProcessDataSelectorComboItem CurrentProcessDataComboItem { get => _currentProcessDataComboItem; set { if (_currentProcessDataComboItem != value) { _currentProcessDataComboItem = value; OnPropertyChanged(nameof(CurrentProcessDataComboItem)); } } }

		private string _separatorText = ", ";
		public string SeparatorText
		{
			get => _separatorText;
			set
			{
				if (value != _separatorText)
				{
					_separatorText = value;
					OnPropertyChanged(nameof(SeparatorText));
				}
			}
		}

		private string _hexPrefix = "0x";
		public string HexPrefix
		{
			get => _hexPrefix;
			set
			{
				if (value != _hexPrefix)
				{
					_hexPrefix = value;
					OnPropertyChanged(nameof(HexPrefix));
				}
			}
		}

		private bool _rowWrap;
		/// <summary>
		/// Unlike the other setters, this one raises PropertyChanged even when the value is
		/// unchanged, so every assignment regenerates the output through updateCheck.
		/// </summary>
		public bool RowWrap { get => _rowWrap; set { _rowWrap = value; OnPropertyChanged(nameof(RowWrap)); } }

		/// <summary>
		/// Called after each regeneration so the view can pull OutputData into its editor; while it
		/// is null the null-conditional calls do nothing.
		/// </summary>
		public Action UpdateTextEditor { get; set; }

		/// <summary>
		/// Global data types, searched by Id to resolve the DatatypeRef of the process data and of
		/// record items.
		/// </summary>
		public List<SolvoTra.IOLink.IODD.Datatypes.Datatype_t> DatatypeCollection { get; set; }

		#region prepare output data
		private void generateBytes(List<PdInOutDescriptorModel> descriptorModel)
		{
			OutputData = string.Empty;
			StringBuilder sb = new StringBuilder(descriptorModel.Count * (4 + SeparatorText.Length) + 1); // speculative assumption of 4 bytes per descriptor model entry and the set separator
			string pattern = string.Empty;

			// With the default prefix, a type code of 2 becomes "0x02"; X2 pads to two upper-case
			// hex digits.
			pattern = HexPrefix + "{0:X2}";

			// Sorting by bit offset puts consecutive bits side by side, so the merge loop below
			// only has to compare neighbours; it reorders the caller's list in place.
			descriptorModel.Sort(
					delegate (PdInOutDescriptorModel x, PdInOutDescriptorModel y)
					{
						return x.BitOffset.CompareTo(y.BitOffset);
					});

			// count is the distance from the start of the current boolean run to the next expected
			// bit. Example: bits at 4, 5, 6 — 4 vs 5 differ by 1 = count, so they merge to length
			// 2 and count becomes 2; i-- makes the loop revisit offset 4, whose neighbour is now 6
			// (distance 2 = count), so it merges to length 3. A gap or a non-boolean entry resets
			// count to 1.
			byte count = 1;
			for (int i = 0; i < descriptorModel.Count - 1; i++)
			{
				if (descriptorModel[i].DataType == 1 && descriptorModel[i + 1].DataType == 1 && Math.Abs(descriptorModel[i].BitOffset - descriptorModel[i + 1].BitOffset) == count)
				{
					descriptorModel[i].TypeLength += descriptorModel[i + 1].TypeLength;
					// Removing the neighbour shifts the next entry into i + 1, which is why i is
					// stepped back to compare the same run start again.
					descriptorModel.RemoveAt(i + 1);

					count++;
					i--;
				}
				else
				{
					count = 1;
				}
			}

			// Each entry writes its type code, length and offset, each followed by the separator;
			// with RowWrap a newline follows the third separator.
			foreach (PdInOutDescriptorModel descriptor in descriptorModel)
			{
				sb.AppendFormat(pattern, descriptor.DataType); sb.Append(SeparatorText);
				sb.AppendFormat(pattern, descriptor.TypeLength); sb.Append(SeparatorText);
				sb.AppendFormat(pattern, descriptor.BitOffset); sb.Append(SeparatorText);
				if (RowWrap)
				{
					sb.Append('\n');
				}
			}
			// For an empty list nothing was appended, so nothing is trimmed and OutputData becomes
			// empty.
			if (descriptorModel.Count > 0)
			{
				sb.Length -= SeparatorText.Length; // cutting of the last separator
			}
			OutputData = sb.ToString();
		}

		/// <summary>
		/// A single descriptor entry; all three values are bytes, so lengths and offsets must fit
		/// in 0–255.
		/// </summary>
		public class PdInOutDescriptorModel
		{
			public byte DataType { get; set; }
			public byte TypeLength { get; set; }
			public byte BitOffset { get; set; }
		}

		/// <summary>
		/// Builds the entry for one simple type with offset 0, which the caller overwrites. Bit
		/// lengths 1–255 are stored as they are and 256 is stored as 0; any other length, including
		/// 0, throws. The first type test that matches picks the code, so the order of these checks
		/// decides for a type that would match more than one.
		/// </summary>
		private PdInOutDescriptorModel generateDescriptorForType(SimpleDatatype_t dataType)
		{
			PdInOutDescriptorModel descriptorModel = new PdInOutDescriptorModel();
			int dataTypeSize = dataType.GetBitLength();
			if (dataTypeSize < 256 && dataTypeSize > 0)
			{
				descriptorModel.TypeLength = (byte)dataTypeSize;
			}
			else if (dataTypeSize == 256)
			{
				descriptorModel.TypeLength = 0;
			}
			else
			{
				throw new ArgumentException(string.Format("The datatype with this size ({0}) can not be encoded.", dataTypeSize));
			}

			descriptorModel.BitOffset = 0;
			if (dataType is OctetString_t)
			{
				descriptorModel.DataType = 0;//octetstring
			}
			else if (dataType is Boolean_t)
			{
				descriptorModel.DataType = 1;//bit
			}
			else if (dataType is UInteger_t)
			{
				descriptorModel.DataType = 2;//uint
			}
			else if (dataType is Integer_t)
			{
				descriptorModel.DataType = 3;//int
			}
			else if (dataType is Float32_t)
			{
				descriptorModel.DataType = 4;//float32
			}
			else if (dataType is String_t)
			{
				descriptorModel.DataType = 5;//string
			}
			else if (dataType is Time_t)
			{
				descriptorModel.DataType = 6;//time
			}
			else if (dataType is TimeSpan_t)
			{
				descriptorModel.DataType = 7;//timespan
			}
			else
			{
				throw new ArgumentException("The datatype: " + dataType.GetType().ToString() + " is not known.");
			}

			return descriptorModel;
		}

		/// <summary>
		/// Resolves the selected side of the process data to a data type and turns it into
		/// descriptor entries for generateBytes. OutputData becomes "PROCESS DATA NOT FOUND" when
		/// no process data is selected, the combo item is NONE, or no data type is found;
		/// unsupported types and offsets above 255 throw instead.
		/// </summary>
		private void generateDescriptor()
		{
			List<PdInOutDescriptorModel> descriptorModel = new List<PdInOutDescriptorModel>();
			var current_pd_data = CurrentProcessData;
			ProcessDataInOut_t inOutData = null;

			if (current_pd_data == null)
			{
				OutputData = "PROCESS DATA NOT FOUND";
				return;
			}

			// CurrentProcessDataComboItem is read without a null check; updateCheck only calls
			// this method when it is set.
			if (CurrentProcessDataComboItem.TargetProcessData == TargetProcessData.PDIN)
			{
				inOutData = current_pd_data.ProcessDataIn;
			}
			else if (CurrentProcessDataComboItem.TargetProcessData == TargetProcessData.PDOUT)
			{
				inOutData = current_pd_data.ProcessDataOut;
			}

			Datatype_t processData = null;
			if (inOutData != null)
			{
				// If several global types share the Id, the last match in the list wins.
				if (inOutData.DatatypeRef != null)
				{
					foreach (Datatype_t globalDT in DatatypeCollection)
					{
						if (globalDT.Id == inOutData.DatatypeRef.DatatypeId)
						{
							processData = globalDT;
						}
					}
				}

				// An inline data type takes precedence over a resolved reference.
				if (inOutData.Datatype != null)
				{
					processData = inOutData.Datatype;
				}
			}

			if (processData == null)
			{
				OutputData = "PROCESS DATA NOT FOUND";
				return;
			}

			if (processData is Record_t)
			{
				for (int i = 0; i < (processData as Record_t).RecordItems.Count; i++)
				{
					SimpleDatatype_t dataType = null;
					// An item with a SimpleDatatype and no reference uses it directly; every other
					// item is resolved through DatatypeCollection. If no Id matches, dataType
					// stays null and generateDescriptorForType throws on it; a match that is not a
					// SimpleDatatype_t fails the cast.
					if ((processData as Record_t).RecordItems[i].SimpleDatatype != null && (processData as Record_t).RecordItems[i].DatatypeRef == null)
					{
						dataType = (processData as Record_t).RecordItems[i].SimpleDatatype;
					}
					else
					{
						//if the datatype is only present as reference look for it in the global list
						foreach (Datatype_t globalDT in DatatypeCollection)
						{
							if (globalDT.Id == (processData as Record_t).RecordItems[i].DatatypeRef.DatatypeId)
							{
								dataType = (SimpleDatatype_t)globalDT;
							}
						}
					}

					var descriptorMD = generateDescriptorForType(dataType);
					// The range check runs before the cast to byte, so the & 0xFF mask never
					// alters an accepted offset.
					if ((processData as Record_t).RecordItems[i].BitOffset > 255)
					{
						throw new ArgumentException(string.Format("Bitoffset: {0} too large to encode! Max allowed offset is 255!", (processData as Record_t).RecordItems[i].BitOffset));
					}
					descriptorMD.BitOffset = (byte)((processData as Record_t).RecordItems[i].BitOffset & 0xFF);
					descriptorModel.Add(descriptorMD);
				}
			}
			else if (processData is Array_t)
			{
				// Each element's offset is the base type's bit length times its index. Example:
				// with an 8-bit base type, element 31 sits at 248, and element 32 would need 256
				// and throws.
				for (int i = 0; i < (processData as Array_t).Count; i++)
				{
					var descriptorMD = generateDescriptorForType((processData as Array_t).BaseType);
					if ((processData as Array_t).BaseType.GetBitLength() * i > 255)
					{
						throw new ArgumentException(string.Format("Bitoffset: {0} too large to encode! Max allowed offset is 255!", (processData as Array_t).BaseType.GetBitLength() * i));
					}
					descriptorMD.BitOffset = (byte)((processData as Array_t).BaseType.GetBitLength() * i & 0xFF);
					descriptorModel.Add(descriptorMD);
				}
			}
			else if (processData is SimpleDatatype_t)
			{
				// A plain simple type yields a single entry at offset 0.
				descriptorModel.Add(generateDescriptorForType(processData as SimpleDatatype_t));
			}
			else
			{
				throw new ArgumentException("The following data type is not known: " + inOutData.GetType().ToString() + " Please update the processing code!");
			}
			generateBytes(descriptorModel);
		}
		#endregion

		/// <summary>
		/// Subscribes updateCheck before setting the selections, so these assignments already
		/// regenerate the output. Setting CurrentProcessData first generates nothing while the
		/// combo item is still null; setting the combo item to the input entry then triggers
		/// generation.
		/// </summary>
		public GenerateDescriptorWindowViewModel(ObservableCollection<ProcessDataViewModel_t> processDataCollection, List<Datatype_t> dataTypeCollection)
		{
			ProcessDataCollection = processDataCollection;
			DatatypeCollection = dataTypeCollection;

			TargetProcessDataItems = new ObservableCollection<ProcessDataSelectorComboItem> { new ProcessDataSelectorComboItem { Name = "Process Data Input", TargetProcessData = TargetProcessData.PDIN }, new ProcessDataSelectorComboItem { Name = "Process Data Output", TargetProcessData = TargetProcessData.PDOUT } };
			PropertyChanged += updateCheck;
			CurrentProcessData = ProcessDataCollection.FirstOrDefault();
			CurrentProcessDataComboItem = TargetProcessDataItems.FirstOrDefault();
			// These explicit notifications regenerate once more, whether or not the setters above
			// raised anything, for example when an empty collection leaves CurrentProcessData
			// null.
			OnPropertyChanged(nameof(CurrentProcessData));
			OnPropertyChanged(nameof(CurrentProcessDataComboItem));
			UpdateTextEditor?.Invoke();
		}

		/// <summary>
		/// Regenerates only for the five inputs that shape the output. OutputData is not among
		/// them, so writing it inside generateDescriptor does not retrigger this handler. A null
		/// combo item skips the work.
		/// </summary>
		private void updateCheck(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e != null && !string.IsNullOrWhiteSpace(e.PropertyName) &&
				(e.PropertyName.Equals(nameof(CurrentProcessDataComboItem)) || e.PropertyName.Equals(nameof(SeparatorText)) || e.PropertyName.Equals(nameof(HexPrefix)) || e.PropertyName.Equals(nameof(CurrentProcessData)) || e.PropertyName.Equals(nameof(RowWrap))
				))
			{
				if (CurrentProcessDataComboItem != null)
				{
					generateDescriptor();
					UpdateTextEditor?.Invoke();
				}
			}
		}
	}
}
