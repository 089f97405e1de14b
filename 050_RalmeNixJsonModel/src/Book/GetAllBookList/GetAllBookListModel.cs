/*
 * Book-list enums. The EpubType and download members carry their code as an EnumDescription
 * string, while BookDefinedType uses plain numeric values.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Book.GetAllBookList
{
    #region Enums

    /// <summary>
    /// EpubType用于区分Epub的类型是纯文(0)、图文(1)或者可交互显示的EPUB3(3)
    /// </summary>
    public enum EpubTypeEnum
    {
        [EnumDescription("0")]
        Word,

        [EnumDescription("1")]
        Picture,

        /// <summary>
        /// The code "3" is the description, not the ordinal (Epub3 is ordinal 2), and no member
        /// uses "2".
        /// </summary>
        [EnumDescription("3")]
        Epub3,
        [EnumDescription("4")]
        AssessmentPlansEpub,
        [EnumDescription("5")]
        epubTeach
    }

    public enum DownloadTypeEnum
    {
        [EnumDescription("0")]
        No,//在线
        [EnumDescription("1")]
        Yes,//离线
    }

    public enum BookDefinedType
    {
        No = 0,//教材
        Yes = 1,//自定义教材
    }
    #endregion
}
