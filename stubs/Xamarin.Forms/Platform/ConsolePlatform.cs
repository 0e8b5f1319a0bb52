// Stand-in for the phone's screen and touch (Xamarin.Forms' Android platform is not served here): the console platform.
//
// ConsolePlatform.Run(criarApp, entrada, saida) makes the app on one UI thread (the calling thread, with its own
// SynchronizationContext), shows its screen, then reads commands from entrada, one a line, until the input ends.
// After each command it runs the app's pending work (posted continuations, async void handlers, whose
// OperationStarted/OperationCompleted are counted, and BeginInvokeOnMainThread) until none is left, at most
// TimeLimit (30 s), then prints the screen. An exception from app code is printed as one line and the run goes on.
//
// Output, written to saida:
//   > LINE                               each command read (and each answer a dialog reads) is echoed
//   === TITLE ===                        the screen: a page; "=== popup: TITLE ===" for the top popup (shown instead
//                                        of the page under it), "=== menu: TITLE ===" for a presented master;
//                                        "(no title)" when there is none
//   toolbar: A | B                       primary toolbar items (text, else icon)
//   more: C | D                          secondary toolbar items
//   then each visible element, in order:
//   TEXT                                 a label with text (a label with tap gestures ends with "  [tap NAME]")
//   [entry NAME] "TEXT" (placeholder: P) an entry; [search NAME] … a search bar
//   [button TEXT]                        a button by its text, else its x:Name, else its image
//   [date NAME] dd/MM/yyyy               a date picker
//   [switch NAME] on|off                 a switch
//   [list NAME] N rows                   a list, then one line a row: "  I: TEXT | TEXT" (its cell's label texts)
//   [chart NAME]                         a chart view, then "  LABEL: VALUELABEL" an entry ("(empty)" without any)
//   [plot NAME] TITLE                    a plot view, then "  SERIES: V | V" a series
//   [tap NAME]                           another view with tap gestures
//   an element that can't be used ends with " (disabled)"; the screen ends with an empty line.
// Lines printed when they happen:
//   [alert] TITLE: MESSAGE               Page.DisplayAlert and UserDialogs.Alert ("[alert] MESSAGE" without title)
//   [confirm] TITLE: MESSAGE (OK/CANCEL) ConfirmAsync; the next input line is the answer: OK accepts
//   [prompt] TITLE: MESSAGE (OK/CANCEL)  PromptAsync; the next input line is the text typed; empty cancels
//   [loading] TITLE  …  [loading] done   UserDialogs.Loading shown and closed
//   [progress] TITLE 0%  [progress] N%  [progress] done   UserDialogs.Progress and its PercentComplete
//   [phone] dialling NUMBER              the phone dialer
//   [error] TYPE: MESSAGE                an exception thrown by the app's code
//   [timeout] the app was still busy after N s
// Blank input lines are skipped.
// Commands (a command acts only on a visible, enabled element of the screen shown; a wrong one prints a short
// message, changes nothing and prints no screen):
//   type NAME TEXT | click TEXT|NAME | toolbar TEXT|NAME | tap NAME | select NAME N | date NAME dd/MM/yyyy |
//   toggle NAME | menu | back | show
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microcharts.Forms;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Xamarin.Forms.Platform.Console
{
    public static class ConsolePlatform
    {
        static TextWriter output;
        static TextReader input;
        static UiSynchronizationContext context;
        static int hungOperations;

        // How long the pump waits for the app's pending work after a command.
        public static TimeSpan TimeLimit { get; set; } = TimeSpan.FromSeconds(30);

        internal static SynchronizationContext UiContext => context;

        static TextWriter Out => output ?? System.Console.Out;

        public static void Run(Func<Application> criarApp, TextReader entrada, TextWriter saida)
        {

            var previous = SynchronizationContext.Current;
            context = new UiSynchronizationContext(Thread.CurrentThread);
            output = TextWriter.Synchronized(saida);
            input = entrada;
            hungOperations = 0;
            MessagingCenter.Reset();
            PopupNavigation.Reset();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                Application app = null;
                Application.DeferAppearing = true;
                try
                {
                    app = criarApp();
                }
                catch (Exception e)
                {
                    ShowError(e);
                }
                finally
                {
                    Application.DeferAppearing = false;
                }
                if (app == null)
                {
                    Say("[error] the app was not made");
                    return;
                }
                Application.Current = app;
                Guarded(() => app.MainPage?.SendAppearing());
                Pump();
                PrintScreen();

                string line;
                while ((line = entrada.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    Say("> " + line);
                    var acted = true;
                    Guarded(() => acted = Execute(line));
                    if (!acted)
                        continue;
                    Pump();
                    PrintScreen();
                }
            }
            finally
            {
                output.Flush();
                SynchronizationContext.SetSynchronizationContext(previous);
                context = null;
                output = null;
                input = null;
            }
        }

        // ---- what the stand-ins print and read --------------------------------------------------------------

        internal static void Say(string line)
        {
            Out.WriteLine(OneLine(line));
            Out.Flush();
        }

        internal static string Join(string title, string message)
        {
            if (string.IsNullOrEmpty(title)) return message ?? "";
            if (string.IsNullOrEmpty(message)) return title;
            return title + ": " + message;
        }

        internal static void ShowAlert(string title, string message)
        {
            Say("[alert] " + Join(title, message));
        }

        // The next input line, for a dialog that waits for the user; null at the end of input.
        internal static string ReadAnswer()
        {
            var line = input?.ReadLine();
            if (line != null)
                Say("> " + line);
            return line;
        }

        static void ShowError(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
                e = e.InnerException;
            Say($"[error] {e.GetType().Name}: {e.Message}");
        }

        static string OneLine(string text)
        {
            return (text ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
        }

        static void Guarded(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ShowError(e);
            }
        }

        static void Pump()
        {
            var idle = context.RunUntilIdle(TimeLimit, ShowError, ref hungOperations);
            if (!idle)
                Say($"[timeout] the app was still busy after {TimeLimit.TotalSeconds:0} s");
        }

        // ---- the screen ---------------------------------------------------------------------------------------

        static Page Shown(out string kind)
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                kind = "popup";
                return popups[popups.Count - 1];
            }
            kind = null;
            var page = Application.Current?.MainPage;
            while (true)
            {
                if (page is NavigationPage navigation && navigation.CurrentPage != null)
                    page = navigation.CurrentPage;
                else if (page is MasterDetailPage masterDetail && masterDetail.IsPresented && masterDetail.Master != null)
                {
                    kind = "menu";
                    page = masterDetail.Master;
                }
                else if (page is MasterDetailPage withDetail && withDetail.Detail != null)
                    page = withDetail.Detail;
                else
                    return page;
            }
        }

        static NavigationPage ShownNavigation()
        {
            var page = Application.Current?.MainPage;
            if (page is MasterDetailPage masterDetail)
                page = masterDetail.Detail;
            return page as NavigationPage;
        }

        static IEnumerable<(Element Element, bool Enabled)> Walk(Element element, bool enabled)
        {
            foreach (var child in element.LogicalChildren.ToList())
            {
                if (child == null || child is Page)
                    continue;
                var visual = child as VisualElement;
                if (visual != null && !visual.IsVisible)
                    continue;
                var on = enabled && (visual == null || visual.IsEnabled);
                yield return (child, on);
                if (!(child is ListView))
                    foreach (var inner in Walk(child, on))
                        yield return inner;
            }
        }

        static void PrintScreen()
        {
            var page = Shown(out var kind);
            var lines = new List<string>();
            if (page == null)
            {
                lines.Add("=== (no page) ===");
            }
            else
            {
                var head = new List<string>();
                if (kind != null) head.Add(kind);
                if (!string.IsNullOrEmpty(page.Title)) head.Add(page.Title);
                lines.Add("=== " + (head.Count == 0 ? "(no title)" : string.Join(": ", head)) + " ===");
                var primary = page.ToolbarItems.Where(t => t.Order != ToolbarItemOrder.Secondary).Select(ItemLabel).ToList();
                var secondary = page.ToolbarItems.Where(t => t.Order == ToolbarItemOrder.Secondary).Select(ItemLabel).ToList();
                if (primary.Count > 0) lines.Add("toolbar: " + string.Join(" | ", primary));
                if (secondary.Count > 0) lines.Add("more: " + string.Join(" | ", secondary));
                foreach (var (element, enabled) in Walk(page, true))
                    Describe(element, enabled, lines);
            }
            lines.Add("");
            foreach (var line in lines)
                Out.WriteLine(line);
            Out.Flush();
        }

        static string ItemLabel(ToolbarItem item)
        {
            return !string.IsNullOrEmpty(item.Text) ? item.Text : item.Icon ?? "";
        }

        static void Describe(Element element, bool enabled, List<string> lines)
        {
            var off = enabled ? "" : " (disabled)";
            var name = element.StyleId;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        lines.Add(OneLine(label.Text) + (Tappable(label) && name != null ? $"  [tap {name}]" : ""));
                    else if (Tappable(label) && name != null)
                        lines.Add($"[tap {name}]");
                    break;
                case Entry entry:
                    lines.Add($"[entry {name}] \"{OneLine(entry.Text)}\"" + Placeholder(entry.Placeholder) + off);
                    break;
                case SearchBar search:
                    lines.Add($"[search {name}] \"{OneLine(search.Text)}\"" + Placeholder(search.Placeholder) + off);
                    break;
                case Button button:
                    lines.Add($"[button {ButtonLabel(button)}]" + off);
                    break;
                case DatePicker picker:
                    lines.Add($"[date {name}] {picker.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}" + off);
                    break;
                case Switch toggle:
                    lines.Add($"[switch {name}] {(toggle.IsToggled ? "on" : "off")}" + off);
                    break;
                case ListView list:
                    lines.Add($"[list {name}] {list.Items.Count} {(list.Items.Count == 1 ? "row" : "rows")}" + off);
                    for (int i = 0; i < list.Items.Count; i++)
                        lines.Add($"  {i}: {RowText(list.Items[i], list.Cells[i])}");
                    break;
                case ChartView chart:
                    var entries = chart.Chart?.Entries?.ToList() ?? new List<Microcharts.Entry>();
                    lines.Add($"[chart {name}]" + (entries.Count == 0 ? " (empty)" : ""));
                    foreach (var entry in entries)
                        lines.Add($"  {OneLine(entry.Label)}: {OneLine(entry.ValueLabel)}");
                    break;
                case PlotView plot:
                    lines.Add($"[plot {name}]" + (plot.Model == null ? " (empty)" : " " + OneLine(plot.Model.Title)));
                    if (plot.Model != null)
                        foreach (var series in plot.Model.Series)
                            lines.Add($"  {SeriesText(series)}");
                    break;
                case View view when Tappable(view) && name != null:
                    lines.Add($"[tap {name}]" + off);
                    break;
            }
        }

        static string Placeholder(string placeholder)
        {
            return string.IsNullOrEmpty(placeholder) ? "" : $" (placeholder: {OneLine(placeholder)})";
        }

        static string ButtonLabel(Button button)
        {
            if (!string.IsNullOrEmpty(button.Text)) return OneLine(button.Text);
            if (!string.IsNullOrEmpty(button.StyleId)) return button.StyleId;
            return button.Image ?? "";
        }

        static bool Tappable(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        static string RowText(object item, Cell cell)
        {
            if (cell == null)
                return OneLine(item?.ToString());
            var texts = new List<string>();
            foreach (var (element, _) in Walk(cell, true))
                if (element is Label label && !string.IsNullOrEmpty(label.Text))
                    texts.Add(OneLine(label.Text));
            return string.Join(" | ", texts);
        }

        static string SeriesText(OxyPlot.Series.Series series)
        {
            var title = string.IsNullOrEmpty(series.Title) ? series.GetType().Name : series.Title;
            if (series is ColumnSeries columns)
                return title + ": " + string.Join(" | ", columns.Items.Select(i => i.Value.ToString(CultureInfo.CurrentCulture)));
            return title;
        }

        // ---- the commands -------------------------------------------------------------------------------------

        // Acts on the screen shown; false (after a short message) when the command can't be carried out.
        static bool Execute(string line)
        {
            var space = line.IndexOf(' ');
            var command = (space < 0 ? line : line.Substring(0, space)).Trim().ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1);
            var argument = rest.Trim();
            switch (command)
            {
                case "show":
                    return true;
                case "type":
                    return Type(rest);
                case "click":
                    return Click(argument);
                case "toolbar":
                    return Toolbar(argument);
                case "tap":
                    return Tap(argument);
                case "select":
                    return Select(argument);
                case "date":
                    return Date(argument);
                case "toggle":
                    return Toggle(argument);
                case "menu":
                    return Menu();
                case "back":
                    return Back();
                default:
                    return Refuse($"unknown command: {command} (type, click, toolbar, tap, select, date, toggle, menu, back, show)");
            }
        }

        static bool Refuse(string message)
        {
            Say(message);
            return false;
        }

        static List<(Element Element, bool Enabled)> Elements()
        {
            var page = Shown(out _);
            return page == null ? new List<(Element, bool)>() : Walk(page, true).ToList();
        }

        // The named element of kind T on the screen; a message when it is missing or disabled.
        static T Find<T>(string name, string what, Func<T, bool> fits = null) where T : Element
        {
            var found = Elements().Where(e => e.Element is T t && (fits != null ? fits(t) : t.StyleId == name)).ToList();
            if (found.Count == 0)
            {
                Say($"no {what} \"{name}\" on this screen");
                return null;
            }
            var usable = found.FirstOrDefault(e => e.Enabled);
            if (usable.Element == null)
            {
                Say($"\"{name}\" is disabled");
                return null;
            }
            return (T)usable.Element;
        }

        static bool Type(string rest)
        {
            var space = rest.IndexOf(' ');
            var name = (space < 0 ? rest : rest.Substring(0, space)).Trim();
            var text = space < 0 ? "" : rest.Substring(space + 1);
            if (name.Length == 0)
                return Refuse("usage: type NAME TEXT");
            var field = Find<InputView>(name, "entry or search bar");
            if (field == null)
                return false;
            field.Text = text;
            return true;
        }

        static bool Click(string label)
        {
            if (label.Length == 0)
                return Refuse("usage: click TEXT|NAME");
            var buttons = Elements().Where(e => e.Element is Button).ToList();
            var match = buttons.Where(e => ((Button)e.Element).Text == label).ToList();
            if (match.Count == 0) match = buttons.Where(e => e.Element.StyleId == label).ToList();
            if (match.Count == 0) match = buttons.Where(e => ButtonLabel((Button)e.Element) == label).ToList();
            if (match.Count == 0)
                return Refuse($"no button \"{label}\" on this screen");
            var usable = match.FirstOrDefault(e => e.Enabled);
            if (usable.Element == null)
                return Refuse($"\"{label}\" is disabled");
            ((Button)usable.Element).SendClicked();
            return true;
        }

        static bool Toolbar(string label)
        {
            if (label.Length == 0)
                return Refuse("usage: toolbar TEXT|NAME");
            var page = Shown(out _);
            var items = page?.ToolbarItems.ToList() ?? new List<ToolbarItem>();
            var item = items.FirstOrDefault(t => t.Text == label)
                ?? items.FirstOrDefault(t => t.Text != null && WithoutExtension(t.Text) == label)
                ?? items.FirstOrDefault(t => string.IsNullOrEmpty(t.Text) && t.Icon == label);
            if (item == null)
                return Refuse($"no toolbar item \"{label}\" on this screen");
            item.Activate();
            return true;
        }

        static string WithoutExtension(string text)
        {
            var dot = text.LastIndexOf('.');
            return dot > 0 ? text.Substring(0, dot) : text;
        }

        static bool Tap(string name)
        {
            if (name.Length == 0)
                return Refuse("usage: tap NAME");
            var view = Find<View>(name, "element with tap gestures", v => v.StyleId == name && Tappable(v));
            if (view == null)
                return false;
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                tap.SendTapped(view);
            return true;
        }

        static bool Select(string argument)
        {
            var parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2 || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var row))
                return Refuse("usage: select NAME N");
            var list = Find<ListView>(parts[0], "list");
            if (list == null)
                return false;
            if (row >= list.Items.Count)
                return Refuse($"no row {row} in list \"{parts[0]}\" ({list.Items.Count} rows)");
            list.TapRow(row);
            return true;
        }

        static bool Date(string argument)
        {
            var parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                return Refuse("usage: date NAME dd/MM/yyyy");
            if (!DateTime.TryParseExact(parts[1], "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return Refuse($"not a date: {parts[1]} (dd/MM/yyyy)");
            var picker = Find<DatePicker>(parts[0], "date picker");
            if (picker == null)
                return false;
            picker.Date = date;
            return true;
        }

        static bool Toggle(string name)
        {
            if (name.Length == 0)
                return Refuse("usage: toggle NAME");
            var toggle = Find<Switch>(name, "switch");
            if (toggle == null)
                return false;
            toggle.IsToggled = !toggle.IsToggled;
            return true;
        }

        static bool Menu()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0 || !(Application.Current?.MainPage is MasterDetailPage masterDetail) || masterDetail.Master == null)
                return Refuse("no menu on this screen");
            masterDetail.IsPresented = !masterDetail.IsPresented;
            return true;
        }

        static bool Back()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAsync();
                return true;
            }
            if (Application.Current?.MainPage is MasterDetailPage masterDetail && masterDetail.IsPresented)
            {
                masterDetail.IsPresented = false;
                return true;
            }
            var navigation = ShownNavigation();
            if (navigation == null || navigation.Stack.Count <= 1)
                return Refuse("nothing to go back to");
            navigation.PopAsync();
            return true;
        }
    }

    // The UI thread's SynchronizationContext: posted work waits in a queue that the pump runs.
    sealed class UiSynchronizationContext : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly Thread uiThread;
        int operations;

        internal UiSynchronizationContext(Thread uiThread)
        {
            this.uiThread = uiThread;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue((d, state));
                Monitor.PulseAll(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == uiThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
                if (error != null)
                    throw new TargetInvocationException(error);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            lock (gate)
                Monitor.PulseAll(gate);
        }

        // Runs the queue until it is empty and no async void method is under way (those found hung by an earlier
        // time-out, counted in hung, are not waited for again). False when the time limit ran out first.
        internal bool RunUntilIdle(TimeSpan limit, Action<Exception> onError, ref int hung)
        {
            var deadline = DateTime.UtcNow + limit;
            while (true)
            {
                (SendOrPostCallback Callback, object State) work;
                lock (gate)
                {
                    while (queue.Count == 0)
                    {
                        var running = Volatile.Read(ref operations);
                        if (running < hung)
                            hung = running;
                        if (running <= hung)
                            return true;
                        var left = deadline - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero)
                        {
                            hung = running;
                            return false;
                        }
                        Monitor.Wait(gate, left);
                    }
                    if (DateTime.UtcNow > deadline)
                    {
                        hung = Volatile.Read(ref operations);
                        return false;
                    }
                    work = queue.Dequeue();
                }
                try
                {
                    work.Callback(work.State);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }
    }
}
