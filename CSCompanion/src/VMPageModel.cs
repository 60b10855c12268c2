/*
 * Drives a paging bar for a paged list of T. The Show flags and page counts are read from
 * PageModel, and SetupPagelPanel rebuilds PagePanel with a "<" button, up to four numbered page
 * buttons and a ">" button. CurrentPagesetPointer is the zero-based index of the first page in the
 * window. SetNextPageset and SetPrevPageset only move it by the window size, so SetupPagelPanel
 * must run afterwards to clamp it and redraw. Buttons are subscribed when they are created, so the
 * three handlers must be assigned before SetupPagelPanel. The computed properties raise no change
 * events of their own; NotifyButtonWidgetsProperty raises them.
 */
using System;
using Xamarin.Forms;

namespace CSCompanion
{
    public class VMPageModel<T> : VMBase
    {
        /// <summary>
        /// Number of page buttons in one window. The pointer stays a multiple of this value, since
        /// it starts at 0, moves by it, and is clamped to 0 or to a multiple of it.
        /// </summary>
        private const int PAGE_WINDOW_SIZE = 4;

        private bool _showAddButton;
        /// <summary>
        /// Holds one label per page, "1" up to TotalPages; _pageWindow holds the slice of labels
        /// shown now.
        /// </summary>
        private string[] _pages;
        private string[] _pageWindow;
        private int _currPagesetPointer;
        /// <summary>
        /// Number of windows needed to cover all pages, computed in InitializePageSets.
        /// </summary>
        private int _numPageSets;


        public CSCore.CSPagedModel<T> PageModel { get; protected set; }
        public EventHandler OnPageEventHandler { get; set; }
        public EventHandler OnNextPagesetEventHandler { get; set; }
        public EventHandler OnPrevPagesetEventHandler { get; set; }
        public StackLayout PagePanel { get; set; }

        /// <summary>
        /// Writing this field directly instead of going through IsRefreshing raises no property
        /// change.
        /// </summary>
        protected bool _isRefreshing;

        public int CurrentPagesetPointer
        {
            get
            {
                return _currPagesetPointer;
            }
            private set
            {
                _currPagesetPointer = value;
            }
        }

        public VMPageModel()
        {
            PageModel = null;
            ShowAddButton = false;

            OnPageEventHandler = null;
            OnNextPagesetEventHandler = null;
            OnPrevPagesetEventHandler = null;
        }

        #region properties

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                SetProperty(ref _isRefreshing, value);
            }
        }

        public bool ShowPagingPanel
        {
            get
            {
                // While a refresh is under way the panel stays visible, whatever PageModel
                // reports.
                bool showPanel = IsRefreshing;

                if (!showPanel && (PageModel != null))
                {
                    // Otherwise the panel shows if PageModel reports any of the four page moves;
                    // with no PageModel it stays hidden.
                    showPanel = (PageModel.HasFirstPage || PageModel.HasNextPage || PageModel.HasPrevPage || PageModel.HasLastPage);
                }

                return showPanel;
            }
        }

        public bool ShowAddButton
        {
            get
            {
                return _showAddButton;
            }
            set
            {
                SetProperty(ref _showAddButton, value);
            }
        }


        public bool ShowFirstButton
        {
            get
            {
                // Each Show button follows the same rule: true during a refresh, otherwise the
                // matching PageModel flag, and false when there is no PageModel.
                bool showButton = IsRefreshing;
                if (!showButton)
                {
                    showButton = (PageModel != null) ? PageModel.HasFirstPage : false;
                }

                return showButton;
            }
        }

        public bool ShowNextButton
        {
            get
            {
                bool showButton = IsRefreshing;
                if (!showButton)
                {
                    showButton = (PageModel != null) ? PageModel.HasNextPage : false;
                }

                return showButton;
            }
        }

        public bool ShowPrevButton
        {
            get
            {
                bool showButton = IsRefreshing;
                if (!showButton)
                {
                    showButton = (PageModel != null) ? PageModel.HasPrevPage : false;
                }

                return showButton;
            }
        }

        public bool ShowLastButton
        {
            get
            {
                bool showButton = IsRefreshing;
                if (!showButton)
                {
                    showButton = (PageModel != null) ? PageModel.HasLastPage : false;
                }

                return showButton;
            }
        }

        public int CurrentPageNumber
        {
            get
            {
                // Reports 0 when no paged model is set.
                if (PageModel == null) return 0;

                return PageModel.CurentPageNumber;
            }
        }

        public int TotalPages
        {
            get
            {
                int totalPages = 0;
                if (PageModel != null)
                {
                    int totalItems = PageModel.PageModel.TotalMessages;
                    int pageSize = PageModel.PageSize;

                    // Rounds up so a partial last page counts: 45 items at page size 10 give
                    // ceiling(4.5) = 5 pages.
                    totalPages = (int)Math.Ceiling((double)totalItems / (double)pageSize);
                }

                return totalPages;
            }
        }

        #endregion

        /// <summary>
        /// Raises change events for every computed paging property. Call it after PageModel or
        /// IsRefreshing changes, because these properties have no setters that could raise the
        /// events themselves.
        /// </summary>
        protected void NotifyButtonWidgetsProperty()
        {
            OnPropertyChanged("ShowPagingPanel");
            OnPropertyChanged("ShowFirstButton");
            OnPropertyChanged("ShowNextButton");
            OnPropertyChanged("ShowPrevButton");
            OnPropertyChanged("ShowLastButton");

            OnPropertyChanged("CurrentPageNumber");

            OnPropertyChanged("TotalPages");
        }

        #region public methods

        /// <summary>
        /// Does nothing without a PagePanel. Otherwise it rebuilds the page labels and the window
        /// from the current TotalPages and pointer, then replaces every button in the panel.
        /// </summary>
        public void SetupPagelPanel()
        {
            if (PagePanel == null) return;

            InitializePageSets();
            CreatePageButtons();
        }

        public void SetNextPageset()
        {
            // There is no bounds check here; InitializePageSets clamps the pointer on the next
            // SetupPagelPanel.
            CurrentPagesetPointer+= PAGE_WINDOW_SIZE;
        }

        public void SetPrevPageset()
        {
            CurrentPagesetPointer-=PAGE_WINDOW_SIZE;
        }

        #endregion

        #region private methods

        private void InitializePageSets()
        {
            // When TotalPages is 0 the arrays are empty, the pointer is clamped to 0, and the
            // panel ends up with no buttons.
            _pages = new string[TotalPages];
            _pageWindow = (_pages.Length <= PAGE_WINDOW_SIZE) ? new string[_pages.Length] : new string[PAGE_WINDOW_SIZE];

            // A negative pointer, for example after SetPrevPageset from the first set, is clamped
            // back to 0; a pointer at or past the end of the pages, as after a refresh that brought
            // fewer pages, moves back to the last set.
            CurrentPagesetPointer = (CurrentPagesetPointer > 0) ? CurrentPagesetPointer : 0;
            if (CurrentPagesetPointer >= _pages.Length)
                CurrentPagesetPointer = Math.Max(_pages.Length - 1, 0) / PAGE_WINDOW_SIZE * PAGE_WINDOW_SIZE;

            double setsDouble = ((double)_pages.Length / (double)_pageWindow.Length);
            // The divisor here is the window size set above, which is at most 4. So 10 pages give
            // ceiling(2.5) = 3 sets.
            _numPageSets = (int)Math.Ceiling(setsDouble);

            for (int index = 0; index < _pages.Length; index++)
            {
                // Labels are one-based page numbers as text, and they become the button captions.
                _pages[index] = (index + 1).ToString();
            }

            InitializePageWindow();
        }

        private void InitializePageWindow()
        {
            // The pages left after the pointer decide the window size: a pointer of 8 with 10
            // pages leaves 2, so the last window is short. This relies on the clamped pointer from
            // InitializePageSets; otherwise the count can go negative and the array allocation
            // fails.
            int remaining = _pages.Length - CurrentPagesetPointer;
            _pageWindow = (remaining <= PAGE_WINDOW_SIZE) ? new string[remaining] : new string[PAGE_WINDOW_SIZE];

            for (int pwindex = 0; pwindex < _pageWindow.Length; pwindex++)
            {
                int pagesIndex = CurrentPagesetPointer + pwindex;
                // After InitializePageSets no label is empty, so every window slot is filled.
                if (!string.IsNullOrEmpty(_pages[pagesIndex]))
                {
                    _pageWindow[pwindex] = _pages[pagesIndex];
                }
            }
        }

        private void CreatePageButtons()
        {
            // Reading a key that is missing from the application resources throws, so the
            // "cspaging.button" style must be defined.
            Style pageStyle = (Style)Application.Current.Resources["cspaging.button"];

            // Old buttons are removed first, so repeated setups do not stack buttons.
            PagePanel.Children.Clear();
            //create "<" button
            if (CurrentPagesetPointer > 0)
            {
                // The "<" button appears only when an earlier set exists and a handler is
                // assigned.
                if (OnPrevPagesetEventHandler != null)
                {
                    CSButton prevButton = new CSButton { Style = pageStyle, Text = "<" };
                    prevButton.Clicked += OnPrevPagesetEventHandler;
                    PagePanel.Children.Add(prevButton);
                }
            }

            for (int index = 0; index < _pageWindow.Length; index++)
            {
                CSButton button = new CSButton { Style = pageStyle, Text = _pageWindow[index] };
                // All page buttons share one handler. The sender's Text is the page number it
                // stands for.
                button.Clicked += OnPageEventHandler;

                PagePanel.Children.Add(button);
            }

            // A ">" button is needed only when pages remain past the window: a pointer of 4 with a
            // 4-page window over 10 pages gives 8 < 10.
            if ((CurrentPagesetPointer + _pageWindow.Length) < _pages.Length)
            {
                //create ">" button

                if (OnNextPagesetEventHandler != null)
                {
                    CSButton nextButton = new CSButton { Style = pageStyle, Text = ">" };
                    nextButton.Clicked += OnNextPagesetEventHandler;
                    PagePanel.Children.Add(nextButton);
                }
            }
        }

        #endregion
    }
}
