/*
 * Starts the program: the native analyzer turns the document named by the first argument into
 * JSON, and the main window opens with that JSON and the optional help page address. If analysis
 * throws, a localized error message is shown and the application ends.
 */
using System;
using System.Windows;
using NXViewDetails.Native;

namespace NXViewDetails
{
    /// <summary>
    /// The start: NXViewDetails.exe &lt;document path&gt; [help page address].
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string path = e.Args.Length > 0 ? e.Args[0] : null;
            string helpUri = e.Args.Length > 1 ? e.Args[1] : null;
            try
            {
                string json = NXFileAnalyzerInterop.AnalyzeFileToJson(path);
                new MainWindow(path, json, helpUri).Show();
            }
            catch (NXFileAnalyzerError error)
            {
                // The analyzer's own error code picks the message; any other exception falls
                // through to the generic analysis-failed text below.
                ShowAnalysisError(error.ErrorCode);
            }
            catch (Exception)
            {
                ShowAnalysisError(ErrorCode.AnalysisFailed);
            }
        }

        /// <summary>
        /// No window is open after a failed start, so the application is shut down here.
        /// </summary>
        private void ShowAnalysisError(ErrorCode errorCode)
        {
            // Only not-found and access-denied have their own text; every other code,
            // AnalysisFailed included, gets the generic one.
            string reason = errorCode switch
            {
                ErrorCode.FileNotFound => NXViewDetails.Properties.Resources.AnalysisError_FileNotFound,
                ErrorCode.AccessDenied => NXViewDetails.Properties.Resources.AnalysisError_AccessDenied,
                _ => NXViewDetails.Properties.Resources.AnalysisError_AnalysisFailed,
            };
            string message = NXViewDetails.Properties.Resources.AnalysisErrorHeading + Environment.NewLine + Environment.NewLine + reason;
            MessageBox.Show(message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            Shutdown();
        }
    }
}
