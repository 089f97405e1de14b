/*
 * Receives status output: text alone, text with a progress value, or progress alone.
 */
namespace IxbeRa
{
  public interface IStatusInformation
  {
    void Write(string data);

    void WriteMsgWithProcess(string data, double process);

    void WriteProcess(double process);
  }
}
