/*
 * Drives the IODD checker wrapper against a stub checker program: a good and a truncated IODD,
 * writing a stamp and then checking only its CRC, a missing file, an unset checker path, and
 * reading checker versions. The constructor points both static checker paths at the stub before
 * every test. Each test copies the sample IODD into a temp folder, so stamping never touches the
 * shared data file.
 */
using System.IO;
using IODDCheckerWrapper;
using IODDCheckerWrapper.Types;
using Xunit;

namespace SolvoTra.Tests.IODDCheckerWrapperTests
{
    public class IODDCheckerTests
    {
        public IODDCheckerTests()
        {
            // The paths are static, so they stay set for later tests in the same process. The
            // V1.1.3 path is never set here, and the missing-checker case relies on that.
            IODDChecker.IoddV11CheckerPath = TestPaths.Stub("IODDChecker");
            IODDChecker.IoddV101CheckerPath = TestPaths.Stub("IODDChecker");
        }

        private static string CopyIodd(string name, string content = null)
        {
            string path = Path.Combine(TestPaths.TempFolder(), name);
            File.WriteAllText(path, content ?? File.ReadAllText(TestPaths.Data("003", "Mini-Device-IODD1.1.xml")));
            return path;
        }

        [Fact]
        public void ValidateAWellFormedAndAMalformedIodd()
        {
            Assert.Equal(CheckerResult.Ok, IODDChecker.Validate(CopyIodd("Mini-IODD1.1.xml"), CheckerProperties.Default, false, out string message));
            Assert.Contains("valid", message);

            Assert.Equal(CheckerResult.NotWellFormedError, IODDChecker.Validate(CopyIodd("Bad-IODD1.1.xml", "<IODevice><Stamp>"), CheckerProperties.Default, false, out _));
        }

        [Fact]
        public void StampIsWrittenAndThenChecked()
        {
            string path = CopyIodd("Mini-IODD1.1.xml");

            // Order matters: the fresh copy has no stamp, so a CRC-only check fails until the
            // WriteStamp run has written one into the same file.
            Assert.Equal(CheckerResult.StampNotValid, IODDChecker.Validate(path, new CheckerProperties { CrcOnly = true }, false, out _));
            Assert.Equal(CheckerResult.Ok, IODDChecker.Validate(path, new CheckerProperties { WriteStamp = true }, false, out _));
            Assert.Equal(CheckerResult.Ok, IODDChecker.Validate(path, new CheckerProperties { CrcOnly = true }, false, out _));
        }

        [Fact]
        public void MissingFileOrCheckerIsReported()
        {
            Assert.Equal(CheckerResult.CommandlineError, IODDChecker.Validate("missing-IODD1.1.xml", CheckerProperties.Default, false, out _));
            // a 1.1.3 device needs the V1.1.3 checker, whose path is not set
            Assert.Equal(CheckerResult.ProcessFailed, IODDChecker.Validate(CopyIodd("Mini-IODD1.1.xml"), CheckerProperties.Default, true, out _));
        }

        [Fact]
        public void CheckerVersionIsReadFromTheProgram()
        {
            Assert.Equal("1.1.3", IODDChecker.GetCheckerVersion(TestPaths.Stub("IODDChecker")));
            Assert.Equal("Unknown", IODDChecker.GetCheckerVersion("no-such-checker"));
            // The version comes from the file name suffix and the flag: with the flag set, an
            // IODD1.1 name gives V113, while an IODD1.0.1 name gives V10.
            Assert.Equal(CheckerVersion.V113, IODDChecker.GetIODDCheckerVersion("a-IODD1.1.xml", true));
            Assert.Equal(CheckerVersion.V10, IODDChecker.GetIODDCheckerVersion("a-IODD1.0.1.xml", true));
        }
    }
}
