using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;
using Xunit;

namespace SolvoTra.Tests.IOLinkIODD
{
    /// <summary>
    /// The IODD model keeps the standard definitions and the texts of the last parsed IODD in static
    /// fields, so every test that parses IODDs joins this collection (they do not run in parallel).
    /// The fixture loads the shipped standard definitions once.
    /// </summary>
    [CollectionDefinition(Name)]
    public class IoddCollection : ICollectionFixture<StandardDefinitionsFixture>
    {
        /// <summary>
        /// [Collection] attributes refer to the collection by this name, so they must match it
        /// exactly.
        /// </summary>
        public const string Name = "IODD model";
    }

    public class StandardDefinitionsFixture
    {
        public static readonly string TestIodd = TestPaths.Data("013", "Test-Device-IODD1.1.xml");

        /// <summary>
        /// xUnit creates this fixture once, before the first test of the collection runs.
        /// </summary>
        public StandardDefinitionsFixture()
        {
            Load();
        }

        /// <summary>
        /// Parses the standard definition files shipped beside 013 (copied to the test output).
        /// </summary>
        public static void Load()
        {
            IODDHandler_t.ParseStandardDefinition(
                System.IO.Path.Combine(System.AppContext.BaseDirectory, "StandardDefinitions", "IODD-StandardDefinitions1.1.xml"),
                System.IO.Path.Combine(System.AppContext.BaseDirectory, "StandardDefinitions", "IODD-StandardDefinitions1.0.1.xml"),
                System.IO.Path.Combine(System.AppContext.BaseDirectory, "StandardDefinitions", "IODD-StandardUnitDefinitions1.1.xml"));
        }

        /// <summary>
        /// Loads the standard definitions and parses the shared test IODD.
        /// </summary>
        public static IOLinkDeviceDescription_t ParseTestIodd()
        {
            // Reloaded on every call, so no test depends on what an earlier test left in the
            // static definitions.
            Load();
            IOLinkDeviceDescription_t iodd = IODDHandler_t.Parse(TestIodd, out string error);
            // Parse returns null on failure, and its message becomes the assertion text.
            Assert.True(iodd != null, error);
            return iodd;
        }
    }
}
