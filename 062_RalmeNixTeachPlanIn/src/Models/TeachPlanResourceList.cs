/*
 * A teach-plan entry that holds a collection of storage resources. Its ItemContent is not stored
 * text but a JSON view of that collection. Reading ItemContent serializes the current list, and
 * assigning it parses JSON back into a new collection. This lets resource lists share the common
 * string-based content property with the other entries.
 */
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RalmeNix.TeachPlanIn.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachPlanIn.Models
{
    public class TeachPlanResourceList : TeachPlanItemBase
    {
        private ObservableCollection<StorageResource> _storageResourcesList;

        public TeachPlanResourceList()
        {
            this.ItemType = TeachPlanItemTypeEnum.ResourceList;
        }

        public ObservableCollection<StorageResource> StorageResourcesList
        {
            // The collection is created empty on first read. Assigning null is harmless, because
            // the next read makes a new empty collection.
            get { return _storageResourcesList ?? (_storageResourcesList = new ObservableCollection<StorageResource>()); }
            set { _storageResourcesList = value; }
        }

        public override string ItemContent
        {
            get
            {
                // The JSON is built from a snapshot of the list, wrapped in an object whose
                // StorageResourcesList property holds it.
                return
                    MelroRex.LaunchUtils.JsonConvertUtils.ObjToJson(
                        new VirtualStorageResourceListClass()
                        {
                            StorageResourcesList = this.StorageResourcesList.ToList()
                        },false);
            }

            set
            {
                var list = MelroRex.LaunchUtils.JsonConvertUtils.JsonToObject<VirtualStorageResourceListClass>(value);
                // If parsing yields nothing or the list is missing, the current collection stays
                // unchanged. Otherwise the collection is replaced rather than refilled, and no
                // change notification is raised for StorageResourcesList.
                if (list != null && list.StorageResourcesList != null)
                {
                    this.StorageResourcesList = list.StorageResourcesList.ToObservableCollection();
                }
            }
        }

        /// <summary>
        /// The JSON shape that ItemContent writes and reads.
        /// </summary>
        public class VirtualStorageResourceListClass
        {
            public List<StorageResource> StorageResourcesList { get; set; }
        }
    }
}
