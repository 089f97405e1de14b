
/*
 * Read-only string settings for a resource add-in: a service name and interface, then
 * View/ViewModel pairs for six parts (edit, browse, result, load, title, bottom) in a Prepare and
 * a Teach variant, 26 properties in all. Names differ in form, such as BrowseViewPrepare or
 * TitleViewModelTeach without "For", so any lookup by property name must use them exactly as
 * spelled.
 */
namespace AddinService.Interface.Resource.Other
{
    public interface IAddInConfig
    {
        string ServiceName { get; }
        string ServiceInterface { get; }
        string EditViewForPrepare { get; }
        string EditViewModelForPrepare { get; }
        string BrowseViewPrepare { get; }
        string BrowseViewModelPrepare { get; }
        string ResultViewForPrepare { get; }
        string ResultViewModelForPrepare { get; }
        string LoadViewForPrepare { get; }
        string LoadViewModelForPrepare { get; }
        string TitleViewForPrepare { get; }
        string TitleViewModelForPrepare { get; }
        string BottomViewForPrepare { get; }
        string BottomViewModelForPrepare { get; }
        string EditViewForTeach { get; }
        string EditViewModelForTeach { get; }
        string BrowseViewTeach { get; }
        string BrowseViewModelTeach { get; }
        string ResultViewForTeach { get; }
        string ResultViewModelForTeach { get; }
        string LoadViewForTeach { get; }
        string LoadViewModelForTeach { get; }
        string TitleViewForTeach { get; }
        string TitleViewModelTeach { get; }
        string BottomViewForTeach { get; }
        string BottomViewModelForTeach { get; }

    }


}
