/*
 * Checks start-up: FCS_Main binds a single StandIn, reads firmware 1.1, shows port and version,
 * enables the buttons and shows no box. This fixture has no SetUp, so the test calls CloseBoxes
 * itself.
 */
using NUnit.Framework;
using FahrwerksControllerSetup;

namespace FahrwerksControllerSetup.Tests
{
    [TestFixture]
    public class StartTests
    {
        [Test]
        public void MainWindowBindsTheController()
        {
            Ui.CloseBoxes();
            using (StandIn dev = new StandIn("/dev/ttyUSB0"))
            using (FCS_Main main = Ui.Main(dev))
            {
                Assert.AreEqual(1, main.Controller_Com.Controller_Status);
                Assert.AreEqual(1, main.Controller_Com.V1);
                Assert.AreEqual(1, main.Controller_Com.V2);
                StringAssert.Contains("/dev/ttyUSB0", main.label_Status.Text);
                StringAssert.Contains("1.1.0", main.label_Status.Text);
                Assert.IsTrue(main.button_Kalibrierung.Enabled);
                Assert.IsEmpty(Ui.Boxes);
            }
        }
    }
}
