/*
 * Tests the database setup page and its add-volume and set-cache dialogs against files under
 * TestEnvironment.Db: the dbm.params parameter file, the DISKD000n volume files and volume.inf.
 * Each dialog's background DoWork is called directly on the test thread, and its error flag is
 * read afterwards. Figures does the same for the page's loading worker and returns the cache and
 * used-size labels. Tests that change dbm.params write the saved text back, and created volumes
 * and volume.inf are deleted in finally blocks. This leaves only DISKD0001, which the max-volume
 * and cancel tests count on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace AdministrationTool.Tests
{
    public class MaxDbTests
    {
        private static readonly string Params = Path.Combine(TestEnvironment.Db, "programs", "pgm", "dbm.params");
        private static readonly string VolumeInf = Path.Combine(TestEnvironment.Db, "volume.inf");

        [Fact]
        public void PageShowsCacheSizeAndUsedSizeOfAllVolumes()
        {
            string sample = File.ReadAllText(Params);
            string[] volumes = { Path.Combine(TestEnvironment.Db, "DISKD0002"), Path.Combine(TestEnvironment.Db, "DISKD0003") };
            try
            {
                // 3 pages in DISKD0001, 384 and 128 more: 515 pages of 8 KB, 4 MB.
                File.WriteAllBytes(volumes[0], new byte[384 * 8192]);
                File.WriteAllBytes(volumes[1], new byte[128 * 8192]);
                // 515 pages × 8192 bytes = 4,218,880 bytes, shown as a whole "4 MB". The 512 MB
                // cache comes from the sample parameters.
                Assert.Equal(new[] { "512 MB", "4 MB" }, Figures());

                // dbmcli refuses an unknown parameter: the cache label keeps its error text.
                File.WriteAllText(Params, "MAXDATAVOLUMES\t3\n");
                // The used size is read from the volume files, not the parameters, so it stays 4
                // MB.
                Assert.Equal(new[] { SolneDor.TextResources.Resource1.AdminTool_Error_Cache_Size_Label, "4 MB" }, Figures());
            }
            finally
            {
                File.WriteAllText(Params, sample);
                Array.ForEach(volumes, File.Delete);
            }
        }

        [Fact]
        public void InputBoxesEnableTheirButtonsOnlyForValidSizes()
        {
            using (var page = new MaxDbSetupPage())
            {
                var volumeBox = TestEnvironment.Get<TextBox>(page, "sizeDBVolumeBox");
                var addButton = TestEnvironment.Get<Button>(page, "addVolumeButton");
                var cacheBox = TestEnvironment.Get<TextBox>(page, "sizeCacheTextBox");
                var cacheButton = TestEnvironment.Get<Button>(page, "setCacheSizeButton");
                // 600 is accepted for a volume, while 100 and 9000 lie outside the allowed range
                // and text is refused. A negative cache size is refused too. Each refused entry
                // turns its box red and disables its button.
                foreach (var (box, button, text, valid) in new[]
                {
                    (volumeBox, addButton, "600", true), (volumeBox, addButton, "100", false),
                    (volumeBox, addButton, "9000", false), (volumeBox, addButton, "abc", false),
                    (cacheBox, cacheButton, "256", true), (cacheBox, cacheButton, "-5", false),
                })
                {
                    box.Text = text;
                    Assert.Equal(valid, button.Enabled);
                    Assert.Equal(!valid, box.BackColor == Color.Red);
                }
            }
        }

        [Fact]
        public void AddingAVolumeCreatesItAndAppendsItToVolumeInf()
        {
            string volume = Path.Combine(TestEnvironment.Db, "DISKD0002");
            try
            {
                // The writer is passed in, so the dialog appends its volume.inf line through it.
                using (var dialog = new PerformMaxDBAddVolume(600, new VolumeInfWriter()))
                {
                    TestEnvironment.Call(dialog, "AddVolumeMaxDBBackgroundWorker_DoWork", null, null);
                    Assert.False(dialog.ErrorDuringAddVolume);
                }

                // 600 × 1024 × 1024 = 629,145,600 bytes; the new volume takes the next number
                // after DISKD0001.
                Assert.Equal(600L * 1024 * 1024, new FileInfo(volume).Length);
                // 76800 is the size in 8 KB pages: 600 × 1024 / 8.
                Assert.Equal(new[] { @"\DISKD0002 F 76800" }, File.ReadAllLines(VolumeInf));
            }
            finally
            {
                File.Delete(volume);
                File.Delete(VolumeInf);
            }
        }

        [Fact]
        public void AddingAVolumeFailsAtMaxDataVolumes()
        {
            string sample = File.ReadAllText(Params);
            try
            {
                // With DISKD0001 already present, a limit of one volume makes the add fail.
                File.WriteAllText(Params, sample.Replace("MAXDATAVOLUMES\t3", "MAXDATAVOLUMES\t1"));
                using (var dialog = new PerformMaxDBAddVolume(600, new VolumeInfWriter()))
                {
                    TestEnvironment.Call(dialog, "AddVolumeMaxDBBackgroundWorker_DoWork", null, null);
                    Assert.True(dialog.ErrorDuringAddVolume);
                }

                // After the failure, neither a second volume nor volume.inf may exist.
                Assert.Single(Directory.GetFiles(TestEnvironment.Db, "DISKD*"));
                Assert.False(File.Exists(VolumeInf));
            }
            finally
            {
                File.WriteAllText(Params, sample);
                File.Delete(Path.Combine(TestEnvironment.Db, "DISKD0002"));
                File.Delete(VolumeInf);
            }
        }

        [Fact]
        public void SettingTheCacheWritesItInPagesToTheDatabase()
        {
            string sample = File.ReadAllText(Params);
            try
            {
                using (var dialog = new PerformMaxDBSetCache(256))
                {
                    TestEnvironment.Call(dialog, "SetCacheMaxDBBackgroundWorker_DoWork", null, null);
                    Assert.False(dialog.ErrorDuringSetCache);
                }

                // 256 MB / 8 KB = 32,768 pages, written tab-separated as its own line.
                Assert.Contains("CACHE_SIZE\t32768\n", File.ReadAllText(Params));
            }
            finally
            {
                File.WriteAllText(Params, sample);
            }
        }

        [Fact]
        public void CancelInEitherDialogChangesNothing()
        {
            string sample = File.ReadAllText(Params);
            using (var add = new PerformMaxDBAddVolume(600, new VolumeInfWriter()))
            using (var cache = new PerformMaxDBSetCache(256))
            {
                foreach (Form dialog in new Form[] { add, cache })
                {
                    // Cancel runs before any DoWork, so it must hide the dialog and set both the
                    // cancel and error flags with nothing written.
                    TestEnvironment.Call(dialog, "CancelButton_Click", null, EventArgs.Empty);
                    Assert.False(dialog.Visible);
                }

                Assert.True(add.Cancel && add.ErrorDuringAddVolume);
                Assert.True(cache.Cancel && cache.ErrorDuringSetCache);
            }

            Assert.Single(Directory.GetFiles(TestEnvironment.Db, "DISKD*"));
            Assert.False(File.Exists(VolumeInf));
            Assert.Equal(sample, File.ReadAllText(Params));
        }

        [Fact]
        public void VolumeInfWriterAppendsLinesAndRefusesNull()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".inf");
            var writer = new VolumeInfWriter();
            try
            {
                // Both null checks throw before any file is created.
                Assert.Throws<ArgumentNullException>(() => writer.Write(null, "x"));
                Assert.Throws<ArgumentNullException>(() => writer.Write(file, null));
                Assert.False(File.Exists(file));

                // The second call appends a line instead of overwriting the first.
                writer.Write(file, @"\DISKD0002 F 76800");
                writer.Write(file, @"\DISKD0003 F 65536");
                Assert.Equal(new[] { @"\DISKD0002 F 76800", @"\DISKD0003 F 65536" }, File.ReadAllLines(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Opens the page and runs its worker's DoWork on this thread, so the labels are read after
        /// it is done (the page's own worker reads the same state and sets the same texts).
        /// </summary>
        private static string[] Figures()
        {
            using (var page = new MaxDbSetupPage())
            {
                TestEnvironment.Call(page, "BackgroundWorker_DoWork", null, null);
                return new[] { TestEnvironment.Get<Label>(page, "cacheSizeLabel").Text, TestEnvironment.Get<Label>(page, "hdSizeLabel").Text };
            }
        }
    }
}
