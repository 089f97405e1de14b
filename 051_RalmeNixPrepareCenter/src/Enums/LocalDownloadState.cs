/*
 * Download task states; their numeric order sets how the download lists are sorted.
 */
namespace RalmeNix.PrepareCenter.Enums
{
    public enum LocalDownloadState
    {
        None,
        Downloading,
        Downloaded,
        Waiting,
        Canceled,
        DownloadFailed
    }
}
