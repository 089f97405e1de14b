/*
 * Contract for reporting status text in three write styles.
 */
namespace CliperService
{
    public interface IStatusInformation
    {
        void Write(string data);
        void WriteCr(string data);
        void WriteLine(string data);
    }
}
