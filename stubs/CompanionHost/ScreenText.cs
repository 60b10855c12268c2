// Stand-in for the Forms renderer: it draws the visible page as lines of text and numbers what the
// user can act on (entries, buttons, switches, pickers, date and time pickers, tappable images,
// toolbar items, list rows), so that commands can name them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CompanionHost
{
    public sealed class ScreenText
    {
        sealed class Target
        {
            public string Id;
            public string Name;
            public string Text;
            public object Element;
            public ListView List;
            public int Group;
            public int Index;
        }

        static readonly ConditionalWeakTable<ListView, Dictionary<object, Cell>> s_cells = new ConditionalWeakTable<ListView, Dictionary<object, Cell>>();

        readonly Phone _phone;
        readonly List<Target> _targets = new List<Target>();
        readonly Dictionary<object, string> _names = new Dictionary<object, string>();
        readonly Dictionary<char, int> _counters = new Dictionary<char, int>();

        public ScreenText(Phone phone)
        {
            _phone = phone;
        }

        public string Render(object alert)
        {
            var lines = new List<string>();
            var root = _phone.VisibleRoot();
            var leaf = _phone.VisibleLeaf();
            if (leaf == null)
                return "(the screen is blank)";

            if (root is MasterDetailPage masterDetail && masterDetail.IsPresented)
            {
                lines.Add("== " + (masterDetail.Master.Title ?? "Menu") + " ==   (over " + (leaf.Title ?? leaf.GetType().Name) + ")");
                RenderPage(masterDetail.Master, lines);
            }
            else
            {
                var depth = leaf.Navigation.NavigationStack.Count;
                var back = depth > 1 || leaf.Navigation.ModalStack.Count > 0 ? "   (back)" : "";
                lines.Add("== " + (string.IsNullOrEmpty(leaf.Title) ? leaf.GetType().Name : leaf.Title) + " ==" + back);
                var toolbar = leaf.ToolbarItems.Concat(Ancestors(leaf).SelectMany(p => p.ToolbarItems)).ToList();
                if (toolbar.Count > 0)
                    lines.Add("toolbar: " + string.Join("  ", toolbar.Select(t => "[" + Register('t', t, t.Text, t.Text) + "] " + t.Text)));
                RenderPage(leaf, lines);
            }

            switch (alert)
            {
                case AlertArguments a:
                    lines.Add("");
                    lines.Add("ALERT: " + a.Title);
                    lines.Add("  " + a.Message);
                    lines.Add("  buttons: " + string.Join(" | ", new[] { a.Accept, a.Cancel }.Where(b => b != null)));
                    break;
                case ActionSheetArguments s:
                    lines.Add("");
                    lines.Add("CHOOSE: " + s.Title);
                    lines.Add("  buttons: " + string.Join(" | ", s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).Where(b => b != null)));
                    break;
            }
            return string.Join(Environment.NewLine, lines);
        }

        static IEnumerable<Page> Ancestors(Page page)
        {
            for (var parent = page.Parent as Page; parent != null; parent = parent.Parent as Page)
                if (parent is TabbedPage || parent is CarouselPage)
                    yield return parent;
        }

        void RenderPage(Page page, List<string> lines)
        {
            CollectNames(page);
            if (page is ContentPage content && content.Content != null)
                RenderView(content.Content, lines);
        }

        void CollectNames(object owner)
        {
            for (var type = owner.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(owner) is Element element && !_names.ContainsKey(element))
                        _names[element] = field.Name;
                }
            }
        }

        string Register(char kind, object element, string name, string text)
        {
            _counters.TryGetValue(kind, out var count);
            _counters[kind] = ++count;
            var id = kind + count.ToString(CultureInfo.InvariantCulture);
            _targets.Add(new Target { Id = id, Element = element, Name = name, Text = text });
            return id;
        }

        string NameOf(object element) => _names.TryGetValue(element, out var name) ? name : null;

        void RenderView(View view, List<string> lines)
        {
            if (view == null || !view.IsVisible)
                return;
            if (view is TemplatedView || view is ContentView)
                CollectNames(view);

            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var tapPrefix = tap.Count > 0
                ? "[" + Register('i', view, NameOf(view), NameOf(view)) + "] " + (tap.Any(t => t.NumberOfTapsRequired == 2) ? "(double tap) " : "(tap) ")
                : "";

            // Only the view types below produce lines. Any other view, such as a BoxView or a
            // CollectionView, is left out of the text, although Forms draws it.
            switch (view)
            {
                case Label label:
                    var text = label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
                    if (!string.IsNullOrEmpty(text))
                        lines.Add(tapPrefix + text);
                    return;
                case Entry entry:
                    lines.Add(TextInput(entry, entry.Placeholder, entry.Text, entry.IsPassword));
                    return;
                case Editor editor:
                    lines.Add(TextInput(editor, editor.Placeholder, editor.Text, false));
                    return;
                case SearchBar search:
                    lines.Add(TextInput(search, search.Placeholder ?? "search", search.Text, false));
                    return;
                case Button button:
                    lines.Add("[" + Register('b', button, NameOf(button), button.Text) + "] " + button.Text + (button.IsEnabled ? "" : " (disabled)"));
                    return;
                case Switch toggle:
                    lines.Add("[" + Register('s', toggle, NameOf(toggle), null) + "] switch " + (toggle.IsToggled ? "on" : "off") + Disabled(toggle));
                    return;
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)";
                    lines.Add("[" + Register('p', picker, NameOf(picker), picker.Title) + "] " + (picker.Title ?? NameOf(picker) ?? "choose") + ": " + selected
                        + "   choices: " + string.Join(" | ", picker.Items) + Disabled(picker));
                    return;
                case DatePicker date:
                    // The date is always written as yyyy-MM-dd, and DatePicker.Format is ignored;
                    // the Forms renderer shows the date in that format.
                    lines.Add("[" + Register('d', date, NameOf(date), null) + "] date " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + Disabled(date));
                    return;
                case TimePicker time:
                    // TimePicker.Format is ignored here as well; the Forms renderer formats the
                    // time with it.
                    lines.Add("[" + Register('h', time, NameOf(time), null) + "] time " + time.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture) + Disabled(time));
                    return;
                case Image image:
                    lines.Add(tapPrefix + "(image " + ImageName(image.Source) + ")");
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        lines.Add("(busy...)");
                    return;
                case CSCompanion.CSPdfView pdf:
                    lines.Add("(pdf " + pdf.LocalPath + ")");
                    return;
                case WebView web:
                    // Only a URL source is named; an HTML source shows as "(web page )" here,
                    // whereas Forms renders its markup.
                    lines.Add("(web page " + (web.Source as UrlWebViewSource)?.Url + ")");
                    return;
                case ListView list:
                    RenderList(list, lines);
                    return;
                case ScrollView scroll:
                    RenderView(scroll.Content, lines);
                    return;
                case ContentView content:
                    RenderView(content.Content, lines);
                    return;
                case Layout<View> layout:
                    if (layout is StackLayout stack && stack.Orientation == StackOrientation.Horizontal)
                    {
                        var row = new List<string>();
                        foreach (var child in layout.Children)
                            RenderView(child, row);
                        if (row.Count > 0)
                            lines.Add(tapPrefix + string.Join("  ", row));
                    }
                    else
                    {
                        foreach (var child in layout.Children)
                            RenderView(child, lines);
                    }
                    return;
            }
        }

        static string Disabled(View view) => view.IsEnabled ? "" : " (disabled)";

        string TextInput(View input, string placeholder, string text, bool password)
        {
            var label = !string.IsNullOrEmpty(placeholder) ? placeholder : NameOf(input) ?? "text";
            var shown = password ? new string('*', (text ?? "").Length) : text ?? "";
            return "[" + Register('e', input, NameOf(input), label) + "] " + label + ": \"" + shown + "\"" + Disabled(input);
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case null: return "none";
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                default: return "picture";
            }
        }

        void RenderList(ListView list, List<string> lines)
        {
            var name = NameOf(list);
            if (list.IsRefreshing)
                lines.Add("(list " + name + " refreshing)");
            if (list.ItemsSource == null)
                return;

            var groupIndex = 0;
            if (list.IsGroupingEnabled)
            {
                foreach (var group in list.ItemsSource)
                {
                    lines.Add("  -- " + GroupName(list, group) + " --");
                    RenderRows(list, (IEnumerable)group, groupIndex++, lines);
                }
            }
            else
            {
                RenderRows(list, list.ItemsSource, 0, lines);
            }
        }

        static string GroupName(ListView list, object group)
        {
            if (list.GroupDisplayBinding is Binding binding && !string.IsNullOrEmpty(binding.Path))
                return Convert.ToString(group.GetType().GetProperty(binding.Path)?.GetValue(group), CultureInfo.CurrentCulture);
            return Convert.ToString(group, CultureInfo.CurrentCulture);
        }

        void RenderRows(ListView list, IEnumerable items, int group, List<string> lines)
        {
            var index = 0;
            foreach (var item in items)
            {
                var cell = CellFor(list, item);
                var text = CellText(cell);
                _counters.TryGetValue('r', out var count);
                _counters['r'] = ++count;
                var id = "r" + count.ToString(CultureInfo.InvariantCulture);
                _targets.Add(new Target { Id = id, Element = cell, List = list, Group = group, Index = index++, Text = text, Name = NameOf(list) });
                var actions = cell.ContextActions.Count > 0 ? "   {actions: " + string.Join(", ", cell.ContextActions.Select(a => a.Text)) + "}" : "";
                lines.Add("  [" + id + "] " + text + actions);
            }
        }

        /// <summary>
        /// The list's cell for an item, made from its item template once and kept while the item is
        /// in the list.
        /// </summary>
        static Cell CellFor(ListView list, object item)
        {
            var cells = s_cells.GetOrCreateValue(list);
            if (cells.TryGetValue(item, out var cell))
                return cell;

            var template = list.ItemTemplate;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, list);
            cell = template != null ? (Cell)template.CreateContent() : new TextCell { Text = Convert.ToString(item, CultureInfo.CurrentCulture) };
            cell.BindingContext = item;
            cell.Parent = list;
            cells[item] = cell;
            return cell;
        }

        string CellText(Cell cell)
        {
            switch (cell)
            {
                case ImageCell image:
                    return Join("(icon " + ImageName(image.ImageSource) + ")", image.Text, image.Detail);
                case TextCell text:
                    return Join(text.Text, text.Detail);
                case SwitchCell toggle:
                    return Join(toggle.Text, toggle.On ? "on" : "off");
                case EntryCell entry:
                    return Join(entry.Label, entry.Text);
                case ViewCell viewCell:
                    var parts = new List<string>();
                    // Controls inside a ViewCell are flattened into the row's text, and their
                    // targets and counters are rolled back. Buttons or entries inside a row
                    // therefore can't be acted on here, unlike in Forms, where they take taps on
                    // their own.
                    var saved = _counters.ToDictionary(c => c.Key, c => c.Value);
                    var savedTargets = _targets.Count;
                    RenderView(viewCell.View, parts);
                    _targets.RemoveRange(savedTargets, _targets.Count - savedTargets);
                    _counters.Clear();
                    foreach (var c in saved)
                        _counters[c.Key] = c.Value;
                    return string.Join(" | ", parts.Select(p => p.Trim()));
                default:
                    return cell.ToString();
            }
        }

        static string Join(params string[] parts) => string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p)));

        Target Find(string key, params char[] kinds)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            var candidates = _targets.Where(t => kinds.Contains(t.Id[0])).ToList();
            return candidates.FirstOrDefault(t => string.Equals(t.Id, key, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(t => string.Equals(t.Name, key, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(t => string.Equals(t.Text, key, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(t => t.Text != null && t.Text.Split(" | ").Any(part => string.Equals(part.Trim(), key, StringComparison.OrdinalIgnoreCase)))
                ?? candidates.FirstOrDefault(t => t.Text != null && t.Text.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public string Type(string key, string text)
        {
            var target = Find(key, 'e');
            if (target == null)
                return "No entry " + key + " on this page.";
            if (text == "\"\"")
                text = "";
            ((InputView)target.Element).Text = text;
            return "";
        }

        public string Tap(string key, int taps)
        {
            var target = Find(key, 'b', 't', 'i');
            if (target == null)
                return "Nothing called " + key + " to tap on this page.";
            switch (target.Element)
            {
                case Button button:
                    if (!button.IsEnabled)
                        return "The button " + button.Text + " is disabled.";
                    // Only Clicked is sent. The Android renderer also sends Pressed and Released
                    // around a touch, so handlers of those events and the pressed visual state
                    // never run here.
                    button.SendClicked();
                    return "";
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    return "";
                case View view:
                    var recognizers = view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(r => r.NumberOfTapsRequired == taps).ToList();
                    if (recognizers.Count == 0)
                        return "That needs " + (taps == 1 ? "a double tap" : "a single tap") + ".";
                    foreach (var recognizer in recognizers)
                        recognizer.SendTapped(view);
                    return "";
            }
            return "";
        }

        public string Toggle(string key)
        {
            var target = Find(key, 's');
            if (target == null)
                return "No switch " + key + " on this page.";
            var toggle = (Switch)target.Element;
            toggle.IsToggled = !toggle.IsToggled;
            return "";
        }

        public string Pick(string key, string choice)
        {
            var target = Find(key, 'p');
            if (target == null)
                return "No picker " + key + " on this page.";
            var picker = (Picker)target.Element;
            var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, choice, StringComparison.OrdinalIgnoreCase)));
            if (index < 0 && int.TryParse(choice, out var number) && number >= 1 && number <= picker.Items.Count)
                index = number - 1;
            if (index < 0)
                return "No choice " + choice + " in that picker.";
            picker.SelectedIndex = index;
            return "";
        }

        public string SetDate(string key, string value)
        {
            var target = Find(key, 'd');
            if (target == null || !DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return "Use: date <date picker> yyyy-mm-dd";
            ((DatePicker)target.Element).Date = date;
            return "";
        }

        public string SetTime(string key, string value)
        {
            var target = Find(key, 'h');
            if (target == null || !TimeSpan.TryParseExact(value, @"h\:mm", CultureInfo.InvariantCulture, out var time))
                return "Use: time <time picker> hh:mm";
            ((TimePicker)target.Element).Time = time;
            return "";
        }

        public string ChooseRow(string key)
        {
            var target = Find(key, 'r');
            if (target == null)
                return "No row " + key + " on this page.";
            if (target.List.IsGroupingEnabled)
                target.List.NotifyRowTapped(target.Group, target.Index, (Cell)target.Element);
            else
                target.List.NotifyRowTapped(target.Index, (Cell)target.Element);
            return "";
        }

        public string RowAction(string key, string action)
        {
            var target = Find(key, 'r');
            if (target == null)
                return "No row " + key + " on this page.";
            var item = ((Cell)target.Element).ContextActions.FirstOrDefault(a => string.Equals(a.Text, action, StringComparison.OrdinalIgnoreCase));
            if (item == null)
                return "That row has no action " + action + ".";
            ((IMenuItemController)item).Activate();
            return "";
        }
    }
}
