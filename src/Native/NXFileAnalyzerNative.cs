using System;
using System.Runtime.InteropServices;

namespace NXViewDetails.Native {
    /// <summary>
    /// Integer results from GetAnalysisResult are cast straight to this enum, so these values must
    /// match the native codes. Any value other than Success makes AnalyzeFileToJson throw. An
    /// unlisted code still casts, as an unnamed value.
    /// </summary>
    public enum ErrorCode : int {
        Success = 0,
        InvalidHandle = 1,
        AnalysisFailed = 2,
        FileNotFound = 3,
        AccessDenied = 4,
    }

    /// <summary>
    /// Direct access to the native API.
    /// </summary>
    internal static class NativeMethods {
        /// <summary>
        /// The library is loaded by file name when the first entry point is called. Every import
        /// uses the Cdecl calling convention, which must match the native exports.
        /// </summary>
        private const string DllName = @"NXFileAnalyzer.dll";

        /// <summary>
        /// Initialize the analyer.
        /// </summary>
        [DllImport(DllName, EntryPoint = "InitAnalyzer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void InitAnalyzer();

        /// <summary>
        /// Shut down the analyzer. No more API calls after this are permitted.
        /// </summary>
        [DllImport(DllName, EntryPoint = "ShutdownAnalyzer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ShutdownAnalyzer();

        /// <summary>
        /// Start a file analysis. Returns a handle to the results.
        /// </summary>
        [DllImport(DllName, EntryPoint = "AnalyzeFile", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern ulong AnalyzeFile([MarshalAs(UnmanagedType.LPWStr)] string pwszPath);

        /// <summary>
        /// Get the error message for an analysis.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GetAnalysisErrorMessage", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nuint GetAnalysisErrorMessage(ulong hRes, [Out]byte[] pBuffer, nuint cchBuffer);

        /// <summary>
        /// Get analysis results as JSON
        /// </summary>
        [DllImport(DllName, EntryPoint = "GetAnalysisJson", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nuint GetAnalysisJson(ulong hRes, [Out]byte[] pBuffer, nuint cchBuffer);

        /// <summary>
        /// Check if the analysis was successful.
        /// </summary>
        [DllImport(DllName, EntryPoint = "GetAnalysisResult", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetAnalysisResult(ulong hRes);

        /// <summary>
        /// Release an analysis result.
        /// </summary>
        [DllImport(DllName, EntryPoint = "FreeAnalysisResult", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FreeAnalysisResult(ulong hRes);
    }

}
