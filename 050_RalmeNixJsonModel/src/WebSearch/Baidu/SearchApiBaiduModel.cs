/*
 * Classes for deserialising a song search JSON reply: RootObject holds an errorCode and a Data
 * object, Data holds an xcode and a list of SongList entries, and each SongList maps one song's
 * fields. Member names match the JSON keys, and there is no logic.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.WebSearch.Baidu
{
    /// <summary>
    /// Outer class used only as a container for the three nested types.
    /// </summary>
    public class SearchApiBaiduModel
    {
        /// <summary>
        /// One song result; IDs and sizes are int where the reply gives numbers, and the rest are
        /// strings.
        /// </summary>
        public class SongList
        {
            public string queryId { get; set; }
            public int songId { get; set; }
            public string songName { get; set; }
            public string artistId { get; set; }
            public string artistName { get; set; }
            public int albumId { get; set; }
            public string albumName { get; set; }
            public string songPicSmall { get; set; }
            public string songPicBig { get; set; }
            public string songPicRadio { get; set; }
            public string lrcLink { get; set; }
            public string version { get; set; }
            public int copyType { get; set; }
            public int time { get; set; }
            public int linkCode { get; set; }
            public string songLink { get; set; }
            public string showLink { get; set; }
            public string format { get; set; }
            public int rate { get; set; }
            public int size { get; set; }
            public string relateStatus { get; set; }
            public string resourceType { get; set; }
        }

        /// <summary>
        /// Payload of the reply, holding the song list.
        /// </summary>
        public class Data
        {
            public string xcode { get; set; }
            public List<SongList> songList { get; set; }
        }

        public class RootObject
        {
            /// <summary>
            /// Error code returned with the reply next to data; nothing here checks it.
            /// </summary>
            public int errorCode { get; set; }
            public Data data { get; set; }
        }
    }
}
