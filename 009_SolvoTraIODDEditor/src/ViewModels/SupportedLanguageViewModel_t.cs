/*
 * Bindable holder for a language code and two inclusion flags.
 */
using System;

namespace SolvoTra.IODD_Editor.ViewModels
{
	[Serializable]
	public class SupportedLanguageViewModel_t : ViewModelBase_t
	{
		public string Lang { get; set; }
		public bool Include { get; set; }
		public bool ExternalFileContent { get; set; }
	}
}
