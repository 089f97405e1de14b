/*
 * Pairs a catalog id with a picture name, as listed in PictureInfo.pictureCatalogList.
 */
namespace RalmeNix.JsonModel.WorksLibrary
{
    public class PicCatalog
    {
        public string catalogId { get; set; }
        public string picName{ get; set; }
    }
}
