/*
 * Runs the whole command through its window and checks the wall-type tree it shows and the Result
 * for the button that closes it. A failure inside Execute comes back as Result.Failed with a
 * message.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

namespace WallNaming.Tests
{
    public class CommandTests
    {
        [Theory]
        [InlineData("m_CloseBtn", Result.Cancelled)]
        [InlineData("m_RefreshBtn", Result.Succeeded)]
        public void TheWindowListsTheTypesInTheirGroupsWithCounts(string closeButton, Result expected)
        {
            string[] rows = null;
            Result result = Ui.RunCommand(Program.BuildSampleModel(), form => rows = Ui.TreeRows(form), closeButton);

            Assert.Equal(expected, result);
            Assert.Equal(new[] { "墙 5", "  内墙 - 200mm 2", "  外墙 - 240mm 3", "  常规 - 300mm 0", "  隔墙 - 100mm 0"
                , "其他墙 1", "  叠层墙 1 1", "叠层墙面替换 0", "  幕墙 0" }, rows);
        }

        [Fact]
        public void AnExceptionFailsTheCommandWithItsMessage()
        {
            string message = "";
            // With null command data, Execute still returns Failed, and its message contains
            // cmdData.
            Assert.Equal(Result.Failed, new CmdWallNamingManagement().Execute(null, ref message, new ElementSet()));
            Assert.Contains("cmdData", message);
        }
    }
}
