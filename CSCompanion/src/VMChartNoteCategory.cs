/*
 * Wraps a chart-note category as a selectable row that shows its title and exposes its key and the
 * category itself.
 */
using System;
using TeltaLor.ChartNotes.Models.ViewModels;
using TeltaLor.Client.Models;
using CSCore;
using QuickMar.Security;

namespace CSCompanion
{
    public class VMChartNoteCategory : VMSelectableItem
    {
        private ChartNoteCategory _category;

        //***********************************************
        //*** Constructors / Destructors 
        //***********************************************
        public VMChartNoteCategory(ChartNoteCategory cnCat)
        {
            _category = cnCat;
        }

        //***********************************************
        //*** Public Properties
        //***********************************************
        public String CategoryTitle
        {
            get { return _category.Title; }
        }


        /// <summary>
        /// VMChartNoteEdit matches this against a note's CategoryId and copies it into the note
        /// when the row is picked.
        /// </summary>
        public Guid Id { get { return _category.Id; } }
        public ChartNoteCategory Raw { get { return _category; } }
    }
}
