/*
 * Validates the data type collection of an IO-Link device description and returns the problems it
 * finds as a flat list of Issue_t objects. Validate is the entry point. It first runs the
 * collection-wide checks for unreferenced types, equivalent types, the type count and duplicate
 * ids. It then checks each type's id and hands the type to the validator for its concrete kind.
 * Array and record validators resolve their element or item types, by reference into the
 * collection or from an inline type, and reuse the simple-type validators on them. Every limit and
 * the id pattern are read from the shared static CheckerSettings, and each issue carries a module
 * path built with Utility.Combine so it can be traced back to its element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.Checkers
{
	public static class DatatypeChecker
	{
		/// <summary>
		/// Module name used as the root of every issue path raised at collection level, and as the
		/// prefix that Validate combines with each type id.
		/// </summary>
		public static string BaseModuleName = "DatatypeCollection";
		/// <summary>
		/// Shared, replaceable settings that supply every upper limit and the id pattern read by
		/// the methods below. The limits are looked up by PropertyId on each call, so assigning new
		/// settings takes effect on the next validation.
		/// </summary>
		public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();

		/// <summary>
		/// Checks a boolean type's single values: duplicates, how many there are, and each value
		/// through GenericChecker. The path argument is used as the issue module.
		/// </summary>
		public static List<Issue_t> ValidateBooleanType(Boolean_t boolean, string path)
		{
			List<Issue_t> result = new List<Issue_t>();

			// Values are grouped by their ToBoolean() result rather than by their text, so two
			// entries whose text differs count as duplicates when they convert to the same
			// boolean.
			var duplicatedSingleValues = boolean.SingleValues.GroupBy(o => o.ToBoolean()).Where(x => x.Count() > 1).Select(x => x.Key);
			foreach (var sv in duplicatedSingleValues)
			{
				// One SV_009 issue is added per duplicated key, and every message lists all
				// duplicated keys. With two duplicated keys, for example, the result holds two
				// issues with the same text.
				result.Add(new Issue_t() { Id = IssueId.SV_009, Module = path, Message = $"There are duplicated single values: {string.Join(", ", duplicatedSingleValues)}." });
			}

			// An empty list only produces DT_002. No per-value checks run, because there is
			// nothing to check.
			if (boolean.SingleValues.Count == 0)
			{
				result.Add(new Issue_t(IssueId.DT_002, path, "There is no single value specified for the boolean type."));
			} 
			else if (boolean.SingleValues.Count == 1)
			{
				// A single value is still reported as DT_002, but that value is validated as well.
				result.Add(new Issue_t(IssueId.DT_002, path, $"Only the single value ({boolean.SingleValues[0].Value}) is specified for the boolean type."));

				// check the corresponding single value
				foreach (SingleValue_t o in boolean.SingleValues)
				{
					// With exactly one value, the value's issues are filed under a child module
					// named after the value. This differs from the two-or-more branch below, which
					// files them under the type's own path.
					string singleValueModul = Utility.Combine(path, $"Single Value: {o.Value}");
					result.AddRange(GenericChecker.ValidateSingleValue(o, boolean, singleValueModul));
					result.AddRange(GenericChecker.ValidateSingleValueName(o, singleValueModul));
				}
			}
			else
			{
				// Two values is the expected case. Three or more also raise SV_B_001, and every
				// value is still validated.
				if (boolean.SingleValues.Count > 2)
				{
					result.Add(new Issue_t(IssueId.SV_B_001, path, "The boolean data type can only contain two single value element."));
				}

				// check each single value
				foreach (SingleValue_t o in boolean.SingleValues)
				{
					// Here the per-value issues use the type path directly, not a "Single Value"
					// child path.
					result.AddRange(GenericChecker.ValidateSingleValue(o, boolean, path));
					result.AddRange(GenericChecker.ValidateSingleValueName(o, path));
				}
			}
			return result;
		}

		/// <summary>
		/// Checks an unsigned integer type: bit length range, the count limits for single values
		/// and value ranges, duplicate single values, and each value and range through
		/// GenericChecker.
		/// </summary>
		public static List<Issue_t> ValidateUIntegerType(UInteger_t uInteger, string path)
		{
			List<Issue_t> result = new List<Issue_t>();

			// The accepted range is 2 to 64 inclusive. For example, 1 or 65 raises DT_010, while 2
			// and 64 pass.
			if (uInteger.BitLength < 2 || uInteger.BitLength > 64)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_010, Module = path, Message = $"The unsigned integer data type's bit length ({uInteger.BitLength.ToString()}) is out of the allowed range [2 - 64]." });
			}

			// The limit is found in CheckerSettings by PropertyId, and the count is compared with
			// its MaximumValue. A count equal to the maximum passes.
			MaximumValueProperty_t maxSingleValues = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfSingleValues));
			if (uInteger.SingleValues.Count > maxSingleValues.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_007, Module = path, Message = $"The number of defined single values ({uInteger.SingleValues.Count.ToString()}) exceeds the allowed maximum ({maxSingleValues.MaximumValue.ToString()}) for unsigned integer type." });
			}

			MaximumValueProperty_t maxValueRanges = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfValueRanges));
			if (uInteger.ValueRanges.Count > maxValueRanges.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_008, Module = path, Message = $"The number of defined value ranges ({uInteger.ValueRanges.Count.ToString()}) exceeds the allowed maximum ({maxValueRanges.MaximumValue.ToString()}) for unsigned integer type." });
			}

			// Single values are grouped by their exact Value text, so only entries with identical
			// strings are treated as duplicates.
			var duplicatedSingleValues = uInteger.SingleValues.GroupBy(o => o.Value).Where(x => x.Count() > 1).Select(x => x.Key);
			foreach(string sv in duplicatedSingleValues)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_009, Module = path, Message = $"There are duplicated single values: {string.Join(", ", duplicatedSingleValues)}." });
			}

			// check each single value
			foreach (SingleValue_t v in uInteger.SingleValues)
			{
				// Each single value is checked against the owning type and for its name, and the
				// issues are appended in list order.
				result.AddRange(GenericChecker.ValidateSingleValue(v, uInteger, path));
				result.AddRange(GenericChecker.ValidateSingleValueName(v, path));
			}

			// check each value range
			foreach(ValueRange_t vr in uInteger.ValueRanges)
			{
				// Each value range goes through the same pair of generic checks, range then name,
				// against the owning type.
				result.AddRange(GenericChecker.ValidateValueRange(vr, uInteger, path));
				result.AddRange(GenericChecker.ValidateValueRangeName(vr, path));
			}
			return result;
		}

		/// <summary>
		/// Performs the same sequence as the unsigned check, but for signed integers. A bit length
		/// outside 2 to 64 raises DT_011 instead of DT_010.
		/// </summary>
		public static List<Issue_t> ValidateIntegerType(Integer_t integer, string path)
		{
			List<Issue_t> result = new List<Issue_t>();

			if (integer.BitLength < 2 || integer.BitLength > 64)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_011, Module = path, Message = $"The signed integer data type's bit length ({integer.BitLength.ToString()}) is out of the allowed range [2 - 64]." });
			}

			MaximumValueProperty_t maxSingleValues = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfSingleValues));
			if (integer.SingleValues.Count > maxSingleValues.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_007, Module = path, Message = $"The number of defined single values ({integer.SingleValues.Count.ToString()}) exceeds the allowed maximum ({maxSingleValues.MaximumValue}) for signed integer type." });
			}

			MaximumValueProperty_t maxValueRanges = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfValueRanges));
			if (integer.ValueRanges.Count > maxValueRanges.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_008, Module = path, Message = $"The number of defined value ranges ({integer.ValueRanges.Count.ToString()}) exceeds the allowed maximum ({maxValueRanges.MaximumValue.ToString()}) for signed integer type." });
			}

			var duplicatedSingleValues = integer.SingleValues.GroupBy(o => o.Value).Where(x => x.Count() > 1).Select(x => x.Key);
			foreach (string sv in duplicatedSingleValues)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_009, Module = path, Message = $"There are duplicated single values: {string.Join(", ", duplicatedSingleValues)}." });
			}

			// check each single value
			foreach (SingleValue_t v in integer.SingleValues)
			{
				result.AddRange(GenericChecker.ValidateSingleValue(v, integer, path));
				result.AddRange(GenericChecker.ValidateSingleValueName(v, path));
			}

			// check each value range
			foreach (ValueRange_t vr in integer.ValueRanges)
			{
				result.AddRange(GenericChecker.ValidateValueRange(vr, integer, path));
				result.AddRange(GenericChecker.ValidateValueRangeName(vr, path));
			}
			return result;
		}

		/// <summary>
		/// Performs the same sequence of checks as the integer validators, but without any bit
		/// length check.
		/// </summary>
		public static List<Issue_t> ValidateFloatType(Float32_t float32, string path)
		{
			List<Issue_t> result = new List<Issue_t>();

			MaximumValueProperty_t maxSingleValues = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfSingleValues));
			if (float32.SingleValues.Count > maxSingleValues.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_007, Module = path, Message = $"The number of defined single values ({float32.SingleValues.Count.ToString()}) exceeds the allowed maximum ({maxSingleValues.MaximumValue.ToString()}) for float type." });
			}

			MaximumValueProperty_t maxValueRanges = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfValueRanges));
			if (float32.ValueRanges.Count > maxValueRanges.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_008, Module = path, Message = $"The number of defined value ranges ({float32.ValueRanges.Count.ToString()}) exceeds the allowed maximum ({maxValueRanges.MaximumValue.ToString()}) for float type." });
			}

			var duplicatedSingleValues = float32.SingleValues.GroupBy(o => o.Value).Where(x => x.Count() > 1).Select(x => x.Key);
			foreach (string sv in duplicatedSingleValues)
			{
				result.Add(new Issue_t() { Id = IssueId.SV_009, Module = path, Message = $"There are duplicated single values: {string.Join(", ", duplicatedSingleValues)}." });
			}

			// check each single value
			foreach (SingleValue_t v in float32.SingleValues)
			{
				result.AddRange(GenericChecker.ValidateSingleValue(v, float32, path));
				result.AddRange(GenericChecker.ValidateSingleValueName(v, path));
			}

			// check each value range
			foreach (ValueRange_t vr in float32.ValueRanges)
			{
				result.AddRange(GenericChecker.ValidateValueRange(vr, float32, path));
				result.AddRange(GenericChecker.ValidateValueRangeName(vr, path));
			}
			return result;
		}

		/// <summary>
		/// Only checks the fixed length against the configured maximum string fixed length. Equal
		/// to the maximum passes, and greater raises DT_012.
		/// </summary>
		public static List<Issue_t> ValidateStringType(String_t stringType, string path)
		{
			List<Issue_t> result = new List<Issue_t>();

			MaximumValueProperty_t maxSingleValues = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumStringFixedLength));
			if (stringType.FixedLength > maxSingleValues.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_012, Module = path, Message = $"The string data type's fixed length ({stringType.FixedLength.ToString()}) is greater than the maximum length allowed ({maxSingleValues.MaximumValue})." });
			}

			return result;
		}

		/// <summary>
		/// Only checks the fixed length against the configured maximum octet string fixed length.
		/// Greater than the maximum raises DT_013.
		/// </summary>
		public static List<Issue_t> ValidateOctetStringType(OctetString_t stringType, string path)
		{
			List<Issue_t> result = new List<Issue_t>();

			MaximumValueProperty_t maxSingleValues = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumOctetStringFixedLength));
			if (stringType.FixedLength > maxSingleValues.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_013, Module = path, Message = $"The octet string data type's fixed length ({stringType.FixedLength.ToString()}) is greater than the maximum length allowed ({maxSingleValues.MaximumValue})." });
			}

			return result;
		}

		/// <summary>
		/// Validates an array type: its item count, the resolution of its element type, and, when
		/// the element is a simple type, the total octet length, octet-boundary packing and the
		/// element type itself.
		/// </summary>
		public static List<Issue_t> ValidateArrayType(Array_t array, DatatypeCollection_t datatypeCollection, string path)
		{
			List<Issue_t> result = new List<Issue_t>();

			Datatype_t dt = null;

			MaximumValueProperty_t maxArrayCount = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumArrayCount));
			// The upper and lower count checks both use DT_014, so a maintainer can tell them
			// apart only by the message.
			if (array.Count > maxArrayCount.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_014, Module = path, Message = $"The array data type's item count ({array.Count.ToString()}) is greater than the maximum number of items allowed ({maxArrayCount.MaximumValue.ToString()})." });
			}

			// A count of zero or less is reported. Both count checks can run independently of the
			// element type checks below.
			if (array.Count < 1)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_014, Module = path, Message = $"The array data type's item count can not be set to 0, at least one item has to be present.)." });
			}

			// A DatatypeRef takes precedence over an inline BaseType. An id that is not in the
			// collection raises DT_009 and leaves dt null, which skips every element check.
			if (array.DatatypeRef != null)
			{				
				if (datatypeCollection.Items.Exists(x => x.Id.Equals(array.DatatypeRef.DatatypeId)))
				{
					dt = datatypeCollection.Items.Find(x => x.Id.Equals(array.DatatypeRef.DatatypeId));
				}
				else
				{
					result.Add(new Issue_t() { Id = IssueId.DT_009, Module = path, Message = $"The referenced simple data type (id: {array.DatatypeRef.DatatypeId}) does not exists in the data type collection." });
				}
			}
			else
			{
				// Without a reference, the inline BaseType is used as the element type. If it is
				// null, the element checks are skipped.
				dt = array.BaseType;
			}

			if (dt != null)
			{
				// Only simple element types are checked further. Other kinds, such as records,
				// pass through with no element issues.
				if (dt is SimpleDatatype_t)
				{
					string simpleDatatypeModule = Utility.Combine(path, $"SimpleDatatype");

					// Check the array length
					int arrayLength = (array.Count * dt.GetBitLength() + 7) / 8;
					// The arrayLength computed above is the total bit count rounded up to whole
					// octets; for example, 10 elements of 3 bits give (30 + 7) / 8 = 4 octets.
					// That value is compared with the MaximumISDULength limit.
					MaximumValueProperty_t maxDataLength = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumISDULength));
					if (arrayLength > maxDataLength.MaximumValue)
					{
						result.Add(new Issue_t() { Id = IssueId.DT_015, Module = path, Message = $"The array data type's overall length ({arrayLength.ToString()} octet) exceeds the allowed maximum ({maxDataLength.MaximumValue.ToString()} octet)." });
					}

					// In the array the octet boundaries can't be crossed
					int bitLength = dt.GetBitLength();
					// Only element widths of 3, 5, 6 and 7 bits are checked here. The other widths
					// pass without a boundary check.
					switch (bitLength)
					{
						case 3:
						case 5:
						case 6:
						case 7:
							// The whole array of these widths must fit in one octet. For example,
							// 2 elements of 3 bits use 6 bits and pass, while 3 elements of 3 bits
							// use 9 bits and raise DT_030.
							if (array.Count * bitLength > 8)
							{
								result.Add(new Issue_t() { Id = IssueId.DT_030, Module = path, Message = $"The array elements are crossing the octet boundaries." });
							}
							break;
					}


					// The element type is then validated by its concrete kind, with its issues
					// filed under a "SimpleDatatype" child of the array path.
					if (dt is Boolean_t)
					{
						result.AddRange(DatatypeChecker.ValidateBooleanType((Boolean_t)dt, simpleDatatypeModule));
					}
					else if (dt is UInteger_t)
					{
						UInteger_t uInteger = dt as UInteger_t;
						// Widths from 58 to 63 bits are rejected for integer array elements with
						// DT_026. A width of exactly 64 bits is still allowed.
						if (uInteger.BitLength >= 58 && uInteger.BitLength < 64)
						{
							result.Add(new Issue_t() { Id = IssueId.DT_026, Module = path, Message = $"Unsigned integer with a length of ≥ 58 bit and < 64 bit are not permitted as the array element's type." });
						}
						result.AddRange(DatatypeChecker.ValidateUIntegerType(uInteger, simpleDatatypeModule));
					}
					else if (dt is Integer_t)
					{
						Integer_t integer = dt as Integer_t;
						if (integer.BitLength >= 58 && integer.BitLength < 64)
						{
							result.Add(new Issue_t() { Id = IssueId.DT_026, Module = path, Message = $"Integer with a length of ≥ 58 bit and < 64 bit are not permitted as the array element's type." });
						}
						result.AddRange(DatatypeChecker.ValidateIntegerType((Integer_t)dt, simpleDatatypeModule));
					}
					else if (dt is Float32_t)
					{
						result.AddRange(DatatypeChecker.ValidateFloatType((Float32_t)dt, simpleDatatypeModule));
					}
					else if (dt is String_t)
					{
						result.AddRange(DatatypeChecker.ValidateStringType((String_t)dt, simpleDatatypeModule));
					}
					else if (dt is OctetString_t)
					{
						result.AddRange(DatatypeChecker.ValidateOctetStringType((OctetString_t)dt, simpleDatatypeModule));
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Validates a record type: its bit length, subindex uniqueness, presence and numbering,
		/// gaps in the subindex sequence, overlapping items, and finally each item through
		/// CheckRecordItem.
		/// </summary>
		public static List<Issue_t> ValidateRecordType(Record_t record, DatatypeCollection_t datatypeCollection, string path)
		{
			List<Issue_t> result = new List<Issue_t>();


			// Check the record length
			MaximumValueProperty_t maxRecordLength = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumRecordBitlength));
			// The bit length must lie between 1 and the configured MaximumRecordBitlength, with
			// both ends inclusive.
			if (record.BitLength < 1 || record.BitLength > maxRecordLength.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_016, Module = path, Message = $"The record type's bit length ({record.BitLength}) must be between [1 - {maxRecordLength.MaximumValue.ToString()}]" });
			}


			// Check if subindex are repeated.
			var duplicatedSubindices = record.RecordItems.GroupBy(x => x.Subindex).Where(x => x.Count() > 1).Select(x => x.Key);
			// Each subindex shared by two or more items produces its own DT_017 issue. The number
			// is formatted with the user's number format setting.
			foreach(byte o in duplicatedSubindices)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_017, Module = path, Message = $"The subindex: {Utility.FormatNumber(o, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)} is used by more than one record item. The subindex must be unique." });
			}

			// An empty item list only yields DT_018. The subindex-0 test runs only when at least
			// one item exists.
			if (record.RecordItems.Count == 0)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_018, Module = path, Message = $"The record must define at least one record item." });
			}
			else
			{
				// Subindex numbering must start at 1, so any item with subindex 0 raises DT_019.
				if (record.RecordItems.Find(x => x.Subindex == 0) != null)
				{
					result.Add(new Issue_t() { Id = IssueId.DT_019, Module = path, Message = $"The record has a record item with subindex 0, The subindex must start from 1." });
				}
			}

			// Gap detection needs at least two items. A single item, even one with subindex 5, is
			// not checked for gaps.
			if (record.RecordItems.Count > 1)
			{
				var recordItems = record.RecordItems.ToList();
				// The items are copied before sorting, so the record's own order is left
				// unchanged.
				recordItems.Sort((x, y) => x.Subindex.CompareTo(y.Subindex));

				// i holds the last subindex seen, so that after the increment below it is the next
				// expected subindex.
				int i = 0;
				List<byte> missingSubindices = new List<byte>();
				for (int l = 0; l < recordItems.Count; l++)
				{					
					i++;	// The 0th subindex can not be allowed.
					// Trace for sorted subindices 1, 2, 5: step one expects 1 and finds 1, step
					// two expects 2 and finds 2, and step three expects 3 but finds 5, so 5 - 3 =
					// 2 missing values are recorded.
					if (recordItems[l].Subindex - i > 0)
					{
						// The range adds the skipped subindices; in the trace above that is 3 and
						// 4.
						missingSubindices.AddRange(Enumerable.Range(i, recordItems[l].Subindex - i).Select(o => (byte)o));
					}
					// Resetting i to the actual subindex keeps duplicates from being counted as
					// gaps. A repeat of 2 expects 3, sees 2 - 3 < 0, and adds nothing.
					i = recordItems[l].Subindex;
				}

				if (missingSubindices.Count > 0)
				{
					result.Add(new Issue_t() { Id = IssueId.DT_020, Module = path, Message = $"There are not used subindices ({string.Join(", ", missingSubindices)}) in the record item collection." });
				}
			} 

			// Check if there are overlapping record items.
			List<List<RecordItem_t>> sums = new List<List<RecordItem_t>>(); // each sum of intersects only occurs once

			// For every item, all items whose bit spans intersect it according to
			// GenericChecker.LengthIntersect are collected.
			foreach (RecordItem_t item in record.RecordItems)
			{
				var lengthIntersection = record.RecordItems.FindAll(x => GenericChecker.LengthIntersect(item, x, datatypeCollection));
				// A group is reported only if no earlier group has the same members, compared by
				// count and containment regardless of order. This avoids one DT_021 issue per
				// member of the same overlap.
				if (!sums.Exists(x => x.Count == lengthIntersection.Count && x.All(lengthIntersection.Contains)))
				{
					// Only groups with more than one member are stored and reported, listed by
					// their subindices.
					if (lengthIntersection.Count > 1)
					{
						sums.Add(lengthIntersection);
						result.Add(new Issue_t() { Id = IssueId.DT_021, Module = path, Message = $"The value range of the record items: {string.Join(", ", lengthIntersection.Select(o => o.Subindex))} overlaps." });
					}
				}
			}


            // Check the availebility of the record item parameters.
            foreach (RecordItem_t o in record.RecordItems)
            {
                // The per-item checks run for every item, even when structural issues were already
                // found above.
                result.AddRange(CheckRecordItem(o, record, datatypeCollection, path));
            }

			return result;
		}

		/// <summary>
		/// Checks one record item: it resolves the item's type, checks that the item fits inside
		/// the record's bit length, checks its name, description and access right, and validates a
		/// simple item type under a "SimpleDatatype" child path.
		/// </summary>
		public static List<Issue_t> CheckRecordItem(RecordItem_t recordItem, Record_t record, DatatypeCollection_t datatypeCollection, string path
			)
		{
			List<Issue_t> result = new List<Issue_t>();

			string recordItemModule = Utility.Combine(path, $"Subindex: {Utility.FormatNumber(recordItem.Subindex, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)}");

			// startBit and endBit begin at the item's offset. endBit only grows once the type is
			// resolved, and it is used for the range message.
			int startBit = recordItem.BitOffset;
			int endBit = recordItem.BitOffset;

			Datatype_t dt = null;
			// The reference is resolved exactly as for arrays. A missing id raises DT_009 with the
			// record path, not the item path, and leaves dt null.
			if (recordItem.DatatypeRef != null)
			{
				if (datatypeCollection.Items.Exists(x => x.Id.Equals(recordItem.DatatypeRef.DatatypeId)))
				{
					dt = datatypeCollection.Items.Find(x => x.Id.Equals(recordItem.DatatypeRef.DatatypeId));
				}
				else
				{
					result.Add(new Issue_t() { Id = IssueId.DT_009, Module = path, Message = $"The referenced simple data type (id: {recordItem.DatatypeRef.DatatypeId}) does not exists in the data type collection." });
				}
			}
			else
			{
				// Without a reference, the inline simple type is used, and it may be null.
				dt = recordItem.SimpleDatatype;
			}

			if (dt != null)
			{
				// For example, an offset of 8 with a 16-bit type gives endBit 24.
				endBit += dt.GetBitLength();
			}

			// The fit test compares the end bit with the record length. With endBit 24 and a
			// 16-bit record, DT_021 is raised. If the type was not resolved, only the offset
			// itself is compared.
			if (endBit > record.BitLength)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_021, Module = recordItemModule, Message = $"The record item's bit length [{startBit.ToString()}bit - {endBit.ToString()}bit] is outside of the bit length range defined for the record ({record.BitLength.ToString()}bit)." });
			}

			// A missing name, an empty value or a whitespace-only value each yield DT_022.
			if (recordItem.Name == null || string.IsNullOrEmpty(recordItem.Name.Value) || string.IsNullOrWhiteSpace(recordItem.Name.Value))
			{
				result.Add(new Issue_t() { Id = IssueId.DT_022, Module = recordItemModule, Message = $"The name for the record item is not specified." });
			}

			// The text reference of any present name is still checked, even when its value was
			// blank.
			if (recordItem.Name != null)
			{
				result.AddRange(GenericChecker.CheckNameTextRef(recordItem.Name, recordItemModule, "name"));
			}

			// A missing description raises DT_023. When it is present, its text reference is
			// checked instead.
			if (recordItem.Description == null)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_023, Module = recordItemModule, Message = $"The description for the record item is not specified." });
			}
			else
			{
				result.AddRange(GenericChecker.CheckDescrptionTextRef(recordItem.Description, recordItemModule));
			}

			// Only the WriteOnly flag is tested. Other access restrictions raise nothing.
			if (recordItem.AccessRightRestriction != null && recordItem.AccessRightRestriction.WriteOnly)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_029, Module = recordItemModule, Message = $"The attribute Access Right Restriction shall not be set to write-only." });
			}

			string simpleDatatypeModule = Utility.Combine(recordItemModule, $"SimpleDatatype");

			// Non-simple item types are not descended into here.
			if (dt != null && dt is SimpleDatatype_t)
			{

				// Check the referenced datatype

				if (dt is Boolean_t)
				{
					result.AddRange(DatatypeChecker.ValidateBooleanType((Boolean_t)dt, simpleDatatypeModule));
				}
				else if (dt is UInteger_t)
				{
					result.AddRange(DatatypeChecker.ValidateUIntegerType((UInteger_t)dt, simpleDatatypeModule));
				}
				else if (dt is Integer_t)
				{
					result.AddRange(DatatypeChecker.ValidateIntegerType((Integer_t)dt, simpleDatatypeModule));
				}
				else if (dt is Float32_t)
				{
					result.AddRange(DatatypeChecker.ValidateFloatType((Float32_t)dt, simpleDatatypeModule));
				}
				else if (dt is String_t)
				{
					result.AddRange(DatatypeChecker.ValidateStringType((String_t)dt, simpleDatatypeModule));
				}
				else if (dt is OctetString_t)
				{
					result.AddRange(DatatypeChecker.ValidateOctetStringType((OctetString_t)dt, simpleDatatypeModule));
				}
			}

			return result;
		}

		/// <summary>
		/// Checks a data type id against the configured regular expression and the maximum id
		/// length.
		/// </summary>
		public static List<Issue_t> ValidateDatatypeId(string id, string path)
		{
			List<Issue_t> result = new List<Issue_t>();

			// Any exception thrown while looking up, compiling or matching the pattern is
			// swallowed by the empty catch, so no DT_001 is produced and the length check below
			// still runs.
			try
			{
				// The pattern is looked up by PropertyId on each call and compiled fresh.
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.DatatypeIdRegularExpressionPattern)).RegularExpression);
				if (!regex.IsMatch(id))
				{
					result.Add(new Issue_t() { Id = IssueId.DT_001, Module = path, Message = $"The specified datatypeId: {id} does not matches with the specified regular expression: '{regex.ToString()}'." });
				}
			}
			catch { }		

			// The length check counts characters. An id exactly at the limit passes.
			MaximumValueProperty_t maxDatatypeIdLength = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumDatatypeIdLength));
			if (id.Length > maxDatatypeIdLength.MaximumValue)
			{
				result.Add(new Issue_t() { Id = IssueId.DT_007, Module = path, Message = $"The length of the data type id ({id}) exceeds the maximum allowed ({maxDatatypeIdLength.MaximumValue} character)." });
			}

			return result;
		}

		/// <summary>
		/// Reports DT_003 for every type in the collection that nothing refers to. The search runs
		/// in three passes, each used only while no match has been found yet: variables, then
		/// process data in and out, then other records and arrays in the collection.
		/// </summary>
		public static List<Issue_t> CheckNotReferencedDatatypes(DatatypeCollection_t datatypeCollection, VariableCollection_t variableCollection, IOLinkProcessDataCollection_t processDataCollection)
		{
			List<Issue_t> result = new List<Issue_t>();
			// If any of the three collections is null, the result is empty, so no type is reported
			// as unreferenced.
			if (processDataCollection == null || datatypeCollection == null || variableCollection == null)
				return result;

			var vars = variableCollection.Variables.ToList();
			var pdss = processDataCollection.Items.ToList();

			// Each type starts unreferenced, and a match in any pass marks it used. The loops keep
			// running after a match, which does not change the outcome.
			foreach (Datatype_t datatype in datatypeCollection.Items)
			{
				bool used = false;

				// A variable counts as a use when its reference id or inline type id equals the
				// type's id. If its inline type is a record or array, the items and element are
				// searched one level deep.
				foreach (Variable_t v in variableCollection.Variables)
				{
					if (v.DatatypeRef != null && v.DatatypeRef.DatatypeId.Equals(datatype.Id))
					{
						used = true;
					}
					else if (v.Datatype != null && v.Datatype.Id != null && v.Datatype.Id.Equals(datatype.Id))
					{
						used = true;
					}
					else if (v.Datatype is Record_t)
					{
						// A record matches on any item whose DatatypeRef id or inline
						// SimpleDatatype id equals the type id.
						Record_t record = (Record_t)v.Datatype;

						if (Utility.FindItem(record.RecordItems, x => x.DatatypeRef != null && x.DatatypeRef.DatatypeId != null && x.DatatypeRef.DatatypeId.Equals(datatype.Id), out RecordItem_t o))
						{
							used = true;
						}
						else if (Utility.FindItem(record.RecordItems, x => x.SimpleDatatype != null && x.SimpleDatatype.Id != null && x.SimpleDatatype.Id.Equals(datatype.Id), out RecordItem_t p))
						{
							used = true;
						}
					}
					else if (v.Datatype is Array_t)
					{
						Array_t array = (Array_t)v.Datatype;

						if (array.DatatypeRef != null && array.DatatypeRef.DatatypeId != null && array.DatatypeRef.DatatypeId.Equals(datatype.Id))
						{
							used = true;
						}
						else if (array.BaseType != null && array.BaseType.Id != null && array.BaseType.Id.Equals(datatype.Id))
						{
							used = true;
						}
					}
				}

				// Process data is only searched when no variable uses the type. The in and out
				// sides are tested with the same rules as variables.
				if (!used)
				{
					foreach (var pds in processDataCollection.Items)
					{
						if (pds.ProcessDataIn != null)
						{
							if (pds.ProcessDataIn.DatatypeRef != null && pds.ProcessDataIn.DatatypeRef.DatatypeId.Equals(datatype.Id))
							{
								used = true;
							}
							else if (pds.ProcessDataIn.Datatype != null && pds.ProcessDataIn.Datatype.Id != null && pds.ProcessDataIn.Datatype.Id.Equals(datatype.Id))
							{
								used = true;
							}
							else if (pds.ProcessDataIn.Datatype is Record_t)
							{
								Record_t record = (Record_t)pds.ProcessDataIn.Datatype;

								if (Utility.FindItem(record.RecordItems, x => x.DatatypeRef != null && x.DatatypeRef.DatatypeId != null && x.DatatypeRef.DatatypeId.Equals(datatype.Id), out RecordItem_t o))
								{
									used = true;
								}
								else if (Utility.FindItem(record.RecordItems, x => x.SimpleDatatype != null && x.SimpleDatatype.Id != null && x.SimpleDatatype.Id.Equals(datatype.Id), out RecordItem_t p))
								{
									used = true;
								}
							}
							else if (pds.ProcessDataIn.Datatype is Array_t)
							{
								Array_t array = (Array_t)pds.ProcessDataIn.Datatype;

								if (array.DatatypeRef != null && array.DatatypeRef.DatatypeId != null && array.DatatypeRef.DatatypeId.Equals(datatype.Id))
								{
									used = true;
								}
								else if (array.BaseType != null && array.BaseType.Id != null && array.BaseType.Id.Equals(datatype.Id))
								{
									used = true;
								}
							}
						}

						// The out side is tested even after the in side matched. This only sets
						// the same flag again.
						if (pds.ProcessDataOut != null)
						{
							if (pds.ProcessDataOut.DatatypeRef != null && pds.ProcessDataOut.DatatypeRef.DatatypeId.Equals(datatype.Id))
							{
								used = true;
							}
							else if (pds.ProcessDataOut.Datatype != null && pds.ProcessDataOut.Datatype.Id != null && pds.ProcessDataOut.Datatype.Id.Equals(datatype.Id))
							{
								used = true;
							}
							else if (pds.ProcessDataOut.Datatype is Record_t)
							{
								Record_t record = (Record_t)pds.ProcessDataOut.Datatype;

								if (Utility.FindItem(record.RecordItems, x => x.DatatypeRef != null && x.DatatypeRef.DatatypeId != null && x.DatatypeRef.DatatypeId.Equals(datatype.Id), out RecordItem_t o))
								{
									used = true;
								}
								else if (Utility.FindItem(record.RecordItems, x => x.SimpleDatatype != null && x.SimpleDatatype.Id != null && x.SimpleDatatype.Id.Equals(datatype.Id), out RecordItem_t p))
								{
									used = true;
								}
							}
							else if (pds.ProcessDataOut.Datatype is Array_t)
							{
								Array_t array = (Array_t)pds.ProcessDataOut.Datatype;

								if (array.DatatypeRef != null && array.DatatypeRef.DatatypeId != null && array.DatatypeRef.DatatypeId.Equals(datatype.Id))
								{
									used = true;
								}
								else if (array.BaseType != null && array.BaseType.Id != null && array.BaseType.Id.Equals(datatype.Id))
								{
									used = true;
								}
							}
						}
					}
				}

				// This last pass only counts DatatypeRef ids inside collection records and arrays,
				// not inline types. Each type is compared with every item, including itself.
				if (!used)
				{
					foreach (Datatype_t d in datatypeCollection.Items)
					{
						if (d is Record_t)
						{
							Record_t record = (Record_t)d;

							if (Utility.FindItem(record.RecordItems, x => x.DatatypeRef != null && x.DatatypeRef.DatatypeId != null && x.DatatypeRef.DatatypeId.Equals(datatype.Id), out RecordItem_t o))
							{
								used = true;
							}
						}
						else if (d is Array_t)
						{
							Array_t array = (Array_t)d;

							if (array.DatatypeRef != null && array.DatatypeRef.DatatypeId != null && array.DatatypeRef.DatatypeId.Equals(datatype.Id))
							{
								used = true;
							}
						}
					}
				}

				// A type with no match in any pass is reported under the base module, not under
				// its own path.
				if (!used)
				{
					result.Add(new Issue_t() { Id = IssueId.DT_003, Module = BaseModuleName, Message = $"The data type with id: {datatype.Id} is not referenced (used)." });
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the other items in the collection that have the same concrete simple kind as the
		/// given type and for which EquivalentTo returns true. For records, arrays or null, every
		/// type test fails and the result is empty.
		/// </summary>
		public static List<Datatype_t> FindEquivalentDatatypes(Datatype_t datatype, DatatypeCollection_t datatypeCollection)
		{
			List<Datatype_t> result = new List<Datatype_t>();

			if (datatype is Boolean_t)
			{
				Boolean_t dt = datatype as Boolean_t;
				foreach (Datatype_t o in datatypeCollection.Items)
				{
					// Comparison by reference excludes the given instance itself, so a type is
					// never reported as equivalent to itself.
					if (datatype != o)
					{
						Boolean_t boolean = o as Boolean_t;
						if (boolean != null && dt.EquivalentTo(boolean))
						{
							result.Add(boolean);
						}
					}
				}
			}
			else if (datatype is UInteger_t)
			{
				UInteger_t dt = datatype as UInteger_t;
				foreach (Datatype_t o in datatypeCollection.Items)
				{
					if (datatype != o)
					{
						UInteger_t uInteger = o as UInteger_t;
						if (uInteger != null && dt.EquivalentTo(uInteger))
						{
							result.Add(uInteger);
						}
					}
				}
			}
			else if (datatype is Integer_t)
			{
				Integer_t dt = datatype as Integer_t;
				foreach (Datatype_t o in datatypeCollection.Items)
				{
					if (datatype != o)
					{
						Integer_t integer = o as Integer_t;
						if (integer != null && dt.EquivalentTo(integer))
						{
							result.Add(integer);
						}
					}
				}
			}
			else if (datatype is Float32_t)
			{
				Float32_t dt = datatype as Float32_t;
				foreach (Datatype_t o in datatypeCollection.Items)
				{
					if (datatype != o)
					{
						Float32_t float32 = o as Float32_t;
						if (float32 != null && dt.EquivalentTo(float32))
						{
							result.Add(float32);
						}
					}
				}
			}
			else if (datatype is String_t)
			{
				String_t dt = datatype as String_t;
				foreach (Datatype_t o in datatypeCollection.Items)
				{
					if (datatype != o)
					{
						String_t stringType = o as String_t;
						if (stringType != null && dt.EquivalentTo(stringType))
						{
							result.Add(stringType);
						}
					}
				}
			}
			else if (datatype is OctetString_t)
			{
				OctetString_t dt = datatype as OctetString_t;
				foreach (Datatype_t o in datatypeCollection.Items)
				{
					if (datatype != o)
					{
						OctetString_t octetString = o as OctetString_t;
						if (octetString != null && dt.EquivalentTo(octetString))
						{
							result.Add(octetString);
						}
					}
				}
			}

			// The order of the result follows the collection order.
			return result;
		}

		/// <summary>
		/// Reports each group of equivalent top-level types once with DT_004. For records without
		/// an equivalent, it also reports inline item types that match a collection type with
		/// DT_005.
		/// </summary>
		public static List<Issue_t> CheckEquivalentDatatypes(DatatypeCollection_t datatypeCollection)
		{
			List<Issue_t> result = new List<Issue_t>();

			List<Datatype_t> datatypesFound = new List<Datatype_t>();

			foreach (Datatype_t o in datatypeCollection.Items)
			{
				// datatypesFound suppresses mirrored reports. If A and B are equivalent, A is
				// reported with B, B is added to the list, and B is skipped when the loop reaches
				// it.
				if (!datatypesFound.Contains(o))
				{
					var equivalentDatatypes = FindEquivalentDatatypes(o, datatypeCollection);
					if (equivalentDatatypes.Count > 0)
					{
						// The partners are marked as found, but the current type o is not. Only
						// later types in the group are suppressed.
						datatypesFound.AddRange(equivalentDatatypes);
						string ids = string.Join(", ", equivalentDatatypes.Select(x => x.Id));
						result.Add(new Issue_t() { Id = IssueId.DT_004, Module = BaseModuleName, Message = $"The data type: {o.Id} has equivalent data type(s): {ids}. Reusing the data type can shorten the final xml file." });
					}
					else
					{
						// Records always reach this branch, because the equivalence search returns
						// an empty list for them.
						if (o is Record_t)
						{
							Record_t record = o as Record_t;
							foreach (RecordItem_t subitem in record.RecordItems)
							{
								// Only inline item types are compared. Items that already use a
								// DatatypeRef are skipped, and a null inline type yields no
								// matches.
								if (subitem.DatatypeRef == null)
								{
									// Collection types matched by a record item are also marked as
									// found, so a later identical top-level type of theirs is not
									// reported with DT_004.
									equivalentDatatypes = FindEquivalentDatatypes(subitem.SimpleDatatype, datatypeCollection);
									if (equivalentDatatypes.Count > 0)
									{
										datatypesFound.AddRange(equivalentDatatypes);
										string ids = string.Join(", ", equivalentDatatypes.Select(x => x.Id));
										result.Add(new Issue_t() { Id = IssueId.DT_005, Module = Utility.Combine(BaseModuleName, o.Id, $"Subindex: {subitem.Subindex.ToString()}"), Message = $"The record item's data type could reference one of the equivalent data type(s): {ids}." });
									}
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Runs the full validation of the collection and returns every issue in a fixed order:
		/// unreferenced types, equivalent types, the total count, duplicate ids, then each type's
		/// id and its kind-specific checks.
		/// </summary>
		public static List<Issue_t> Validate(DatatypeCollection_t datatypeCollection, VariableCollection_t variableCollection, IOLinkProcessDataCollection_t processDataCollection)
		{
			List<Issue_t> result = new List<Issue_t>();

            string baseModuleName = BaseModuleName;

            // Unreferenced-type issues come first, and they are filed under the base module.
            result.AddRange(CheckNotReferencedDatatypes(datatypeCollection, variableCollection, processDataCollection));
			result.AddRange(CheckEquivalentDatatypes(datatypeCollection));

            // The total number of types is compared with MaximumDatatypeAllowed. A count equal to
            // the maximum passes.
            MaximumValueProperty_t maxDatatypeAllowed = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumDatatypeAllowed));
            if (datatypeCollection.Items.Count > maxDatatypeAllowed.MaximumValue)
            {
                result.Add(new Issue_t() { Id = IssueId.DT_006, Module = BaseModuleName, Message = $"The number of data types defined in the data type collection exceeds the allowed maximum ({maxDatatypeAllowed.MaximumValue.ToString()})." });
            }

			// Each id shared by two or more types yields one DT_008 issue.
			foreach (var id in datatypeCollection.Items.GroupBy(o => o.Id).Where(x => x.Count() > 1).Select(x => x.Key))
			{
                result.Add(new Issue_t() { Id = IssueId.DT_008, Module = BaseModuleName, Message = $"There are multiple data types with the same id: ({id})." });
            }


            // Each type's issues are filed under the base module combined with its id. Types that
            // share an id therefore share a path.
            foreach (Datatype_t o in datatypeCollection.Items)
			{
				string datatypeModuleName = Utility.Combine(baseModuleName, o.Id);
				// The id is checked before the kind dispatch. A type of a kind not listed below
				// gets only the id check.
				result.AddRange(DatatypeChecker.ValidateDatatypeId(o.Id, datatypeModuleName));

				if (o is Boolean_t)
				{
					result.AddRange(DatatypeChecker.ValidateBooleanType((Boolean_t)o, datatypeModuleName));
				}
				else if (o is UInteger_t)
				{
					result.AddRange(DatatypeChecker.ValidateUIntegerType((UInteger_t)o, datatypeModuleName));
				}
				else if (o is Integer_t)
				{
					result.AddRange(DatatypeChecker.ValidateIntegerType((Integer_t)o, datatypeModuleName));
				}
				else if (o is Float32_t)
				{
					result.AddRange(DatatypeChecker.ValidateFloatType((Float32_t)o, datatypeModuleName));
				}
				else if (o is String_t)
				{
					result.AddRange(DatatypeChecker.ValidateStringType((String_t)o, datatypeModuleName));
				}
				else if (o is OctetString_t)
				{
					result.AddRange(DatatypeChecker.ValidateOctetStringType((OctetString_t)o, datatypeModuleName));
				}
				else if (o is Array_t)
				{
					result.AddRange(DatatypeChecker.ValidateArrayType((Array_t)o, datatypeCollection, datatypeModuleName));
				}
				else if (o is Record_t)
				{
					result.AddRange(DatatypeChecker.ValidateRecordType((Record_t)o, datatypeCollection, datatypeModuleName));
				}
			}

			return result;
		}
	}
}
