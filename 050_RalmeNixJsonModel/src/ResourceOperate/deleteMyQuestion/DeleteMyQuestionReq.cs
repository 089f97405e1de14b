/*
 * Request for deleteMyQuestion that sends questionIdList and turns it into QuesitoinKey entries.
 * The attribute names that property for caching, with IsList set.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.deleteMyQuestion
{
    /// <summary>
    /// 删除个人空间-题库中的题目
    /// </summary>
    [Portal(ProtalName = "deleteMyQuestion", IsNeedCache = true, SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.Question,
        OperateType = ResourceOperateType.Delete, CachePropertyName = "QuesitoinKeys", IsList = true)]
    public class DeleteMyQuestionReq : IReqBase
    {
        public List<string> questionIdList { get; set; }

        private List<QuesitoinKey> _quesitoinKeys;
        public List<QuesitoinKey> QuesitoinKeys 
        {
            get 
            {
                // Keys are built once, on first read, and each pairs a question id with the
                // Question sub-content type; ids ["q1","q2"] give two keys. Ids added after that
                // read are not picked up, and a null questionIdList yields an empty list.
                if (_quesitoinKeys == null)
                {
                    _quesitoinKeys = new List<QuesitoinKey>();
                    if (questionIdList != null)
                    {
                        foreach (var item in questionIdList)
                        {
                            QuesitoinKey value = new QuesitoinKey();
                            value.resourcesId = item;
                            value.subContentType = EnumUtils.EnumToString(SubContentTypeEnum.Question);
                            _quesitoinKeys.Add(value);
                        }
                    }
                }
                return _quesitoinKeys; 
            }
            // Assigning replaces the cached list outright. Assigning null makes the next read
            // rebuild it from questionIdList.
            set { _quesitoinKeys = value; }
        }
    }
}
