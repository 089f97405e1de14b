/*
 * Catalog tree node whose children are nodes of the same type, so a full walk must recurse into
 * childteachmaterialcataloglist, which may be null. pagenum is an int here.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    public class Teachmaterialcatalog
    {
        public Teachmaterialcatalog[] childteachmaterialcataloglist { get; set; }

        public string catalogid { get; set; }

        public string catalogname { get; set; }

        public string description { get; set; }

        public string parentCatalogId { get; set; }

        public int pagenum { get; set; }
    }
}
