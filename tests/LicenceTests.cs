/*
 * Checks how startup and CheckLicence handle a missing or corrupt licence file, with a timer
 * closing any forms they open so each test can finish.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace EtsyHeart.Tests {
    public class LicenceTests {
        private static readonly string LicFile = Path.Combine(Application.StartupPath, "EtsyHeart.lic");

        // ModCrypt's message boxes are forms under Mono: close each one the licence check shows.
        private static Timer CloseMessages() {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => {
                // Copying OpenForms first keeps closing forms from changing the collection being
                // looped over.
                foreach (Form form in new System.Collections.ArrayList(Application.OpenForms)) form.Close();
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void StartWithoutLicenceEndsWithoutMainWindow() {
            // Ensures the run starts with no licence file.
            File.Delete(LicFile);
            bool shutDown = false;
            My.MyProject.Application.Shutdown += (s, e) => shutDown = true;
            using (CloseMessages()) My.MyProject.Application.Run(new string[0]);
            // The Shutdown handler must not have run.
            Assert.False(shutDown);
        }

        [Fact]
        public void CorruptLicenceFails() {
            File.WriteAllText(LicFile, "this is not a licence");
            try {
                // Clearing it first shows that the empty string afterwards came from CheckLicence.
                ModCrypt.LicString = null;
                using (CloseMessages()) Assert.False(ModCrypt.CheckLicence());
                Assert.Equal("", ModCrypt.LicString);
            } finally {
                // Removes the corrupt file even when an assertion fails.
                File.Delete(LicFile);
            }
        }
    }
}
