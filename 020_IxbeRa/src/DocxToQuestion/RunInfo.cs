/*
 * Holds two values for a run, the CFC text and an InstrTextType; the default constructor sets them
 * to null and None, and the copy constructor copies both from another RunInfo.
 */
namespace IxbeRa.DocxToQuestion
{
    //内部类
    internal class RunInfo
    {
        public string CFC
        {
            set;
            get;
        }

        public RunInfo()
        {
            CFC = null;
            InstrTextType = InstrTextTypeEnum.None;
        }

        public RunInfo(RunInfo other)
        {
            CFC = other.CFC;
            InstrTextType = other.InstrTextType;
        }

        public InstrTextTypeEnum InstrTextType
        {
            get;
            set;
        }
    }
}
