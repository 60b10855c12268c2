/*
 * Base for list rows that can be checked. _isSelected holds the state, and every change made
 * through ToogleSelected, Select or UnSelect updates the bindable Selected mark and SelectedColor
 * together.
 */
using Xamarin.Forms;

namespace CSCompanion
{
    public abstract class VMSelectableItem : VMBase
    {
        private Color _checkMarkColor = Color.LimeGreen;
        protected Color _selectedColor;

        protected string _selectedDisplay;
        protected bool _isSelected;


        public VMSelectableItem()
        {
            // Until the first change the row shows a blank mark in the check-mark green; gray
            // appears only after a change to unselected.
            _selectedColor = _checkMarkColor;
            _selectedDisplay = " ";
            _isSelected = false;
        }

        /// <summary>
        /// Raises no change event. Bind to Selected or SelectedColor instead, which
        /// UpdateAdornments refreshes.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
        }

        public string Selected
        {
            get { return _selectedDisplay; }
            private set
            {
                SetProperty(ref _selectedDisplay, value); }

            }

        public Color SelectedColor
        {
            get { return _selectedColor; }
            private set
            {
                SetProperty(ref _selectedColor, value);
            }
        }

        public void ToogleSelected()
        {
            _isSelected = !_isSelected;
            UpdateAdornments();
        }

        public void Select()
        {
            _isSelected = true;
            UpdateAdornments();
        }

        public void UnSelect()
        {
            _isSelected = false;
            UpdateAdornments();
        }

        private void UpdateAdornments()
        {
            // Selected shows a check mark when the row is on and a single space when it is off.
            Selected = (_isSelected) ? "✔" : " ";
            SelectedColor = (_isSelected) ? _checkMarkColor : Color.Gray;
        }
    }
}
