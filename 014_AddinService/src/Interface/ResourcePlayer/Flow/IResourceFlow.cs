/*
 * Four yes/no questions that tell a flow which steps apply: details query, download, decryption
 * and unzip.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourceFlow;
namespace AddinService.Interface.ResourcePlayer.Flow
{
    public interface IResourceFlow
    {
        bool IsNeedQueryResourceDetails();
        bool IsNeedDownload();
        bool IsNeedDecryption();
        bool IsNeedUnZip();
    }
}
