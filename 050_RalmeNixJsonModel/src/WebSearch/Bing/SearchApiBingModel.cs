using System.Collections.Generic;

namespace RalmeNix.JsonModel.WebSearch.Bing.SearchApiBingModel.Img
{
    /// <summary>
    /// Reply of the Bing image search: the hits are in d.results.
    /// </summary>
    public class RootObject
    {
        public D d { get; set; }
    }

    public class D
    {
        public List<Result> results { get; set; }
    }

    public class Result
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string MediaUrl { get; set; }
        public string DisplayUrl { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public string FileSize { get; set; }
        public Thumbnail Thumbnail { get; set; }
    }

    public class Thumbnail
    {
        public string MediaUrl { get; set; }
    }
}

namespace RalmeNix.JsonModel.WebSearch.Bing.SearchApiBingModel.Web
{
    /// <summary>
    /// Reply of the Bing web search: the hits are in d.results.
    /// </summary>
    public class RootObject
    {
        public D d { get; set; }
    }

    public class D
    {
        public List<Result> results { get; set; }
    }

    public class Result
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string DisplayUrl { get; set; }
    }
}
