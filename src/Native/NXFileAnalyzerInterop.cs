/*
 * Wraps the native analyzer's handle-based API in one call that returns an analysis as a JSON
 * string. The static constructor initializes the native analyzer before the first analysis and
 * registers its shutdown at process exit. Each analysis gets a result handle and reads its status.
 * It then either throws NXFileAnalyzerError with the native code and message, or copies out the
 * JSON, freeing the handle in both cases.
 */
using System;
using System.Text;



namespace NXViewDetails.Native {

    /// <summary>
    /// Exception thrown when file analysis goes wrong.
    /// </summary>
    public class NXFileAnalyzerError : Exception
    {
        public NXFileAnalyzerError() { }

        public NXFileAnalyzerError(string message)
            : base(message) { }

        public NXFileAnalyzerError(string message, Exception innerException)
            : base(message, innerException) { }

        public NXFileAnalyzerError(ErrorCode err, string message) : base(message) {
            this.ErrorCode = err;
        }

        public ErrorCode ErrorCode { get; }
    }

    /// <summary>
    /// Helpers for accessing native API.
    /// </summary>
    public static class NXFileAnalyzerInterop {

        static NXFileAnalyzerInterop() {
            // Init on first use.
            NativeMethods.InitAnalyzer();
            // Shutdown waits for process exit, so analyses can run until then; no native call may
            // follow it.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { NativeMethods.ShutdownAnalyzer(); };
        }

        public static string AnalyzeFileToJson(string path) {
            // pre-checks
            if (String.IsNullOrEmpty(path)) {
                // An empty path is rejected with the same exception as a null one.
                throw new ArgumentNullException(nameof(path));
            }

            // common macchinery to get data from native api.
            ulong hRes = NativeMethods.AnalyzeFile(path);
            try {
                // check result
                ErrorCode analysisErrorCode = (ErrorCode)NativeMethods.GetAnalysisResult(hRes);
                if (analysisErrorCode != ErrorCode.Success) {
                    // First call of a two-call pattern: a null buffer with zero capacity returns
                    // the size that the second call fills.
                    ulong bufferSize = NativeMethods.GetAnalysisErrorMessage(hRes, null, UIntPtr.Zero);
                    byte[] bytes = new byte[bufferSize];
                    NativeMethods.GetAnalysisErrorMessage(hRes, bytes, (UIntPtr)bufferSize);
                    string error = Encoding.UTF8.GetString(bytes);
                    throw new NXFileAnalyzerError(analysisErrorCode, error);
                }
                ulong size = NativeMethods.GetAnalysisJson(hRes, null, UIntPtr.Zero);
                byte[] resultBytes = new byte[size];
                NativeMethods.GetAnalysisJson(hRes, resultBytes, (UIntPtr)size);
                return Encoding.UTF8.GetString(resultBytes);
            } finally {
                // Runs both on success and after the throw above, so the handle is released once
                // on every path.
                NativeMethods.FreeAnalysisResult(hRes);
            }
        }
    }
}
