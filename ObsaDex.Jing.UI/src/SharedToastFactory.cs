/*
 * Builds the notices shown after a share finishes: a general shared toast, a first-capture toast
 * with paste instructions, and a clipboard error toast. Each builder picks its text the same way.
 * A File target or a Clipboard target gets a fixed resource string, and any other target is worded
 * by ShareReturnType and by whether a URL or embed code came back. All strings come from
 * application resources, and a URL is set on a toast only when the share returned one.
 */
using System.Windows;
using ObsaDex.Jing.Engine.CommunicationManager;

namespace ObsaDex.Jing.UI
{
    /// <summary>Class used to get proper communication toasts</summary>
    static internal class SharedToastFactory
    {
        static internal CaptureSharedToast GetCaptureSharedToast(Engine.ShareCompletedEventArgs args)
        {
            string message = string.Empty;
            CaptureSharedToast toast = new CaptureSharedToast();
            if (args.Document.ShareTarget == ObsaDex.Jing.Engine.ShareTargetType.File)
            {
                //Saved recording
                message = App.GetResourceString("CaptureSaved");
            }
            else if (args.Document.ShareTarget == ObsaDex.Jing.Engine.ShareTargetType.Clipboard)
            {
                //Recording copied to clipboard
                message = App.GetResourceString("ImageCopied");
            }
            else
            {
                //Normal case
                message = (string)Application.Current.FindResource("CaptureSharedTextBase");
                // This stays empty for return types other than Url, Embed and EmbedAndUrl, or when
                // the expected value is empty, which leaves only the base text.
                string typePart = string.Empty;

                switch (args.ReturnType)
                {
					case ShareReturnType.Url:
						if (!string.IsNullOrEmpty(args.Url))
						{
							typePart = App.GetResourceString("CaptureUrlReceived");
						}
						break;
					case ShareReturnType.Embed:
					case ShareReturnType.EmbedAndUrl:
						if (!string.IsNullOrEmpty(args.EmbedCode))
						{
							typePart = App.GetResourceString("EmbedCodeReceived");
						}
						break;
                }

                if (!string.IsNullOrEmpty(typePart))
                {
                    // Joins the two parts with one space, for example the base text followed by
                    // the CaptureUrlReceived string when a URL was returned.
                    message = string.Format("{0} {1}", message, typePart);
                }
            }

            // This check runs for every target, so a File or Clipboard toast still carries a URL
            // if the share returned one.
            if (!string.IsNullOrEmpty(args.Url))
            {
                toast.URL = args.Url;
            }
            toast.URLText = message;
            return toast;
        }

        static internal FirstCaptureToast GetFirstCaptureToast(Engine.ShareCompletedEventArgs args)
        {
            string message = string.Empty;
            string typePart = string.Empty;
            // The instructions are fetched for every target and are always set on the toast.
            string pastePart = App.GetResourceString("FirstCaptureInstructions");
            FirstCaptureToast toast = new FirstCaptureToast();
            if (args.Document.ShareTarget == ObsaDex.Jing.Engine.ShareTargetType.File)
            {
                //Saved recording
                message = App.GetResourceString("CaptureSaved");
            }
            else if (args.Document.ShareTarget == ObsaDex.Jing.Engine.ShareTargetType.Clipboard)
            {
                //Recording copied to clipboard
                message = App.GetResourceString("ImageCopied");
            }
            else
            {
                //Normal case
                message = App.GetResourceString("FirstCaptureBaseText");
                switch (args.ReturnType)
                {
                    case ShareReturnType.Url:
                        typePart = string.IsNullOrEmpty(args.Url) ? string.Empty : App.GetResourceString("FirstCaptureAppendText");
                        // Hidden rather than Collapsed keeps the text block's space in the layout.
                        // File and Clipboard targets leave its visibility unchanged.
                        toast._urlTextBlock.Visibility = string.IsNullOrEmpty(args.Url) ? Visibility.Hidden : Visibility.Visible;
                        break;
					case ShareReturnType.Embed:
					case ShareReturnType.EmbedAndUrl:
						typePart = string.IsNullOrEmpty(args.EmbedCode) ? string.Empty : App.GetResourceString("FirstCaptureAppendText");
                        // Visibility here follows the URL, not the embed code, so an embed share
                        // with no URL hides the link text.
                        toast._urlTextBlock.Visibility = string.IsNullOrEmpty(args.Url) ? Visibility.Hidden : Visibility.Visible;
						break;
                }

                if (!string.IsNullOrEmpty(typePart))
                {
                    message = string.Format("{0} {1}", message, typePart);
                }
                else
                {
                    // With no type part, the base text is closed with a period instead of gaining
                    // a second clause.
                    message += ".";
                }
            }

            if (!string.IsNullOrEmpty(args.Url))
            {
                toast.URL = args.Url;
            }
            toast.NotifyText = message;
            toast.PasteText = pastePart;
            return toast;
        }

        static internal ClipboardErrorToast GetClipboardErrorToast(Engine.ShareCompletedEventArgs args)
        {
            string message = string.Empty;
            string url = string.Empty;
            // File and Clipboard targets leave url empty, and return types not listed below leave
            // both message and url empty.
            if (args.Document.ShareTarget == ObsaDex.Jing.Engine.ShareTargetType.File)
            {
                //Saved recording
                message = App.GetResourceString("CaptureSavedClipboardError");
            }
            else if (args.Document.ShareTarget == ObsaDex.Jing.Engine.ShareTargetType.Clipboard)
            {
                //Recording copied to clipboard
                message = App.GetResourceString("ImageCopiedClipboardError");
            }
            else
            {
                //Normal case
                switch (args.ReturnType)
                {
                    case ShareReturnType.Url:
                        message = App.GetResourceString("CopyUrlToClipboardError");
                        url = args.Url;
                        break;
					case ShareReturnType.Embed:
					case ShareReturnType.EmbedAndUrl:
						message = App.GetResourceString("CopyEmbedCodeToClipboardError");
						// For embed shares, the toast's URL field carries the embed code rather
						// than a link.
						url = args.EmbedCode;
						break;
                }
            }
            return new ClipboardErrorToast()
            {
                URL = url,
                SummaryText = message,
            };
        }
    }
}
