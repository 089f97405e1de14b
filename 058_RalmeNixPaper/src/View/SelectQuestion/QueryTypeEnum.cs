/*
 * Lists three query kinds: CatalogEnum, AppEnum and ThemePaperEnum, numbered from zero.
 */
namespace RalmeNix.Paper.View.SelectQuestion
{
    public enum QueryTypeEnum
    {
        CatalogEnum,
        AppEnum,
        ThemePaperEnum,
    }
}
