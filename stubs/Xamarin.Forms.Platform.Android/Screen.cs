// Part of the stand-in for Xamarin.Forms' Android platform: the screen. It shows the app as text
// (navigation stack, title, toolbar, the page's visible elements, the top popup and a pending alert)
// and takes the user's touches as commands: tap, type, answer, back, menu, wait, sleep, resume, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Takes the renderers' place: nothing is measured, drawn or scrolled, and each Render reads
    /// the pages' element trees again, so every visible element and every list item is listed, not
    /// only what would fit on a phone.
    /// </summary>
    public sealed class Screen
    {
        static readonly BindablePropertyKey IsFocusedKey = typeof(VisualElement)
            .GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static)
            .Select(f => f.GetValue(null)).OfType<BindablePropertyKey>().First(k => k.BindableProperty == VisualElement.IsFocusedProperty);
        static readonly FieldInfo NamesField = typeof(NameScope).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .First(f => f.FieldType == typeof(Dictionary<string, object>));

        readonly MainLoop loop;
        readonly List<Page> appeared = new List<Page>();
        readonly List<object> alerts = new List<object>();
        readonly HashSet<VisualElement> watched = new HashSet<VisualElement>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        readonly List<string> errors = new List<string>();
        VisualElement focused;

        public Screen(Application application, MainLoop loop)
        {
            Application = application;
            this.loop = loop;
            loop.AfterEach = SyncPages;
            loop.OnError = ex => errors.Add(ex.ToString());
            // Alerts, action sheets and prompts wait here in the order raised, and only the first
            // is shown or answered, where the real platform opens each one as its own Android
            // dialog.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alerts.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => alerts.Add(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => alerts.Add(args));
            loop.Run(application.SendStart);
        }

        public Application Application { get; }

        /// <summary>Set once the app has closed or the user quit.</summary>
        public bool Closed { get; private set; }

        /// <summary>Errors that escaped the app's code (on a device, a crash).</summary>
        public IReadOnlyList<string> Errors => errors;

        /// <summary>Ends the screen, as closing the app does.</summary>
        public void Close() => Closed = true;

        /// <summary>Runs one user command and returns the screen after it.</summary>
        public string Do(string command)
        {
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            string said = null;
            switch (verb)
            {
                case "tap": said = Step(() => Tap(rest)); break;
                case "type":
                    said = Step(() => Type(rest));
                    break;
                case "answer": said = Step(() => Answer(rest)); break;
                case "back": said = Step(Back); break;
                case "menu": said = Step(Menu); break;
                case "wait":
                    loop.RunFor(TimeSpan.FromSeconds(double.Parse(rest == "" ? "1" : rest, CultureInfo.InvariantCulture)));
                    break;
                case "sleep": said = Step(() => { Application.SendSleep(); return null; }); break;
                case "resume": said = Step(() => { Application.SendResume(); return null; }); break;
                case "gps": said = Step(() => { global::Android.Locations.LocationManager.SetEnabled(rest == "on"); return null; }); break;
                case "network": said = Step(() => { global::Android.Net.ConnectivityManager.SetConnected(rest == "on"); return null; }); break;
                case "quit": Closed = true; return "";
                default: said = "unknown command: " + verb + " (tap, type, answer, back, menu, wait, sleep, resume, gps, network, quit)"; break;
            }
            return (said == null ? "" : "! " + said + "\n") + Render();
        }

        /// <summary>Lets timers and delays run for the given time.</summary>
        public void Wait(double seconds) => loop.RunFor(TimeSpan.FromSeconds(seconds));

        /// <summary>Runs what is pending until the app is idle.</summary>
        public void Settle()
        {
            SyncPages();
            loop.Settle();
        }

        string Step(Func<string> action)
        {
            string said = null;
            loop.Run(() => said = action());
            loop.Settle();
            return said;
        }

        #region Pages shown

        Page Root
        {
            get
            {
                var main = Application.MainPage;
                var modal = main?.Navigation.ModalStack.LastOrDefault();
                return modal ?? main;
            }
        }

        /// <summary>The page on top of the navigation (no popup).</summary>
        public Page CurrentPage => Chain(Root).LastOrDefault();

        static IEnumerable<Page> Chain(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            IEnumerable<Page> inner = Enumerable.Empty<Page>();
            if (page is MasterDetailPage md)
                inner = Chain(md.Master).Concat(Chain(md.Detail));
            else if (page is IPageContainer<Page> container)
                inner = Chain(container.CurrentPage);
            foreach (var p in inner)
                yield return p;
        }

        List<Page> Shown()
        {
            var pages = Chain(Root).ToList();
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            return pages;
        }

        /// <summary>Raises Disappearing and Appearing as pages leave and come onto the screen.</summary>
        void SyncPages()
        {
            for (var round = 0; round < 10; round++)
            {
                var shown = Shown();
                var gone = appeared.Where(p => !shown.Contains(p)).ToList();
                var come = shown.Where(p => !appeared.Contains(p)).ToList();
                if (gone.Count == 0 && come.Count == 0)
                    return;
                foreach (var page in gone)
                {
                    appeared.Remove(page);
                    page.SendDisappearing();
                }
                foreach (var page in come)
                {
                    appeared.Add(page);
                    Nodes(page);
                    // The real platform sets this when it makes an element's renderer; here only
                    // pages get it, each time they come on screen.
                    page.IsPlatformEnabled = true;
                    page.SendAppearing();
                }
            }
        }

        #endregion

        #region Drawing

        sealed class Node
        {
            public Element Element;
            public string Text;
            public int Depth;
        }

        /// <summary>The screen as text.</summary>
        public string Render()
        {
            var text = new StringBuilder();
            text.AppendLine(new string('-', 60));
            var root = Root;
            if (root == null)
            {
                text.AppendLine("(no page)");
                return text.ToString();
            }
            var pages = Chain(root).ToList();
            var navigation = pages.OfType<NavigationPage>().LastOrDefault();
            var current = pages.Last();
            if (navigation != null)
                text.AppendLine("stack: " + string.Join(" > ", navigation.Navigation.NavigationStack.Select(p => TitleOf(p))));
            text.AppendLine("page: " + TitleOf(current) + Toolbar(pages));
            var detail = pages.OfType<MasterDetailPage>().LastOrDefault();
            if (detail != null && detail.IsPresented)
            {
                text.AppendLine("[menu open]");
                Write(text, Nodes(detail.Master), "  | ");
            }
            Write(text, Nodes(current), "  ");
            foreach (var popup in PopupNavigation.Instance.PopupStack.Reverse().Take(1))
            {
                text.AppendLine("  +--- popup " + popup.GetType().Name + " ---");
                Write(text, Nodes(popup), "  | ");
                text.AppendLine("  +---");
            }
            if (alerts.Count > 0)
                text.AppendLine("alert: " + AlertText(alerts[0]));
            return text.ToString().TrimEnd('\n', '\r');
        }

        static string TitleOf(Page page) => string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title;

        static string Toolbar(List<Page> pages)
        {
            var items = pages.SelectMany(p => p.ToolbarItems).Select(i => string.IsNullOrEmpty(i.Text) ? FileOf(i.IconImageSource) : i.Text)
                .Where(t => !string.IsNullOrEmpty(t)).Select(t => "[" + t + "]").ToList();
            return items.Count == 0 ? "" : "   toolbar: " + string.Join(" ", items);
        }

        static void Write(StringBuilder text, List<Node> nodes, string indent)
        {
            foreach (var node in nodes.Where(n => n.Text != null))
                text.AppendLine(indent + new string(' ', 2 * node.Depth) + node.Text);
        }

        static string AlertText(object alert)
        {
            switch (alert)
            {
                case AlertArguments a:
                    return $"{a.Title}: {a.Message} " + string.Join(" ", new[] { a.Accept, a.Cancel }.Where(b => b != null).Select(b => "[" + b + "]"));
                case ActionSheetArguments s:
                    return $"{s.Title} " + string.Join(" ", s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).Where(b => b != null).Select(b => "[" + b + "]"));
                case PromptArguments p:
                    return $"{p.Title}: {p.Message} (answer with the text) [{p.Accept}] [{p.Cancel}]";
            }
            return alert.ToString();
        }

        static string FileOf(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.Segments.LastOrDefault();
                case null: return null;
                default: return source.GetType().Name;
            }
        }

        /// <summary>The visible elements of a page in reading order.</summary>
        List<Node> Nodes(Page page)
        {
            var nodes = new List<Node>();
            Visit(page, 0, nodes);
            return nodes;
        }

        void Visit(Element element, int depth, List<Node> nodes)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is VisualElement watch && watched.Add(watch))
            {
                // Every focus request is granted and no keyboard appears; a request to unfocus
                // clears the focus only if this element holds it.
                watch.FocusChangeRequested += (s, e) => { SetFocus(e.Focus ? watch : null, watch); e.Result = true; };
                // Scrolling is done at once: the scroll view reports it finished.
                if (watch is ScrollView scroll)
                    scroll.ScrollToRequested += (s, e) => ((IScrollViewController)scroll).SendScrollFinished();
            }
            var node = new Node { Element = element, Depth = depth };
            nodes.Add(node);
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    node.Text = string.IsNullOrEmpty(text) ? null : text;
                    return;
                case Button button:
                    node.Text = "[" + (string.IsNullOrEmpty(button.Text) ? FileOf(button.ImageSource) : button.Text) + "]";
                    return;
                case Entry entry:
                    node.Text = InputText(entry, entry.Text, entry.Placeholder, entry.IsPassword);
                    return;
                case Editor editor:
                    node.Text = InputText(editor, editor.Text, editor.Placeholder, false);
                    return;
                case SearchBar search:
                    node.Text = InputText(search, search.Text, search.Placeholder, false);
                    return;
                case Image image:
                    node.Text = FileOf(image.Source) is string file ? "<" + file + ">" : null;
                    return;
                case TimePicker timePicker:
                    // The time is always shown as hh:mm, and the date below as yyyy-MM-dd,
                    // ignoring the pickers' Format property, which the real platform uses.
                    node.Text = (NameOf(timePicker) ?? "time") + ": " + timePicker.Time.ToString(@"hh\:mm");
                    return;
                case DatePicker datePicker:
                    node.Text = (NameOf(datePicker) ?? "date") + ": " + datePicker.Date.ToString("yyyy-MM-dd");
                    return;
                case ActivityIndicator busy:
                    node.Text = busy.IsRunning ? "(busy)" : null;
                    return;
                case Switch toggle:
                    node.Text = toggle.IsToggled ? "[on]" : "[off]";
                    return;
                case CheckBox box:
                    node.Text = box.IsChecked ? "[x]" : "[ ]";
                    return;
                case WebView web:
                    node.Text = "(web " + (web.Source as UrlWebViewSource)?.Url + ")";
                    return;
                case ListView list:
                    VisitList(list, depth, nodes);
                    return;
                case ItemsView items:
                    VisitItems(items, depth, nodes);
                    return;
                case ViewCell cell:
                    Visit(cell.View, depth, nodes);
                    return;
                case TextCell textCell:
                    node.Text = string.Join(" ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                    return;
            }
            // A map (of the map library) drawn as its pins.
            if (element.GetType().GetProperty("Pins")?.GetValue(element) is IEnumerable pins)
            {
                node.Text = "(map: " + string.Join("; ", pins.Cast<object>().Select(p => p.GetType().GetProperty("Label")?.GetValue(p))) + ")";
                return;
            }
            // Views of other libraries drawn by their image (as FFImageLoading's CachedImage).
            if (element.GetType().GetProperty("Source")?.GetValue(element) is ImageSource source && FileOf(source) is string other)
                node.Text = "<" + other + ">";
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Visit(child, depth, nodes);
        }

        string InputText(VisualElement input, string text, string placeholder, bool password)
        {
            var shown = string.IsNullOrEmpty(text) ? "(" + placeholder + ")" : password ? new string('*', text.Length) : text;
            return (NameOf(input) ?? "entry") + ": " + shown + (input == focused ? " _" : "");
        }

        void VisitList(ListView list, int depth, List<Node> nodes)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                foreach (var cell in items)
                    VisitItem(cell, depth, nodes);
                return;
            }
            for (var g = 0; g < items.Count; g++)
            {
                VisitItem(items[g], depth, nodes);
                foreach (var cell in items.GetGroup(g))
                    VisitItem(cell, depth + 1, nodes);
            }
        }

        void VisitItems(ItemsView view, int depth, List<Node> nodes)
        {
            var source = view.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            // Only a string EmptyView is shown; a view given as EmptyView is not drawn, unlike the
            // real CollectionView.
            if (source.Count == 0 && view.EmptyView is string empty)
                nodes.Add(new Node { Element = view, Depth = depth, Text = empty });
            // Each item keeps the view made for it for as long as the ItemsView lives, where the
            // real list recycles views as items scroll by; equal items share one view.
            var cache = itemViews.GetOrCreateValue(view);
            foreach (var item in source)
            {
                if (!cache.TryGetValue(item, out var content))
                {
                    var template = view.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, view) : view.ItemTemplate;
                    content = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    content.Parent = view;
                    content.BindingContext = item;
                    cache[item] = content;
                }
                VisitItem(content, depth, nodes);
            }
        }

        void VisitItem(Element item, int depth, List<Node> nodes)
        {
            var start = nodes.Count;
            Visit(item, depth + 1, nodes);
            var first = nodes.Skip(start).FirstOrDefault(n => n.Text != null);
            if (first != null)
                first.Text = "- " + first.Text;
        }

        #endregion

        #region Finding what the user means

        /// <summary>x:Name of the element, from the name scopes of the XAML it came from.</summary>
        string NameOf(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (NameScope.GetNameScope(e) is NameScope scope)
                {
                    var names = (Dictionary<string, object>)NamesField.GetValue(scope);
                    var found = names.FirstOrDefault(p => p.Value == element).Key;
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        List<Node> Searchable()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
                return Nodes(popup);
            var pages = Chain(Root).ToList();
            var nodes = new List<Node>();
            var detail = pages.OfType<MasterDetailPage>().LastOrDefault();
            if (detail != null && detail.IsPresented)
                nodes.AddRange(Nodes(detail.Master));
            nodes.AddRange(Nodes(pages.Last()));
            return nodes;
        }

        /// <summary>Level 0: the same text; 1: the same but for case. A part of a text is no match.</summary>
        bool Matches(Node node, string target, int level)
        {
            bool Same(string s) => s != null && string.Equals(s.Trim(), target, level == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            var element = node.Element;
            var path = target.Split('.');
            // Owner.Name: a name inside a control that has a name itself.
            if (path.Length == 2 && NameOf(element) == path[1] && Ancestors(element).Any(a => NameOf(a) == path[0]))
                return true;
            if (NameOf(element) == target)
                return true;
            switch (element)
            {
                case Label label: return Same(label.FormattedText?.ToString() ?? label.Text);
                case Button button: return Same(button.Text) || Same(FileOf(button.ImageSource));
                case Entry entry: return Same(entry.Placeholder);
                case Editor editor: return Same(editor.Placeholder);
                case SearchBar bar: return Same(bar.Placeholder);
                case TextCell cell: return Same(cell.Text);
            }
            return node.Text != null && node.Text.StartsWith("<") && Same(node.Text.Trim('<', '>'));
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var inner in Descendants(child))
                    yield return inner;
            }
        }

        static IEnumerable<Element> Ancestors(Element element)
        {
            for (var e = element.Parent; e != null; e = e.Parent)
                yield return e;
        }

        Element Find(string target)
        {
            var nodes = Searchable();
            for (var level = 0; level < 2; level++)
            {
                var node = nodes.FirstOrDefault(n => Matches(n, target, level));
                if (node != null)
                    return node.Element;
            }
            return null;
        }

        #endregion

        #region Commands

        string Tap(string target)
        {
            if (alerts.Count > 0)
                return "an alert is open: answer it";
            var pages = Chain(Root).ToList();
            if (!PopupNavigation.Instance.PopupStack.Any())
            {
                var tool = pages.SelectMany(p => p.ToolbarItems).FirstOrDefault(i =>
                    string.Equals(i.Text, target, StringComparison.OrdinalIgnoreCase) || string.Equals(FileOf(i.IconImageSource), target, StringComparison.OrdinalIgnoreCase));
                if (tool != null)
                {
                    ((IMenuItemController)tool).Activate();
                    return null;
                }
            }
            else if (target == "outside")
            {
                _ = PopupNavigation.Instance.PopupStack.Last().SendBackgroundClick();
                return null;
            }
            var element = Find(target);
            if (element == null)
                return "nothing to tap: " + target;
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement v && (!v.IsEnabled || v.InputTransparent) && !(e is Layout))
                    continue;
                switch (e)
                {
                    case Button button:
                        // Only Clicked is raised here; the Pressed and Released events that a real
                        // touch also gives never are.
                        button.SendClicked();
                        return null;
                    case InputView input:
                        SetFocus(input, input);
                        return null;
                    case Cell cell when cell.Parent is ListView list:
                        list.NotifyRowTapped(IndexOf(list, cell), cell);
                        return null;
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        SendTaps(view);
                        return null;
                    case View item when item.Parent is SelectableItemsView items && items.SelectionMode != SelectionMode.None:
                        items.SelectedItem = item.BindingContext;
                        return null;
                    case View item when item.Parent is ItemsView:
                        // A list item: what its template makes tappable.
                        var tappable = Descendants(item).OfType<View>().FirstOrDefault(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
                        if (tappable != null)
                        {
                            SendTaps(tappable);
                            return null;
                        }
                        break;
                    case Page _:
                        return "not tappable: " + target;
                }
            }
            return "not tappable: " + target;
        }

        static void SendTaps(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                tap.SendTapped(view);
        }

        static int IndexOf(ListView list, Cell cell)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            return items.GetGlobalIndexOfItem(cell.BindingContext);
        }

        /// <summary>The entry is named by the longest start of the line that names one (a placeholder may have spaces); the rest is the text.</summary>
        string Type(string line)
        {
            if (alerts.Count > 0)
                return "an alert is open: answer it";
            var words = line.Split(' ');
            InputView input = null;
            Element picker = null;
            var text = "";
            for (var n = words.Length; n > 0 && input == null && picker == null; n--)
            {
                var found = Find(string.Join(" ", words.Take(n)));
                input = found as InputView;
                picker = found is TimePicker || found is DatePicker ? found : null;
                text = string.Join(" ", words.Skip(n));
            }
            // A picker's dialog: the time as HH:mm, the date as yyyy-MM-dd.
            if (picker != null)
            {
                // The value is set straight away with no dialog, as if the picker's dialog had
                // been answered with OK.
                if (picker is TimePicker timePicker && DateTime.TryParseExact(text, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
                    timePicker.Time = time.TimeOfDay;
                else if (picker is DatePicker datePicker && DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    datePicker.Date = date;
                else
                    return "not a " + (picker is TimePicker ? "time (HH:mm)" : "date (yyyy-MM-dd)") + ": " + text;
                return null;
            }
            if (input == null)
                return "no entry: " + line;
            SetFocus(input, input);
            // The whole text is set at once, so TextChanged fires once rather than once per
            // keystroke, and an entry's Completed or a search bar's search follows at once, as if
            // the keyboard's done or search key had been pressed.
            input.Text = text;
            switch (input)
            {
                case Entry entry: entry.SendCompleted(); break;
                case SearchBar bar: ((ISearchBarController)bar).OnSearchButtonPressed(); break;
            }
            return null;
        }

        void SetFocus(VisualElement element, VisualElement asking)
        {
            if (element == null)
            {
                if (focused == asking)
                {
                    focused = null;
                    asking.SetValueFromRenderer(IsFocusedKey, false);
                }
                return;
            }
            if (focused == element)
                return;
            var old = focused;
            focused = element;
            old?.SetValueFromRenderer(IsFocusedKey, false);
            element.SetValueFromRenderer(IsFocusedKey, true);
        }

        /// <summary>A dialog of the system's (not the app's), answered as the app's alerts are.</summary>
        public void Ask(string title, string message, string accept, string cancel, Action<bool> answer)
        {
            var dialog = new AlertArguments(title, message, accept, cancel);
            dialog.Result.Task.ContinueWith(t => answer(t.Result), System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
            alerts.Add(dialog);
        }

        string Answer(string text)
        {
            if (alerts.Count == 0)
                return "no alert to answer";
            var alert = alerts[0];
            switch (alert)
            {
                case AlertArguments a:
                    if (string.Equals(text, a.Accept, StringComparison.OrdinalIgnoreCase))
                        a.SetResult(true);
                    else if (string.Equals(text, a.Cancel, StringComparison.OrdinalIgnoreCase))
                        a.SetResult(false);
                    else
                        return "the alert has no button " + text;
                    break;
                case ActionSheetArguments s:
                    var button = s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
                    if (button == null)
                        return "the sheet has no button " + text;
                    s.SetResult(button);
                    break;
                case PromptArguments p:
                    p.SetResult(string.Equals(text, p.Cancel, StringComparison.OrdinalIgnoreCase) ? null : text);
                    break;
            }
            alerts.RemoveAt(0);
            return null;
        }

        string Back()
        {
            if (alerts.Count > 0)
            {
                switch (alerts[0])
                {
                    case AlertArguments a: a.SetResult(false); break;
                    case ActionSheetArguments s: s.SetResult(s.Cancel); break;
                    case PromptArguments p: p.SetResult(null); break;
                }
                alerts.RemoveAt(0);
                return null;
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    _ = PopupNavigation.Instance.PopAsync();
                return null;
            }
            var root = Root;
            if (root != null && root == Application.MainPage?.Navigation.ModalStack.LastOrDefault())
            {
                if (!root.SendBackButtonPressed())
                    _ = Application.MainPage.Navigation.PopModalAsync();
                return null;
            }
            if (root != null && !root.SendBackButtonPressed())
            {
                Console.WriteLine("[device] back on the first page: app closed");
                Closed = true;
            }
            return null;
        }

        string Menu()
        {
            var detail = Chain(Root).OfType<MasterDetailPage>().LastOrDefault();
            if (detail == null)
                return "this page has no menu";
            detail.IsPresented = !detail.IsPresented;
            return null;
        }

        #endregion
    }
}
