/*
 * Chooses the condition kind, Catalog or Knownledge, valued zero and one.
 */
namespace RalmeNix.Paper.ViewModel.SmartOrganizePaper
{
    public enum ConditionTypeEnum
    {
        Catalog,    //目录
        Knownledge  //知识点
    }
}
