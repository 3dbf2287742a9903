/*
 * Edits a device's events in two grids: a fixed list of standard events, each switched in or out
 * by its IsIncluded flag, and a free list of vendor-specific events that can be added, edited,
 * cloned, imported and removed. SetEventCollection and Reset rebuild the standard list from
 * StandardDefinitionsParser_t and refill the vendor list. The EventCollection getter does the
 * reverse, merging the included standard events ahead of the vendor events into a new
 * EventCollection_t. The getters and loading methods share one lock, and after each user change
 * the view raises TypeChanged, CollectionChanged and TextRefCollectionUpdateNeeded so the
 * surrounding editor can re-check and re-collect text references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Views
{
	public partial class EventsView : UserControl, ICheckable, IEditor<Event_t>
	{
		/// <summary>
		/// Vendor-specific events shown in ListViewSupportedEvents; every entry here is written to
		/// the output, with no flag filtering.
		/// </summary>
		private readonly ObservableCollection<EventViewModel_t> _eventCollection = new ObservableCollection<EventViewModel_t>();
		/// <summary>
		/// Standard events rebuilt from the parser's definitions; only entries with IsIncluded set
		/// reach the output collection.
		/// </summary>
		private readonly ObservableCollection<EventViewModel_t> _standardEventCollection = new ObservableCollection<EventViewModel_t>();

		private readonly object _lockObject = new object();
		private readonly List<ushort> _commonProfileStandardEvents = new List<ushort> { 16912, 16928, 20480, 20496 };

		public event EventHandler<CheckerEventArgs>? TypeChanged;
		public event EventHandler<IEnumerable<Event_t?>>? CollectionChanged;
		public event EventHandler<EventArgs>? TextRefCollectionUpdateNeeded;

		/// <summary>
		/// Gathers the name and description text references of vendor events only, skipping null
		/// ones; standard events contribute nothing. It returns Clone() results rather than the
		/// models' own references.
		/// </summary>
		public List<TextRef_t> TextRefs
		{
			get
			{
				lock (_lockObject)
				{
					var textRefs = new List<TextRef_t>();

					foreach (var eventVM in _eventCollection)
					{
						if (eventVM.EventModel.Name != null)
						{
							textRefs.Add(eventVM.EventModel.Name.Clone());
						}

						if (eventVM.EventModel.Description != null)
						{
							textRefs.Add(eventVM.EventModel.Description.Clone());
						}
					}

					return textRefs;
				}
			}
		}

		/// <summary>
		/// Returns the vendor events' own model objects, not copies, so changing an entry changes
		/// the edited event.
		/// </summary>
		public List<Event_t?> VendorSpecificEvents
		{
			get
			{
				lock (_lockObject)
				{
					var supportedEvents = new List<Event_t?>();

					foreach (var eventViewModel in _eventCollection)
					{
						supportedEvents.Add(eventViewModel.EventModel);
					}

					return supportedEvents;
				}
			}
		}

		/// <summary>
		/// Holds the result of the last EventCollection read; it stays null until that getter has
		/// run once.
		/// </summary>
		private EventCollection_t? _eventCollectionWithoutRegeneration;

		public EventCollection_t? EventCollectionWithoutRegeneration => _eventCollectionWithoutRegeneration;

		/// <summary>
		/// Builds a new collection on every read: first the included standard events in list order,
		/// then all vendor events. As a side effect it replaces the cached copy behind
		/// EventCollectionWithoutRegeneration.
		/// </summary>
		public EventCollection_t EventCollection
		{
			get
			{
				lock (_lockObject)
				{
					var eventCollection = new EventCollection_t();

					foreach (var stdEvent in _standardEventCollection)
					{
						if (stdEvent.IsIncluded)
						{
							eventCollection.Events.Add(stdEvent.EventModel);
						}
					}

					foreach (var vendorEvent in _eventCollection)
					{
						eventCollection.Events.Add(vendorEvent.EventModel);
					}

					_eventCollectionWithoutRegeneration = eventCollection;

					return eventCollection;
				}
			}
		}

		/// <summary>
		/// Binds each grid to its collection, ties each search box to its grid, and installs the
		/// search filters.
		/// </summary>
		public EventsView()
		{
			InitializeComponent();

			ListViewSupportedEvents.ItemsSource = _eventCollection;
			ListViewStandardEvents.ItemsSource = _standardEventCollection;

			SearchTextBoxEvents.SetDataGrid(ListViewSupportedEvents);
			SearchTextBoxStandardEvents.SetDataGrid(ListViewStandardEvents);

			SetDefaultFilter();
		}

		/// <summary>
		/// Appends two fixed error events to the vendor list; nothing checks for existing codes, so
		/// a second call adds them again.
		/// </summary>
		public void SetupWirelessDevice()
		{
			lock (_lockObject)
			{
				_eventCollection.Add(new EventViewModel_t(new Event_t(0xFFB1, EventType.Error, new TextRef_t("HMI button pressed"))));
				_eventCollection.Add(new EventViewModel_t(new Event_t(0xFFB9, EventType.Error, new TextRef_t("IOLW_Retry_Error"))));
			}
		}



		/// <summary>
		/// Renames a text id in the names and descriptions of vendor events, matching the exact id;
		/// standard events are not searched.
		/// </summary>
		public void OnTextIdChanged(string textId, string newValue)
		{
			var updateBinding = false;

			foreach (var eventVM in _eventCollection)
			{
				if (eventVM.EventModel.Name != null && eventVM.EventModel.Name.TextId.Equals(textId))
				{
					eventVM.EventModel.Name.TextId = newValue;
				}

				if (eventVM.EventModel.Description != null && eventVM.EventModel.Description.TextId.Equals(textId))
				{
					eventVM.EventModel.Description.TextId = newValue;
				}
			}

			if (updateBinding)
			{
				UpdateBinding();
			}
		}

		/// <summary>
		/// Changes the shown text of every vendor name or description using the given id, and
		/// refreshes the grids only if at least one matched.
		/// </summary>
		public void OnTextChanged(string textId, string newValue)
		{
			var updateBinding = false;

			foreach (var eventVM in _eventCollection)
			{
				if (eventVM.EventModel.Name != null && eventVM.EventModel.Name.TextId.Equals(textId))
				{
					eventVM.EventModel.Name.Value = newValue;
					updateBinding = true;
				}

				if (eventVM.EventModel.Description != null && eventVM.EventModel.Description.TextId.Equals(textId))
				{
					eventVM.EventModel.Description.Value = newValue;
					updateBinding = true;
				}
			}

			if (updateBinding)
			{
				UpdateBinding();
			}
		}

		/// <summary>
		/// Clears both searches, then detaches and reattaches the item sources so the grids rebuild
		/// their rows and show values changed inside the models.
		/// </summary>
		public void UpdateBinding()
		{
			SearchTextBoxEvents.ClearSearch();
			SearchTextBoxStandardEvents.ClearSearch();

			ListViewSupportedEvents.ItemsSource = null;
			ListViewStandardEvents.ItemsSource = null;

			ListViewSupportedEvents.ItemsSource = _eventCollection;
			ListViewStandardEvents.ItemsSource = _standardEventCollection;
		}

		/// <summary>
		/// Loads a stored collection: each event whose Code matches a standard event only sets that
		/// row's IsIncluded, and any other event becomes a vendor row. For example, one standard
		/// code plus one unknown code gives one included standard row and one vendor row. A
		/// repeated standard code just sets the flag again, while a repeated vendor code gives two
		/// rows.
		/// </summary>
		public void SetEventCollection(EventCollection_t? eventCollection)
		{
			lock (_lockObject)
			{
				InitializeStandardEvents();

				_eventCollection.Clear();
				// The standard rows were just recreated; clearing every flag here makes each one
				// start excluded before the loop includes the matches.
				DeselectAllEvent();

				SearchTextBoxEvents.ClearSearch();
				SearchTextBoxStandardEvents.ClearSearch();

				foreach (var eventModel in eventCollection.Events)
				{
					if (_standardEventCollection.FindItem(x => x.Code == eventModel.Code, out var stdEvent))
					{
						stdEvent.IsIncluded = true;
					}
					else
					{
						_eventCollection.Add(new EventViewModel_t(eventModel));
					}
				}

				// Reassigns the source so the supported-events grid shows the refilled list.
				ListViewSupportedEvents.ItemsSource = _eventCollection;
			}
		}

		/// <summary>
		/// Same reset as SetEventCollection without loading anything; the standard rows keep
		/// whatever IsIncluded the new view models start with.
		/// </summary>
		public void Reset()
		{
			lock (_lockObject)
			{
				InitializeStandardEvents();

				_eventCollection.Clear();

				SearchTextBoxEvents.ClearSearch();
				SearchTextBoxStandardEvents.ClearSearch();
			}
		}

		/// <summary>
		/// Imported events whose code is standard only switch that row on. All others are added as
		/// the same view model objects, with no check against vendor events already present.
		/// </summary>
		public void ImportEvents(List<EventViewModel_t> eventsToImport)
		{
			lock (_lockObject)
			{
				foreach (var eventModel in eventsToImport)
				{
					if (_standardEventCollection.FindItem(e => e.Code.Equals(eventModel.Code), out var stdEvent))
					{
						if (!stdEvent.IsIncluded)
						{
							stdEvent.IsIncluded = true;
						}

						continue;
					}

					_eventCollection.Add(eventModel);
				}
			}
		}

		public void AddProfileSupport(Enums.Profile profile)
		{
			lock (_lockObject)
			{
			}
		}

		/// <summary>
		/// Both grids use the same rule: a row matches when the search text appears, ignoring case,
		/// anywhere in its code text, name or description.
		/// </summary>
		private void SetDefaultFilter()
		{
			SearchTextBoxEvents.ModelFilter = (x, s) =>
			{
				var eventVM = x as EventViewModel_t;

				return eventVM != null && (eventVM.EventCode.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
					eventVM.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
					eventVM.Description.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0);
			};

			SearchTextBoxStandardEvents.ModelFilter = (x, s) =>
			{
				var eventVM = x as EventViewModel_t;

				return eventVM != null && (eventVM.EventCode.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
					eventVM.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
					eventVM.Description.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0);
			};
		}

		/// <summary>
		/// Replaces the standard list with new view models, one per parser entry, so earlier
		/// IsIncluded flags are lost and callers must reapply them.
		/// </summary>
		private void InitializeStandardEvents()
		{
			_standardEventCollection.Clear();

			foreach (var stdEvent in StandardDefinitionsParser_t.StandardEvents)
			{
				_standardEventCollection.Add(new EventViewModel_t(stdEvent.Value));
			}
		}

		private void DeselectAllEvent()
		{
			foreach (var stdEvent in _standardEventCollection)
			{
				stdEvent.IsIncluded = false;
			}
		}

		private void SelectAllEvent()
		{
			foreach (var stdEvent in _standardEventCollection)
			{
				stdEvent.IsIncluded = true;
			}
		}

		/// <summary>
		/// Checking "select all" includes every standard event; the matching Unchecked handler
		/// excludes them all. Vendor events are unaffected.
		/// </summary>
		private void CheckBoxSelectAll_Checked(object sender, RoutedEventArgs e)
		{
			SelectAllEvent();
		}

		private void CheckBoxUnselectAll_Unchecked(object sender, RoutedEventArgs e)
		{
			DeselectAllEvent();
		}

		/// <summary>
		/// Copies the selection to a list first, because removing rows changes SelectedItems while
		/// it is being enumerated.
		/// </summary>
		private void ButtonRemoveEvent_Click(object sender, RoutedEventArgs e)
		{
			var listedEvents = ListViewSupportedEvents.SelectedItems.Cast<EventViewModel_t>().ToList();

			if (listedEvents.Any())
			{
				foreach (var eventToRemove in listedEvents)
				{
					_eventCollection.RemoveEx(eventToRemove);
				}

				// Refreshes the default view before notifying, so listeners and the grid see the
				// shortened list.
				CollectionViewSource.GetDefaultView(_eventCollection).Refresh();

				TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
				CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _eventCollection.Select(o => o.EventModel));
				TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
			}
		}

		/// <summary>
		/// Opens the event dialog with both collections so it can see the standard and vendor
		/// events; after a confirmed dialog the returned model is selected and listeners are told.
		/// </summary>
		private void ButtonNewEvent_Click(object sender, RoutedEventArgs e)
		{
			var newEventDialog = new EventDialog(_eventCollection, _standardEventCollection);

			if (newEventDialog.ShowDialog() == true)
			{
				if (newEventDialog.EventModel != null)
				{
					ListViewSupportedEvents.SelectedItem = newEventDialog.EventModel;
				}

				TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
				CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _eventCollection.Select(o => o.EventModel));
				TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
			}
		}

		/// <summary>
		/// Only acts when the selected row is an event view model; a cancelled dialog raises no
		/// events.
		/// </summary>
		private void ButtonEditEvent_Click(object sender, RoutedEventArgs e)
		{
			object? selectedItem = ListViewSupportedEvents.SelectedItem;

			if (selectedItem != null && selectedItem is EventViewModel_t eventViewModel)
			{
				var editEventDialog = new EventDialog(_eventCollection, _standardEventCollection, eventViewModel);

				if (editEventDialog.ShowDialog() == true)
				{
					if (editEventDialog.EventModel != null)
					{
						ListViewSupportedEvents.SelectedItem = editEventDialog.EventModel;
					}

					TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
					CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _eventCollection.Select(o => o.EventModel));
					TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
				}
			}
		}

		/// <summary>
		/// Including or excluding standard events only flips flags and raises no change events.
		/// </summary>
		private void ButtonIncludeEvent_Click(object sender, RoutedEventArgs e)
		{
			var selectedEvents = ListViewStandardEvents.SelectedItems.Cast<EventViewModel_t>().ToList();
			foreach (var eventViewModel in selectedEvents)
			{
				eventViewModel.IsIncluded = true;
			}
		}

		private void ButtonExcludeEvent_Click(object sender, RoutedEventArgs e)
		{
			var selectedEvents = ListViewStandardEvents.SelectedItems.Cast<EventViewModel_t>().ToList();
			foreach (var eventViewModel in selectedEvents)
			{
				eventViewModel.IsIncluded = false;
			}
		}

		private void ButtonCloneEvent_Click(object sender, RoutedEventArgs e)
		{
			object? selectedItem = ListViewSupportedEvents.SelectedItem;

			if (selectedItem != null)
			{
				if (selectedItem is EventViewModel_t eventViewModel)
				{
					// Uses Utility.Clone on the model and wraps the result in a new row, which is
					// then selected.
					var newEvent = new EventViewModel_t(SolvoTra.IOLink.IODD.Helper.Utility.Clone(eventViewModel.EventModel));
					_eventCollection.Add(newEvent);
					ListViewSupportedEvents.SelectedItem = newEvent;

					TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
					CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _eventCollection.Select(o => o.EventModel));
					TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
				}
			}
		}

		/// <summary>
		/// Runs only for committed edits in bound columns, and identifies the column by its binding
		/// path.
		/// </summary>
		private void ListViewSupportedEvents_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			var eventTypeChanged = false;
			var textRefUpdated = false;

			string propertyPath;
			int rowNumber;
			BindingExpression bindingExpression = null;

			if (e.EditAction == DataGridEditAction.Commit)
			{
				if (e.Column is DataGridBoundColumn columnToValidate)
				{
					propertyPath = (columnToValidate.Binding as Binding).Path.Path;
					rowNumber = e.Row.GetIndex();
					var eventViewModel = ListViewSupportedEvents.Items[rowNumber] as EventViewModel_t;

					if (propertyPath == "EventCodeGrid")
					{
						var eventCodeTextBox = e.EditingElement as TextBox;
						bindingExpression = eventCodeTextBox.GetBindingExpression(TextBox.TextProperty);

						ushort eventCode = 0;
						// Decimal is tried first, then hex with any "0x" removed. "255" parses as
						// decimal 255; "0xFF" fails decimal and then reads "FF" as 255; "10" reads
						// as decimal 10, not hex 16. Text that fails both leaves the change flag
						// false.
						if (ushort.TryParse(eventCodeTextBox.Text, out eventCode) || ushort.TryParse(eventCodeTextBox.Text.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out eventCode))
						{
							eventTypeChanged = eventCode != eventViewModel.Code;
						}
					}
					else if (propertyPath == "Name")
					{
						var nameTextBox = e.EditingElement as TextBox;
						bindingExpression = nameTextBox.GetBindingExpression(TextBox.TextProperty);

						eventTypeChanged = !nameTextBox.Text.Equals(eventViewModel.Name);

						if (eventTypeChanged)
						{
							// When the edited name's text id is also used elsewhere, the row gets
							// a fresh "T_" id so the edit does not change the other users of that
							// text. Empty text keeps the old id.
							if (!string.IsNullOrEmpty(nameTextBox.Text) && eventViewModel.EventModel.Name != null && TextRefCounter.HasMultiReference(eventViewModel.EventModel.Name.TextId))
							{
								eventViewModel.EventModel.Name.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
							}

							textRefUpdated = true;
						}
					}
					else if (propertyPath == "Description")
					{
						var descTextBox = e.EditingElement as TextBox;
						bindingExpression = descTextBox.GetBindingExpression(TextBox.TextProperty);

						eventTypeChanged = !descTextBox.Text.Equals(eventViewModel.Description);

						if (eventTypeChanged)
						{
							// Same shared-id handling as the name column, applied to the
							// description.
							if (!string.IsNullOrEmpty(descTextBox.Text) && eventViewModel.EventModel.Description != null && TextRefCounter.HasMultiReference(eventViewModel.EventModel.Description.TextId))
							{
								eventViewModel.EventModel.Description.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
							}

							textRefUpdated = true;
						}
					}
				}
			}

			// The editor's value is pushed to the model only after the comparisons above, which
			// therefore compared against the old value.
			bindingExpression?.UpdateSource();

			if (eventTypeChanged)
			{
				TypeChanged?.Invoke(new object(), CheckerEventArgs.EventsChangedEventArgs);
			}

			if (textRefUpdated)
			{
				TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Imports only when the window reports IsSaving; closing it otherwise changes nothing.
		/// </summary>
		private void ImportButton_Click(object sender, RoutedEventArgs e)
		{
			var importWindow = new ImportWindow("Events");

			importWindow.ShowDialog();
			if (importWindow.IsSaving)
			{
				ImportEvents(importWindow.EventsToImport);

				TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
				CollectionChanged?.Invoke(CheckerEventArgs.EmptyObject, _eventCollection.Select(o => o.EventModel));
				TextRefCollectionUpdateNeeded?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.EventsChangedEventArgs);
			}
		}

		/// <summary>
		/// Sorts both code columns by the numeric Code instead of the grid's default order; every
		/// other column keeps default sorting.
		/// </summary>
		private void ListViewStandardEvents_Sorting(object sender, DataGridSortingEventArgs e)
		{
			var column = e.Column;

			if (column == DataGridColumnStdEventCode || column == DataGridColumnEventCode)
			{
				e.Handled = true;

				// The direction toggles: a column that is unsorted or descending becomes
				// ascending, and an ascending one becomes descending.
				ListSortDirection direction = (column.SortDirection != ListSortDirection.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
				IComparer comparer = new CustomGridColumnSorter<EventViewModel_t>(direction, (EventViewModel_t a, EventViewModel_t b) => { return a.Code.CompareTo(b.Code); });

				column.SortDirection = direction;

				ListCollectionView collectionView;

				if (column == DataGridColumnStdEventCode)
				{
					collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView((IEnumerable)ListViewStandardEvents.ItemsSource);
				}
				else
				{
					collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView((IEnumerable)ListViewSupportedEvents.ItemsSource);
				}
				// Setting CustomSort on the grid's default view reorders its rows using the
				// comparer.
				collectionView.CustomSort = comparer;
			}
		}
	}
}
