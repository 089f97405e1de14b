/*
 * Parameter object, implementing IParameter, that bundles a cloud-disk query's filters with its
 * results. The filters are operation type, chapter or lesson id, request type, resource type and
 * name. The results are a total count plus observable collections of the Resource and ResourceType
 * items from the query models.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.MyCloudDisk.TreeAndResource
{
    public class TreeAndResource : ModelBase ,IParameter
    {
        public string operationType { set; get; }

        //type为1时 章节id ， 为0时 课时Id
        public string chapterId { set; get; }

        public string lessonId { set; get; }

        public string requestType { set; get; }
        //资源类型，为空是所有的，如果是文件夹的话可以直接传入文件夹类型，等同于在文件夹下搜索
        public string resourceType { set; get; }

        public string resourceName { set; get; }

        /// <summary>
        /// This is an int, unlike the query response's string totalNum, so copying between them
        /// needs a conversion.
        /// </summary>
        public int totalCount { set; get; }

        public ObservableCollection<Resource> resourceList { set; get; }

        public ObservableCollection<ResourceType> resourceTypeList { set; get; }
    }



}
