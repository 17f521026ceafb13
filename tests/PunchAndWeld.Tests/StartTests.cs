/*
 * Checks that the opened window shows the description of the station inserted by Station.Reset,
 * and that its reprint box starts hidden.
 */
using System.Windows.Forms;
using Xunit;

namespace PunchAndWeld.Tests
{
    public class StartTests
    {
        [Fact]
        public void WindowShowsTheNameOfTheStationThatAppConfigNames()
        {
            Station.Reset();
            using (FrmDoorSill form = Station.Open())
            {
                Assert.Equal("门槛冲孔", Station.Get<Label>(form, "label1").Text);
                Assert.False(Station.Get<TextBox>(form, "textBox4").Visible);
            }
        }
    }
}
