// Part of the phone stand-in: the current page as text, with its controls numbered, and the
// commands that act on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Mellavio.TM;
using Mellavio.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Mellavio.Phone
{
    public sealed class Screen
    {
        private readonly PhonePlatform platform;
        private readonly List<Element> controls = new List<Element>();

        public Screen(PhonePlatform platform)
        {
            this.platform = platform;
        }

        /// <summary>
        /// Waits until the UI thread has no queued work and no async-void operation runs (or one
        /// waits on an open alert), then prints the page.
        /// </summary>
        public string Print()
        {
            WaitForIdle();
            string text = null;
            platform.Ui.Run(() => text = Render());
            return text;
        }

        private void WaitForIdle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            int quiet = 0;
            // A camera that looks at something delivers frames on its own timer: a few frames'
            // time is let pass so that what they show is on screen.
            bool camera = BarcodeScanner.Mobile.Camera.Image != null && platform.CurrentPage is Mellavio.Core.Pages.ScanPage;
            int needed = camera ? (int)(4 * BarcodeScanner.Mobile.CameraView.FrameInterval.TotalMilliseconds / 20) : 3;
            while (quiet < needed && DateTime.UtcNow < deadline)
            {
                bool settled = platform.Ui.IsIdle || (platform.Ui.IsQueueEmpty && platform.Alerts.Count > 0);
                quiet = settled ? quiet + 1 : 0;
                Thread.Sleep(20);
            }
        }

        private string Render()
        {
            controls.Clear();
            var sb = new StringBuilder();
            var page = platform.CurrentPage;
            sb.AppendLine($"---- {page?.GetType().Name} ----");
            if (page is ContentPage content && content.Content != null)
            {
                Walk(content.Content, sb, "");
            }
            foreach (var alert in platform.Alerts.Take(1))
            {
                sb.AppendLine($"ALERT {alert.Title}: {alert.Message}");
                sb.AppendLine("  choices: " + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(c => c != null)));
            }
            lock (platform.Events)
            {
                foreach (var e in platform.Events)
                    sb.AppendLine("* " + e);
                platform.Events.Clear();
            }
            return sb.ToString();
        }

        private int Number(Element element)
        {
            controls.Add(element);
            return controls.Count;
        }

        private void Walk(Element element, StringBuilder sb, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            switch (element)
            {
                case DefaultHeaderView header:
                    sb.AppendLine($"{indent}== {header.Title} ==");
                    foreach (var button in header.Descendants().OfType<Button>().Where(b => b.IsVisible))
                        Walk(button, sb, indent);
                    return;
                case Label label:
                    string text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                        sb.AppendLine($"{indent}{text}");
                    return;
                case Button button:
                    string caption = !string.IsNullOrWhiteSpace(button.Text) ? button.Text.Trim() : $"<{(button.ImageSource as FileImageSource)?.File}>";
                    string colour = button.BackgroundColor == Constants.Colors.Error ? " (error colour)" : "";
                    sb.AppendLine($"{indent}[{Number(button)}] button {caption}{colour}{(button.IsEnabled ? "" : " (disabled)")}");
                    return;
                case Entry entry:
                    string shown = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                    sb.AppendLine($"{indent}[{Number(entry)}] entry {Value(shown, entry.Placeholder)}{(entry.IsEnabled ? "" : " (disabled)")}");
                    return;
                case Editor editor:
                    sb.AppendLine($"{indent}[{Number(editor)}] editor {Value(editor.Text, editor.Placeholder)}{(editor.IsEnabled ? "" : " (disabled)")}");
                    return;
                case Picker picker:
                    var items = picker.ItemsSource?.Cast<object>().ToList() ?? picker.Items.Cast<object>().ToList();
                    sb.AppendLine($"{indent}[{Number(picker)}] picker: {Display(picker, picker.SelectedItem) ?? "(none)"}{(picker.IsEnabled ? "" : " (disabled)")}");
                    sb.AppendLine($"{indent}    choices: " + string.Join(", ", items.Select((item, i) => $"{i + 1} {Display(picker, item)}")));
                    return;
                case NullableDatePicker nullable:
                    sb.AppendLine($"{indent}[{Number(nullable)}] date {(nullable.NullableDate.HasValue ? nullable.NullableDate.Value.ToString("MM/dd/yyyy") : "(empty)")}{(nullable.IsEnabled ? "" : " (disabled)")}");
                    return;
                case DatePicker date:
                    sb.AppendLine($"{indent}[{Number(date)}] date {date.Date:MM/dd/yyyy}{(date.IsEnabled ? "" : " (disabled)")}");
                    return;
                case ListView list:
                    WalkList(list, sb, indent);
                    return;
                case BarcodeScanner.Mobile.CameraView camera:
                    sb.AppendLine($"{indent}{Camera.Describe(camera)}");
                    return;
            }

            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                string what = element is Image image ? $"image <{(image.Source as FileImageSource)?.File}>" : "tap";
                sb.AppendLine($"{indent}[{Number(element)}] {what}");
                indent += "    ";
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, sb, indent);
        }

        private void WalkList(ListView list, StringBuilder sb, string indent)
        {
            var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            sb.AppendLine($"{indent}list ({items.Count} rows)");
            for (int i = 0; i < items.Count; i++)
            {
                var cell = list.TemplatedItems[i];
                sb.AppendLine($"{indent}  [{Number(cell)}] row {i + 1}");
                if (cell is ViewCell viewCell && viewCell.View != null)
                    Walk(viewCell.View, sb, indent + "    ");
                else if (cell is TextCell textCell)
                    sb.AppendLine($"{indent}    {textCell.Text}");
            }
        }

        private static string Value(string text, string placeholder) =>
            !string.IsNullOrEmpty(text) ? $"'{text}'" : $"<{placeholder}>";

        private static string Display(Picker picker, object item)
        {
            if (item == null)
                return null;
            if (picker.ItemDisplayBinding is Binding binding)
            {
                var property = item.GetType().GetProperty(binding.Path);
                return property?.GetValue(item)?.ToString();
            }
            return item.ToString();
        }

        /// <summary>Carries out one command; returns false for quit.</summary>
        public bool Do(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return true;
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "network":
                    Xamarin.Essentials.Connectivity.NetworkAccess = parts[1] == "off" ? Xamarin.Essentials.NetworkAccess.None : Xamarin.Essentials.NetworkAccess.Internet;
                    return true;
                case "camera-permission":
                    Xamarin.Essentials.Permissions.Camera.CurrentStatus = parts[1] == "deny" ? Xamarin.Essentials.PermissionStatus.Denied : Xamarin.Essentials.PermissionStatus.Granted;
                    return true;
                case "camera":
                    var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).ToList();
                    Camera.LookAt(words[0] == "none" ? null : words[0] == "label" ? Camera.MakeLabels(words.Skip(1)) : string.Join(" ", words));
                    return true;
                case "answer":
                    string choice = line.Trim().Substring("answer".Length).Trim();
                    platform.Ui.Run(() => Answer(choice));
                    return true;
                case "back":
                    platform.Ui.Run(() =>
                    {
                        if (!platform.Back())
                            Console.WriteLine("(back: the app would close)");
                    });
                    return true;
            }

            var control = controls.ElementAtOrDefault(int.Parse(parts[1]) - 1) ?? throw new ArgumentException("no control " + parts[1]);
            platform.Ui.Run(() => Act(parts[0], control, parts.Length > 2 ? parts[2] : ""));
            return true;
        }

        private void Answer(string choice)
        {
            var alert = platform.Alerts.FirstOrDefault() ?? throw new InvalidOperationException("no alert is open");
            bool accept = string.Equals(alert.Accept, choice, StringComparison.OrdinalIgnoreCase);
            if (!accept && !string.Equals(alert.Cancel, choice, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("the alert offers no " + choice);
            platform.Alerts.RemoveAt(0);
            alert.SetResult(accept);
        }

        private static void Act(string command, Element control, string argument)
        {
            switch (command, control)
            {
                case ("tap", Button button):
                    if (button.IsEnabled)
                        ((IButtonController)button).SendClicked();
                    break;
                case ("tap", Cell cell):
                    var list = (ListView)cell.Parent;
                    list.NotifyRowTapped(list.TemplatedItems.IndexOf(cell), cell);
                    break;
                // Every tap recognizer fires on one tap, whatever its NumberOfTapsRequired. On a
                // device, a recognizer that needs two taps waits for a double tap.
                case ("tap", View view):
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(view);
                    break;
                case ("type", Entry entry):
                    // The whole text is set at once, so TextChanged fires once rather than once
                    // per keystroke as typing on a device does.
                    entry.Text = argument;
                    entry.SendCompleted();
                    break;
                case ("type", Editor editor):
                    editor.Text = argument;
                    editor.SendCompleted();
                    break;
                case ("pick", Picker picker):
                    picker.SelectedIndex = int.Parse(argument) - 1;
                    break;
                case ("date", NullableDatePicker nullable):
                    if (argument == "none")
                        nullable.OnClear();
                    else
                    {
                        nullable.Date = DateTime.ParseExact(argument, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                        nullable.OnDone();
                    }
                    break;
                case ("date", DatePicker date):
                    date.Date = DateTime.ParseExact(argument, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new ArgumentException($"can't {command} that control");
            }
        }
    }
}
