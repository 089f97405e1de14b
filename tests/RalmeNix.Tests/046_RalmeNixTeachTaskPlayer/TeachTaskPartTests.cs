using AddinService.Enum.TeachTask;
using AddinService.Interface.BusinessFramework;
using MelroRex.LaunchUtils;
using RalmeNix.TeachTaskPlayer.Utils;
using Xunit;

namespace RalmeNix.Tests.TeachTaskPlayer
{
    public class TeachTaskPartTests
    {
        // 029 TaskListViewModel.cs:591 opens a phase tab's new task with its part; 046's converter saves the
        // part's code (TaskModelConverterService.cs:659), reads it back for editing (:715) and saves it again,
        // and 005 TaskToolBarViewModel lists a task under the tab whose number is the code.
        [Fact]
        public void AnEditedTaskIsSavedAgainUnderItsTabsCode()
        {
            foreach (var (part, tab) in new[] { (TeachTaskPart.BeforeClass, TaskNavigationEnum.BeforeClass), (TeachTaskPart.Class, TaskNavigationEnum.InClass), (TeachTaskPart.AfterClass, TaskNavigationEnum.AfterClass) })
            {
                var saved = part.EnumToString();
                Assert.Equal(((int)tab).ToString(), saved);
                Assert.Equal(saved, saved.GetTeachTaskPartBySectionType().EnumToString());
            }
        }
    }
}
