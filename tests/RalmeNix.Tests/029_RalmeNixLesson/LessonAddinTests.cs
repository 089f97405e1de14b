using System.Reflection;
using AddinService.Interface.Lesson;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.Lesson
{
    // The lesson packages' jobs do not run under Mono: listing, sharing, referring, the detail and
    // publishing sit in view models with Visibility fields (LessonListViewModel, LessonViewModel,
    // LessonDetailViewModel, TaskListViewModel, PreparelogSetViewModel) or in views (ReferLessonSelecter);
    // the teaching plan upload reads its sender as a FrameworkElement, the courseware edit hands the deck
    // to Office through 022's watcher (Win32 windows, Process.Start); the service implements an interface
    // that names a WPF window. Start merges the language through WPF: the test checks what the loader
    // reads, where 051 and 062 reach the add-in through ILessonServiceFactory.
    public class LessonAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(ILessonServiceFactory));

            Assert.Equal("RalmeNix.Lesson", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(ILessonServiceFactory)));
        }
    }
}
