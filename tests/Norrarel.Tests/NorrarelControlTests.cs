using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NorrarelControl;
using Xunit;

namespace Norrarel.Tests
{
    // The shared notice box, shown modally under Xvfb and closed by a click on one of its buttons.
    [Collection("alone")]
    public class NorrarelControlTests
    {
        /// <summary>
        /// The box is modal and blocks, so it runs on its own thread. A WinForms timer on that
        /// thread looks for the visible box every 200 ms and clicks the named button.
        /// </summary>
        private static DialogResult ShowAndClick(string button, System.Func<DialogResult> show)
        {
            DialogResult result = DialogResult.None;
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var frm = Application.OpenForms.OfType<MessageFrm>().FirstOrDefault();
                    if (frm != null && frm.Visible)
                    {
                        // The timer is stopped first so that no later tick clicks a box shown
                        // afterwards.
                        timer.Stop();
                        ((Button)frm.Controls[button]).PerformClick();
                    }
                };
                timer.Start();
                result = show();
                timer.Dispose();
            });
            // WinForms forms need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A box that never closes fails after 20 s instead of hanging the run.
            Assert.True(thread.Join(20000), "the notice box did not close");
            return result;
        }

        [Fact]
        public void NoticeShowsAndClosesWithTheAnswerGiven()
        {
            var cancel = ShowAndClick("CancelBtn", () => MessageFrm.NoticeFrmShow("difference too large, upload anyway?", "no", "upload", false));
            Assert.Equal(DialogResult.Cancel, cancel);
            // The answer is also kept in static flags, and each call sets both of them.
            Assert.True(MessageFrm.bIsCancel);
            Assert.False(MessageFrm.bIsOk);

            var ok = ShowAndClick("OkBtn", () => MessageFrm.NoticeFrmShow("saved"));
            Assert.Equal(DialogResult.OK, ok);
            Assert.True(MessageFrm.bIsOk);
            Assert.False(MessageFrm.bIsCancel);
        }
    }
}
