/*
 * Internal enum with four kinds, None, Reference, OtherField and EqField, numbered zero to three.
 */
namespace IxbeRa.DocxToQuestion
{
  internal enum InstrTextTypeEnum
  {
    None,
    Reference,
    OtherField,
    EqField
  }
}
