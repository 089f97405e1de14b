/*
 * Fixed codes 1 to 3 for add, update and delete operations.
 */
namespace RalmeNix.PrepareCenter.Enums
{
    public enum PptOperateTypeEnum
    {
        Add=1,
        Update=2,
        Delete=3,
    }
}
