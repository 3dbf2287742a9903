namespace SolvoTra.IOLink.IODD.Datatypes
{
	using System;
	using System.Xml;
	using SolvoTra.IOLink.Resources;
	using SolvoTra.IOLink.IODD.Interfaces;
	using SolvoTra.IOLink.IODD.Helper;


	/// <summary>
	/// Base for types whose value is made of items or records addressed by subindex. Subindex
	/// access is on by default.
	/// </summary>
	[Serializable]
	public abstract class ComplexDatatype_t : Datatype_t
	{
		#region Definition

		/// <summary>
		/// Indicates if this <see cref="ComplexDatatype_t"/> supports subindex access.
		/// <para>By default complex data types support subindex access. This means 
		/// each item or record can be accessed seperatly.</para>
		/// <para>If subindex access is not supported then all items or records are concatenated into 
		/// a complete bit string and transmitted as in blocked access.
		/// simple value.</para>
		/// </summary>
		private bool _subindexAccessSupported;

		public const string AttributeSubindexAccessSupported = "subindexAccessSupported";

		#endregion

		#region Methods

		/// <summary>
		/// Sets the <paramref name="subIndex"/>th value to the <paramref name="svalue"/>.
		/// </summary>
		/// <param name="subIndex">The index of the value to set.</param>
		/// <param name="svalue">The string representation of the new value.</param>
		/// <param name="errorMessage">OnError, _errorMessage will be filled with an explanation about why the set failed.</param>
		public abstract void SetValue(UInt16 subIndex, string svalue, out string errorMessage);

		/// <summary>
		/// Sets the <paramref name="subIndex"/>th value to the <paramref name="value"/>.
		/// </summary>
		/// <param name="subIndex">The index of the value to set.</param>
		/// <param name="value">The byte representation of the new value.</param>
		public abstract void SetValue(UInt16 subIndex, byte[] value);

		/// <summary>
		/// Gets the <paramref name="subIndex"/>th value as a string.
		/// </summary>
		/// <param name="subIndex">The index of the requested value.</param>
		/// <returns></returns>
		public abstract string GetValue(UInt16 subIndex);

		#region Getter / Setter

		/// <summary>
		/// Get<para></para> or<para></para> set whether this <see cref="ComplexDatatype_t"/> supports subindex access.
		/// <para>By default complex data types support subindex access. This means 
		/// each item or record can be accessed seperatly.</para>
		/// <para>If subindex access is not supported then all items or records are concatenated into 
		/// a complete bit string and transmitted as in blocked access.
		/// simple value.</para>
		/// </summary>
		public bool SubindexAccessSupported
		{
			get
			{
				return this._subindexAccessSupported;
			}
			set
			{
				this._subindexAccessSupported = value;
			}
		}

		#endregion


		/// <summary>
		/// Inserts the <see cref="rawData"/> into the <see cref="tempData"/> by considering <see cref="bitlength"/> and <see cref="bitoffset"/>.
		/// </summary>
		/// <param name="rawData">The raw value belonging to this complex data type.</param>
		/// <param name="tempData">The raw value, which contains all sub values of this complex data type.</param>
		/// <param name="bitlength">The bit length of the <see cref="rawData"/>.</param>
		/// <param name="bitoffset">The bit offset of the <see cref="rawData"/> in the <see cref="tempData"/>.</param>
		protected void InsertItemDataToComplex(byte [] rawData, byte [] tempData, UInt16 bitlength, UInt16 bitoffset)
		{
			// Both arrays are changed in place, and the merged value ends up in rawData, with
			// tempData supplying the item bits. The two rotation loops run rawData.Length * 8
			// times in all, e.g. 5 then 27 for a 4-byte rawData with bitoffset 5.
			for (int i = 0; i < bitoffset; i++)
			{
				Utility.RotateRight(rawData);
			}

			// lb counts the item's whole bytes and rb its remaining bits; zeroHotMask keeps the
			// low rb bits. Example: bitlength 12 gives lb 1, rb 4, mask 0x0F; bitlength 8 gives lb
			// 1, rb 0, mask 0x00.
			byte lb = (byte)((bitlength) / 8);
			byte rb = (byte)((bitlength) % 8);
			byte zeroHotMask = (byte)~((byte)(0xff << rb));
			// The last array element holds the lowest bits. In the partial top byte, tempData
			// keeps only item bits and rawData only the bits above the item. The guards skip this
			// step when an array is too short.
			if (lb < tempData.Length) 
				tempData[tempData.Length - 1 - lb] &= zeroHotMask;
			if (rawData.Length - 1 - lb >= 0) 
				rawData[rawData.Length - 1 - lb] &= (byte)~zeroHotMask;
			// Clears the lb whole bytes at the end of rawData so the OR below leaves no old bits
			// in the item.
			while (lb > 0)
			{
				lb--;
				rawData[rawData.Length - 1 - lb] = 0;
			}

			// (bitlength + 7) / 8 bytes are ORed in, e.g. 2 for bitlength 12. Both arrays must
			// hold at least that many bytes, or indexing fails.
			for (int i = 0; i < (bitlength + 7) / 8; i++)
			{
				rawData[rawData.Length - 1 - i] |= tempData[tempData.Length - 1 - i];
			}

			for (int i = 0; i < rawData.Length * 8 - bitoffset; i++) 
			{
				Utility.RotateRight(rawData);
			}
		}

		#endregion

		#region Constructors

		protected ComplexDatatype_t()
		{
			// Subindex access is on by default for every complex type, and only the setter turns
			// it off.
			this._subindexAccessSupported = true;
		}

		protected ComplexDatatype_t(XmlNode node)
			: base(node)
		{
			this._subindexAccessSupported = true;	
		}

		#endregion
	}


}
