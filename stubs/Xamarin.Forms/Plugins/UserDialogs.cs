// Stand-in for Acr.UserDialogs (not served here): alerts, confirmations, prompts and loading/progress lines,
// through the console platform.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Console;

namespace Acr.UserDialogs
{
    public enum MaskType { Gradient, Clear }

    public enum InputType { Default, Name }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
    }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        int PercentComplete { get; set; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null,
            CancellationToken cancellationToken = default(CancellationToken));
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null,
            string placeholder = "", InputType inputType = InputType.Default, CancellationToken cancellationToken = default(CancellationToken));
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();
    }

    // The dialogs that wait for the user read the next input line; at the end of input they decline.
    sealed class ConsoleUserDialogs : IUserDialogs
    {
        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            ConsolePlatform.ShowAlert(title, message);
            return new Shown();
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            okText = okText ?? "Ok";
            cancelText = cancelText ?? "Cancel";
            ConsolePlatform.Say($"[confirm] {ConsolePlatform.Join(title, message)} ({okText}/{cancelText})");
            var answer = ConsolePlatform.ReadAnswer();
            // The token is never observed here, unlike Acr.UserDialogs, which dismisses the dialog
            // when it is cancelled; only a trimmed answer equal to okText counts as yes.
            return Task.FromResult(answer != null && answer.Trim() == okText);
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null,
            string placeholder = "", InputType inputType = InputType.Default, CancellationToken cancellationToken = default(CancellationToken))
        {
            okText = okText ?? "Ok";
            cancelText = cancelText ?? "Cancel";
            ConsolePlatform.Say($"[prompt] {ConsolePlatform.Join(title, message)} ({okText}/{cancelText})");
            var answer = ConsolePlatform.ReadAnswer();
            // An empty line gives Ok false here, while in Acr.UserDialogs confirming an empty
            // field gives Ok true with empty text; placeholder and inputType are unused.
            return Task.FromResult(string.IsNullOrEmpty(answer) ? new PromptResult(false, "") : new PromptResult(true, answer));
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            // onCancel, cancelText and maskType are ignored, so no cancel choice exists, unlike
            // Acr.UserDialogs, which shows a cancel button that calls onCancel.
            return new ProgressLine("loading", title, show);
        }

        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            return new ProgressLine("progress", title, show);
        }
    }

    // An alert already printed: nothing is left to close.
    sealed class Shown : IDisposable
    {
        public void Dispose()
        {
        }
    }

    // A loading or progress dialog: a line when shown, one when its percentage changes, one when closed.
    sealed class ProgressLine : IProgressDialog
    {
        readonly string kind;
        int percent;

        internal ProgressLine(string kind, string title, bool show)
        {
            this.kind = kind;
            Title = title;
            if (show)
                Show();
        }

        public string Title { get; set; }
        public bool IsShowing { get; private set; }

        public int PercentComplete
        {
            get { return percent; }
            set
            {
                var clamped = Math.Max(0, Math.Min(100, value));
                if (clamped == percent)
                    return;
                percent = clamped;
                if (IsShowing && kind == "progress")
                    ConsolePlatform.Say($"[progress] {percent}%");
            }
        }

        public void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            ConsolePlatform.Say(kind == "progress" ? $"[progress] {Title} {percent}%" : $"[loading] {Title}");
        }

        public void Hide()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            ConsolePlatform.Say($"[{kind}] done");
        }

        public void Dispose() => Hide();
    }
}
