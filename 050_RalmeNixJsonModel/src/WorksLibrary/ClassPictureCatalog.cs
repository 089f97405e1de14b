/*
 * Represents a picture catalog from JSON and fits it into the works list. Name, Creator and
 * SnapshotUrl read and write catalogName, creatorName and catalogCover. Id, ResourceType, Name,
 * Creator, SnapshotUrl and PictureCount hide the WorksModel members of the same names, so code
 * holding the object as WorksModel sees the base auto-properties instead.
 */
using Newtonsoft.Json;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary
{
    public class ClassPictureCatalog : WorksModel, IWorksModelBase
    {
        public string isDefault { get; set; }

        public string catalogCover { get; set; }

        public string catalogId { get; set; }

        public string catalogName { get; set; }

        public string catalogType { get; set; }

        public string classId { get; set; }

        public string createTime { get; set; }

        public string creatorName { get; set; }

        public string lastModifyTime { get; set; }

        public string parentCatalogId { get; set; }

        private string pictureCount { get; set; }

        public string creatorType { get; set; }

        public string creatorId{ get; set; }

        public string subjectName { get; set; }

        public string subjectId{ get; set; }

        /// <summary>
        /// Prefixes D_ to the catalog id, so catalogId "12" gives "D_12"; PictureInfo uses F_,
        /// which keeps a catalog and a picture with the same raw id apart. The setter discards its
        /// value.
        /// </summary>
        public string Id { get { return "D_" + catalogId; } set { } }

        private string resourceType = "0";

        /// <summary>
        /// Always converts the fixed "0" in resourceType through EnumUtils.StringToEnum; the setter
        /// discards its value.
        /// </summary>
        public WorksFileTypes ResourceType { get { return EnumUtils.StringToEnum<WorksFileTypes>(resourceType); } set { } }

        public string Name
        {
            get { return catalogName; }
            set { catalogName = value; }
        }

        public string Creator
        {
            get { return creatorName; }
            set { creatorName = value; }
        }

        public string SnapshotUrl
        {
            get { return catalogCover; }
            set
            {
                catalogCover = value;
                RaisePropertyChanged("SnapshotUrl");
            }
        }

        public string PictureCount
        {
            get { return pictureCount; }
            set { pictureCount = value; }
        }

        /// <summary>
        /// Parses PictureCount with int.TryParse, which leaves num at 0 on failure: "12" gives 12,
        /// while null, "" or "abc" give 0.
        /// </summary>
        public int GetPictureCount()
        {
            int num = 0;
            int.TryParse(PictureCount, out num);
            return num;
        }
    }
}
