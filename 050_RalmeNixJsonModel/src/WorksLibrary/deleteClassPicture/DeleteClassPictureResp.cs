using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.deleteClassPicture
{
    /// <summary>
    /// Carries only the server result and, unlike the request, has no Portal attribute.
    /// </summary>
    public class DeleteClassPictureResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
