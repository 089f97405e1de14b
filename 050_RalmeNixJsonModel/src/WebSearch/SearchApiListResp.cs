/*
 * A page of search results: the total count as a string, plus the list of items.
 */
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.WebSearch
{
    [Serializable]
    public class SearchApiListResp
    {
        public string totalnum { get; set; }

        public List<SearchApiResp> list { get; set; } 
    }
}
