/*
 * Backs a form for creating or editing one chart note and writes each field back into the wrapped
 * ChartNote as the user changes it. The constructor splits the note's observed time, or the
 * clock's current local time for a note without one, into separate date and time values for
 * pickers; each change to either recombines them into EventDateTime. LoadCategories fills the
 * category list once, sorted by title, and preselects the note's own category; picking a category
 * copies its id and title into the note. MissingField and ModelIsValidForSaving decide whether the
 * note can be saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TeltaLor.ChartNotes.Models.ViewModels;
using TeltaLor.Client.Models;
using CSCore;
using NodaTime;

namespace CSCompanion
{
    public class VMChartNoteEdit : VMBase
    {
        private ChartNote _chartNote;
        private String _enteredBy;
        private String _residentsName;
        /// <summary>
        /// Captured once at construction and used to stamp the author of a new note.
        /// </summary>
        private UserInfo _userInfo;
        /// <summary>
        /// Time of day only; paired with _date and kept in step with the note's EventDateTime.
        /// </summary>
        private TimeSpan _time;
        /// <summary>
        /// Date part only, with midnight as its time.
        /// </summary>
        private DateTime _date;
        private ObservableCollection<VMChartNoteCategory> _categories;
        private VMChartNoteCategory _selectedCategory;

        public VMChartNoteEdit(ChartNote cNote)
        {
            _categories = new ObservableCollection<VMChartNoteCategory>();
            _chartNote = cNote;
            _userInfo = SecurityManager.UserInfo;
            SetupEventDateTime();
        }

        public ObservableCollection<VMChartNoteCategory> Categories
        {
            get { return _categories; }
            set { SetProperty(ref _categories, value, nameof(Categories)); }
        }

        public VMChartNoteCategory SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                // Value must not be null, since its Id and title are read before the change is
                // raised; the note is updated first, so listeners see it already changed.
                _chartNote.CategoryId = value.Id;
                CategoryTitle = value.CategoryTitle;
                SetProperty(ref _selectedCategory, value, nameof(SelectedCategory));
            }
        }

        public String EnteredBy
        {
            get
            {
                // A note with no Id is new: each read stamps the current user as author and shows
                // the user's name, overwriting anything set through the setter. Saved notes show
                // their stored contact name.
                if (!_chartNote.Id.HasValue)
                {
                    _chartNote.ContactGUID = _userInfo.ContactId;
                    _enteredBy = _userInfo.FullName;
                }
                else
                {
                    _enteredBy = _chartNote.ContactName;
                }

                return _enteredBy;

            }
            set { SetProperty(ref _enteredBy, value, nameof(EnteredBy)); }
        }

        public String ResidentsName
        {
            get { return _residentsName; }
            set { SetProperty(ref _residentsName, value, nameof(ResidentsName)); }
        }

        public String Note
        {
            get { return _chartNote.Note; }
            set { SetProperty(_chartNote, value, nameof(Note)); }
        }

        public DateTime EventDate
        {
            get
            {
                return _date;
            }
            set
            {
                SetProperty(ref _date, value, nameof(EventDate));
                // Recombined with the current time, so changing only the date keeps the chosen
                // time of day.
                SetEventDateTimeFromSelected(_date, _time);
            }
        }
        public TimeSpan EventTime
        {
            get
            {
                return _time;
            }
            set
            {
                // A date and time together later than now are clamped to now; a past date keeps
                // its time. For example, picking 15:00 today at 09:30 stores 09:30.
                var now = DateTime.Now.TimeOfDay;
                // CompareTo returns -1 only when strictly earlier, so a moment equal to now also
                // takes the clamp branch.
                if (_date.Date.Add(value).CompareTo(DateTime.Now) == -1)
                {
                    SetProperty(ref _time, value, nameof(EventTime));
                    SetEventDateTimeFromSelected(_date, _time);
                }
                else
                {
                    // The picker and the note both get the clamped time, so the form shows what
                    // will be stored.
                    SetProperty(ref _time, now, nameof(EventTime));
                    SetEventDateTimeFromSelected(_date, now);

                }


            }
        }

        public String CategoryTitle
        {
            get { return _chartNote.CategoryTitle; }
            set { SetProperty(_chartNote, value, nameof(CategoryTitle)); }
        }

        /// <summary>
        /// Read fresh on each access, so the picker's upper bound moves with the clock.
        /// </summary>
        public DateTime NewChartNoteMaxDate { get { return DateTime.Now; } }
        public ChartNote Raw { get { return _chartNote; } }

        public bool ModelIsValidForSaving()
        {
            return MissingField == null;
        }

        /// <summary>
        /// The first field a save needs and lacks, named for the user; null when none is. A note
        /// saves only when it has text, an observed time and a category; new notes start with
        /// Guid.Empty and fail until a category is picked.
        /// </summary>
        public string MissingField
        {
            get
            {
                if (String.IsNullOrEmpty(_chartNote.Note))
                    return "Note";
                if (!_chartNote.EventDateTime.HasValue)
                    return "Event date";
                return _chartNote.CategoryId == Guid.Empty ? "Category" : null;
            }
        }

        private void SetupEventDateTime()
        {
            var clock = App.clockService.Clock;
            // A saved observed time is split into date and time; seconds are kept here, though
            // recombining later drops them.
            if (_chartNote.EventDateTime.HasValue)
            {
                // chart note observed date/time 
                LocalDateTime ldt = _chartNote.EventDateTime.Value; 
                _date = new DateTime(ldt.Year, ldt.Month, ldt.Day);
                _time = new TimeSpan(ldt.Hour, ldt.Minute, ldt.Second);
            }
            else
            {
                // A note without an observed time gets the clock's current local time, so a new
                // note passes MissingField's event date check from the start.
                _chartNote.EventDateTime = clock.GetLocalDateTime();
                LocalDateTime ldt = _chartNote.EventDateTime.Value;
                _date = new DateTime(ldt.Year, ldt.Month, ldt.Day);
                _time = new TimeSpan(ldt.Hour, ldt.Minute, ldt.Second);
            }
        }

        private void SetEventDateTimeFromSelected(DateTime dt, TimeSpan ts)
        {
            // Seconds are dropped: a chosen 14:05:37 is stored as 14:05:00.
            _chartNote.EventDateTime = new LocalDateTime(dt.Year, dt.Month, dt.Day, ts.Hours, ts.Minutes);
        }

        public void LoadCategories (List<ChartNoteCategory> cnCats)
        {
            // The list is filled once; a page shown again keeps its list and choice.
            if (cnCats != null && cnCats.Count > 0 && Categories.Count == 0)
            {
                // Sorted by title before adding, so the picker lists categories alphabetically.
                IOrderedEnumerable<ChartNoteCategory> sortedCats = cnCats.OrderBy(c => c.Title);
                foreach (var aCat in sortedCats)
                {
                    var vmCat = new VMChartNoteCategory(aCat);
                    Categories.Add(vmCat);
                }

                // When no category has the note's CategoryId, nothing is preselected and the note
                // keeps its CategoryId and title.
                var theRecord = Categories.Where(r => r.Id == _chartNote.CategoryId).FirstOrDefault();
                if (theRecord != null)
                {
                    SelectedCategory = theRecord;
                }
            }
           
        }
    }
}
