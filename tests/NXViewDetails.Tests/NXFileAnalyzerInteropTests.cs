/*
 * Runs the native analyzer on a temporary file of 1234 zero bytes and expects JSON with a single
 * size entry of 1234. After the file is deleted, it expects a FileNotFound error with the system
 * message, and for an empty path an ArgumentNullException.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NXViewDetails.Native;
using Xunit;

namespace NXViewDetails.Tests
{
    public class NXFileAnalyzerInteropTests
    {
        [Fact]
        public void AnalysisGivesTheJsonOrTheAnalyzersError()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[1234]);
            try
            {
                JToken root = JToken.Parse(NXFileAnalyzerInterop.AnalyzeFileToJson(path));
                Assert.Equal(1234, root["sizes"].Single()["size"].Value<long>());
            }
            finally
            {
                File.Delete(path);
            }

            // The finally block deleted the file, so the same path now names nothing.
            var error = Assert.Throws<NXFileAnalyzerError>(() => NXFileAnalyzerInterop.AnalyzeFileToJson(path));
            Assert.Equal((ErrorCode.FileNotFound, "No such file or directory"), (error.ErrorCode, error.Message));

            Assert.Throws<ArgumentNullException>(() => NXFileAnalyzerInterop.AnalyzeFileToJson(""));
        }
    }
}
