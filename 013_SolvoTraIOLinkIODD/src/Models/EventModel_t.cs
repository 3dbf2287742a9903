using System;
using System.Linq;

namespace SolvoTra.IOLink.IODD.Models
{
	/// <summary>
	/// A model that describes an event.
	/// </summary>
	[Serializable()]
	public sealed class EventModel_t
	{
		#region Members

		/// <summary>
		/// These fields are assigned only in the constructor, so an event model never changes once
		/// it is built.
		/// </summary>
		private String _time;
		private String _code;
		private String _mode;
		private String _type;
		private String _source;
		private String _instance;
		private String _name;

		#endregion

		#region Getter / Setter

		/// <summary>
		/// Gets the event name, combined according to <see cref="IODD.Events.EventDescription_t.CreateEventMessage"/> from the IODD specification.
		/// </summary>
		public String Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		public String Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Gets the source.
		/// </summary>
		public String Source
		{
			get
			{
				return _source;
			}
		}

		/// <summary>
		/// Gets the type.
		/// </summary>
		public String Type
		{
			get
			{
				return _type;
			}
		}

		/// <summary>
		/// Gets the mode.
		/// </summary>
		public String Mode
		{
			get
			{
				return _mode;
			}
		}

		/// <summary>
		/// Gets the code.
		/// </summary>
		public String Code
		{
			get
			{
				return _code;
			}
		}

		/// <summary>
		/// Gets the time.
		/// </summary>
		public String Time
		{
			get
			{
				return _time;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Null arguments become empty strings, so no property ever returns null. All arguments are
		/// strings passed by position: time, code, mode, type, source, instance, name.
		/// </summary>
		public EventModel_t(String time, String code, String mode, String type, String source, String instance, String name)
		{
			_code = code ?? String.Empty;
			_instance = instance ?? String.Empty;
			_mode = mode ?? String.Empty;
			_name = name ?? String.Empty;
			_source = source ?? String.Empty;
			_time = time ?? String.Empty;
			_type = type ?? String.Empty;
		}

		#endregion
	}
}
