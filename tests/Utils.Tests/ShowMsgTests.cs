/*
 * Runs each timed message box on its own STA background thread and waits up to 30 seconds, passing
 * when both overloads return by themselves with a result other than None.
 */
using System.Threading;
using System.Windows.Forms;
using Utils;
using Xunit;

namespace Utils.Tests
{
    public class ShowMsgTests
    {
        private static bool ReturnsByItself(ThreadStart show)
        {
            Thread t = new Thread(show);
            // Windows Forms needs STA, and a background thread cannot keep the process alive.
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            return t.Join(30000);
        }

        [Fact]
        public void BothFormsCloseThemselvesAfterTheTimeout()
        {
            DialogResult r1 = DialogResult.None, r2 = DialogResult.None;
            Assert.True(ReturnsByItself(() => r1 = ShowMsg.ShowMessageBoxTimeout("text", "Timed box one", MessageBoxButtons.OK, 3000)));
            Assert.True(ReturnsByItself(() => r2 = ShowMsg.ShowMessageBoxTimeout("text", "Timed box two", 3000)));
            Assert.NotEqual(DialogResult.None, r1);
            Assert.NotEqual(DialogResult.None, r2);
        }
    }
}
