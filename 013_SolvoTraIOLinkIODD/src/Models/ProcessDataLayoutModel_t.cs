using System;

namespace SolvoTra.IOLink.IODD.Models
{
	/// <summary>
	/// Describes the process data layout model for trans-lingual process data layout interpretation.
	/// </summary>
	[Serializable()]
	public class ProcessDataLayoutModel_t
	{
		/// <summary>
		/// Gets the id.
		/// </summary>
		public String Id
		{
			get
			{
				// ProcessData is never null because the constructor rejects null.
				return ProcessData.Id;
			}
		}

		#region Testing Code

		/// <summary>
		/// The underlying process data object.
		/// </summary>
		public readonly Types.ProcessData_t ProcessData;

		/// <summary>
		/// Process data in representation
		/// </summary>
		public ProcessDataModel_t ProcessDataInModel
		{
			get;
			// Only this class or a derived class can replace the in/out models.
			protected set;
		}

		/// <summary>
		/// Process data out representation.
		/// </summary>
		public ProcessDataModel_t ProcessDataOutModel
		{
			get;
			protected set;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Only processData is checked; either direction's model may be null.
		/// </summary>
		public ProcessDataLayoutModel_t(Types.ProcessData_t processData, ProcessDataModel_t processDataInModel, ProcessDataModel_t processDataOutModel)
		{
			if (processData == null)
				throw new ArgumentNullException("processData");
			
			ProcessData = processData;
			ProcessDataInModel = processDataInModel;
			ProcessDataOutModel = processDataOutModel;
		}

		#endregion
	}
}
