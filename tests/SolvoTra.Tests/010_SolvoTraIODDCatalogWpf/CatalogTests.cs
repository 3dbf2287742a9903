/*
 * Checks the catalog pieces one by one: CRC-checking IODD copies, storing them in an XML
 * repository and reading them back through a second instance, and looking up a device variant. It
 * also removes an entry by location, builds the vendor, device and file tree, and scans a folder
 * for IODD files. The constructor sets the static checker paths of the checker wrapper before each
 * test and leaves the V1.1.3 path unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IODDCheckerWrapper;
using SolvoTra.IODDCatalogWpf.Helper;
using SolvoTra.IODDCatalogWpf.Models;
using SolvoTra.IOLink.IODD;
using SolvoTra.Tests.IOLinkIODD;
using Xunit;

namespace SolvoTra.Tests.IODDCatalogWpf
{
    /// <summary>
    /// The catalog's plain pieces as Devices joins them: check, read, store, look up, remove; the tree and the folder scan.
    /// </summary>
    [Collection(IoddCollection.Name)]
    public class CatalogTests
    {
        private const string Acme = "Acme-Sensor-20240105-IODD1.1.xml";
        private const string Bexo = "Bexo-Valve-20230301-IODD1.0.1.xml";

        public CatalogTests()
        {
            // The catalog hands its checker settings to 004 before it checks (V1.1.3 stays unset here).
            IODDChecker.IoddV11CheckerPath = TestPaths.Stub("IODDChecker");
            IODDChecker.IoddV101CheckerPath = TestPaths.Stub("IODDChecker");
        }

        /// <summary>
        /// Copies a sample IODD from the data folder into the given folder, optionally changing its
        /// text first. Tests can then damage a copy without touching the original.
        /// </summary>
        private static string CopyIodd(string folder, string name, Func<string, string> change = null)
        {
            string path = Path.Combine(folder, name);
            string text = File.ReadAllText(TestPaths.Data("010", name));
            File.WriteAllText(path, change == null ? text : change(text));
            return path;
        }

        [Fact]
        public void ImportedIoddsAreLookedUpAndRemoved()
        {
            string folder = TestPaths.TempFolder();
            var catalog = new XmlRepository_t(Path.Combine(folder, "catalog", "IODDCatalog.xml"));
            catalog.CreateDatabase();
            Assert.True(catalog.IsEmpty);
            foreach (string name in new[] { Acme, Bexo })
            {
                string path = CopyIodd(folder, name);
                Assert.True(CRCChecker.Validate(path));
                // The entity gets only the path. The vendor, device, CRC and release date read
                // back later come from the file.
                catalog.Create(new BasicEntity_t(path, 0, "", 0, 0, default));
            }

            // another instance reads the same database file
            List<BasicEntity_t> all = new XmlRepository_t(Path.Combine(folder, "catalog", "IODDCatalog.xml")).GetAll();
            BasicEntity_t acme = all.Single(x => x.VendorId == 888 && x.DeviceId == 4097);
            // The release date matches the date in the file name, 20240105.
            Assert.Equal(("Acme", 1977799462u, new DateTime(2024, 1, 5)), (acme.VendorName, acme.Crc, acme.ReleaseDate));
            Assert.Equal(Path.Combine(folder, Bexo), all.Single(x => x.VendorId == 42 && x.DeviceId == 7).IoddLocation);

            // the product id picks the device variant of the parsed IODD (Devices.SearchForDevice)
            StandardDefinitionsFixture.Load();
            var iodd = IODDHandler_t.Parse(acme.IoddLocation, out string error);
            Assert.True(iodd != null, error);
            Assert.Equal("Sensor 2", iodd.DeviceBasicInfo.DeviceVariantCollection.GetDeviceVariant("AS-2").Name.Value);

            // Remove goes by location, even for an entity that holds only the path of a file that is gone
            File.Delete(acme.IoddLocation);
            var removed = new BasicEntity_t(acme.IoddLocation, 0, "", 0, 0, default);
            // XmlHelper.Parse works on the entity through ref even though its file is gone, and
            // Delete still finds the entry by its location.
            XmlHelper.Parse(ref removed);
            catalog.Delete(removed);
            Assert.Equal(new uint[] { 42 }, catalog.GetAll().Select(x => x.VendorId));
        }

        [Fact]
        public void IoddsTheCheckerRejectsAreNotImported()
        {
            // Changing one text after stamping makes the stored CRC mismatch the content, so
            // Validate returns false instead of throwing.
            Assert.False(CRCChecker.Validate(CopyIodd(TestPaths.TempFolder(), Acme, x => x.Replace("Sensor 2", "Sensor 3"))));  // stamp CRC no longer fits

            // the checker the IODD needs is read from its name and stamp; a missing checker is reported
            Assert.Equal(IODDCheckerVersion.V11, Utility.GetRequiredChecker(TestPaths.Data("010", Acme)));
            Assert.Equal(IODDCheckerVersion.V113, Utility.GetRequiredChecker(StandardDefinitionsFixture.TestIodd));
            // The test IODD needs the V1.1.3 checker, whose path the constructor leaves unset, so
            // validation throws instead of returning false.
            Assert.Throws<FileNotFoundException>(() => CRCChecker.Validate(StandardDefinitionsFixture.TestIodd));
        }

        [Fact]
        public void TreeGroupsIoddsByVendorAndDevice()
        {
            var iodds = new List<BasicEntity_t>
            {
                new BasicEntity_t("b/Acme-S2-20240201-IODD1.1.xml", 888, "Acme", 2, 0, new DateTime(2024, 2, 1)),
                new BasicEntity_t("a/Acme-S1-20240105-IODD1.1.xml", 888, "Acme", 1, 0, new DateTime(2024, 1, 5)),
                new BasicEntity_t("a/Acme-S1-20230105-IODD1.1.xml", 888, "Acme", 1, 0, new DateTime(2023, 1, 5)),
                new BasicEntity_t("c/Bexo-V-20230301-IODD1.0.1.xml", 42, "Bexo", 7, 0, new DateTime(2023, 3, 1)),
            };

            List<ITreeItem> tree = new TreeBuilder_t(iodds).BuildTree();

            Assert.Equal(new[] { "Acme (888)", "Bexo (42)" }, tree.Select(x => x.Name));
            // The input lists device 2 before device 1, and the newer Acme S1 file before the
            // older one. Yet the tree shows device ids in ascending order, each printed in six hex
            // digits, and lists the files oldest first.
            Assert.Equal(new[] { "Device ID 1 (0x000001)", "Device ID 2 (0x000002)" }, tree[0].Items.Select(x => x.Name));
            Assert.Equal(new[] { "a/Acme-S1-20230105-IODD1.1.xml", "a/Acme-S1-20240105-IODD1.1.xml" }, tree[0].Items[0].Items.Cast<FileTreeItem_t>().Select(x => x.IoddPath));
            Assert.False(tree[1].Items[0].Items[0].HasItem);
        }

        [Fact]
        public void FolderScanFindsOnlyIoddFiles()
        {
            string folder = TestPaths.TempFolder();
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            foreach (string name in new[] { "A-IODD1.1.xml", "A-IODD1.1-de.xml", Path.Combine("sub", "B-IODD1.0.1.xml"), "C-IODD1.0.xml", "D.xml", "E-IODD1.1.zip" })
            {
                File.WriteAllText(Path.Combine(folder, name), "<IODevice/>");
            }

            // Paths are made relative and sorted, so the check does not depend on enumeration
            // order. The file in sub shows that the search goes into subfolders.
            var found = new Discovery_t(folder).GetIodds().Select(x => Path.GetRelativePath(folder, x)).OrderBy(x => x);

            // Only names ending in -IODD1.1.xml or -IODD1.0.1.xml count. A -de language file, an
            // IODD1.0 file, a plain .xml and a .zip are left out.
            Assert.Equal(new[] { "A-IODD1.1.xml", Path.Combine("sub", "B-IODD1.0.1.xml") }, found);
        }
    }
}
